/*
 * Reduces each incoming hit by a flat amount plus a share of armor. On activation it swaps to a
 * turtle movement object and adds a larger reduction for a set duration. A coroutine then swaps
 * movement back and runs the end skills. It keeps the larger reduction for another
 * blockLingerDuration seconds before unhooking it. Reduction values are picked per level at Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurtleTransform : BaseSkill {
	[SerializeField] private GameObject originalMove;
	[SerializeField] private GameObject turtleMove;
	[SerializeField] private CastOnStillLego castOnStill;
	[SerializeField] private List<float> passiveReductions = new List<float> { 1 };
	[SerializeField] private List<float> passiveReductionScales = new List<float> { 0.5f };
	[SerializeField] private List<float> activeReductions = new List<float> { 2, 3, 4 };
	[SerializeField] private List<float> activeReductionScales = new List<float> { 0.5f };
	[SerializeField] private float duration = 10;
	[SerializeField] private float blockLingerDuration = 2;
	[SerializeField] private BaseSkill originalSwapperActivator;
	[SerializeField] private BaseSkill insideShellSwapperActivator;
	[SerializeField] private BaseSkill startSkill;
	[SerializeField] private BaseSkill endSkill;
	
	private Health health;
	private AttributeController attributeController;
	
	private System.Func<DamagePayload, DamagePayload> dmgReductionFuncBase;
	private System.Func<DamagePayload, DamagePayload> dmgReductionFunc;
	private bool isTransformed;

	private Coroutine waiterCoroutineRef;
	private int blockPriority = 1;

	private void Awake() {
		health = gameObject.GetComponentPlugged<Health>();
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
		
		// Both reductions are built once, from the level at Awake.
		dmgReductionFunc = CreateReduction(activeReductions.SafeIndex(attributeController.GetLevel()), activeReductionScales.SafeIndex(attributeController.GetLevel()));
		dmgReductionFuncBase = CreateReduction(passiveReductions.SafeIndex(attributeController.GetLevel()), passiveReductionScales.SafeIndex(attributeController.GetLevel()));
	}
	
	private Func<DamagePayload, DamagePayload> CreateReduction(float reduction, float armorFactor = 1f) {
		return payload => {
			// Payloads with zero or negative value pass through unchanged.
			if (payload.Value <= 0) return payload;
			float damageReduction = reduction + attributeController.GetAttribute("armor") * armorFactor;
			// Example: a reduction of 2 with armor 4 and factor 0.5 gives 4, so a 10-damage hit
			// becomes 6, and a 3-damage hit is floored at 1.
			payload.Value = Mathf.Max(1, payload.Value - damageReduction);
			return payload;
		};
	}
	
	private void OnEnable() => health.OnBeforeDamageDealt += (blockPriority, dmgReductionFuncBase);
	
	private void OnDisable() {
		health.OnBeforeDamageDealt -= (blockPriority, dmgReductionFuncBase);
		// While transformed, both hooks are registered at the same priority.
		if (isTransformed) health.OnBeforeDamageDealt -= (blockPriority, dmgReductionFunc);
		if(waiterCoroutineRef != null) StopCoroutine(waiterCoroutineRef);
	}

	private IEnumerator Waiter() {
		yield return new WaitForSeconds(duration);
		originalMove.SetActive(true);
		turtleMove.SetActive(false);
		originalSwapperActivator?.TrySkill(out _);
		endSkill?.TrySkill(out _);
		
		// The larger reduction outlives the movement swap by blockLingerDuration.
		yield return new WaitForSeconds(blockLingerDuration);
		isTransformed = false;
		health.OnBeforeDamageDealt -= (blockPriority, dmgReductionFunc);
	}

	public override bool TrySkill(out float cooldown) {
		originalMove.SetActive(false);
		turtleMove.SetActive(true);
		
		isTransformed = true;
		health.OnBeforeDamageDealt += (blockPriority, dmgReductionFunc);
		insideShellSwapperActivator?.TrySkill(out _);
		startSkill?.TrySkill(out _);
		
		// waiterCoroutineRef keeps only the latest coroutine, which OnDisable stops.
		waiterCoroutineRef = StartCoroutine(Waiter());
		
		cooldown = 0;
		return true;
	}
}
