/*
 * Picks the active or the standard effects by whether the owner's counter buff holds at least
 * activationCounter stacks, without changing the counter. With checkOnLoad set, the check runs
 * once during attribute loading, and all later activations use that stored result.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackReaderEffect : EffectBase {
	[SerializeField] private string buffId = "consumeStack";
	[SerializeField] private int activationCounter = 3;
	[SerializeField] private bool checkOnLoad;
	
	[SerializeField] private List<EffectBase> standardEffects;
	[SerializeField] private List<EffectBase> activeEffects;
	
	private BuffController buffController;
	private bool active;
	
	private void Awake() => buffController = gameObject.GetComponentPlugged<BuffController>();

	public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
		if (!target) return;
		// When checking on load, owner may be null, since the stored result is used.
		if (!checkOnLoad && !owner) return;

		if (!checkOnLoad) {
			var ownerBuff = owner.GetComponent<BuffController>();
			active = CheckStacks(ownerBuff);
		}

		foreach (var effect in active ? activeEffects : standardEffects) {
			effect.Activate(target, owner, activator);
		}
	}

	public override void LoadAttributes(AttributeController attributeController) {
		foreach (var effect in standardEffects) {
			effect.LoadAttributes(attributeController);
		}

		foreach (var effect in activeEffects) {
			effect.LoadAttributes(attributeController);
		}

		if (!checkOnLoad) return;

		var buffController = attributeController.GetComponent<BuffController>();
		active = CheckStacks(buffController);
	}

	private bool CheckStacks(BuffController buffController) {
		// Without the buff, the standard effects run.
		if (!buffController.TryGetBuff(buffId, out var buff)) return false;
		var counterBuff = (GenericCounterBuff)buff;
		// This is an at-least test, so 4 stacks with activationCounter 3 count as active.
		return counterBuff.counter >= activationCounter;
	}
}
