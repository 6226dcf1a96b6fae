/*
 * Runs one of two effect lists, depending on whether the owner or the target currently has a named
 * buff. Attribute loading is passed on to both lists, so whichever branch is chosen is already
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;


public class BuffConditionalEffect : EffectBase {
	[SerializeField] private string buffIdNew = "";
	[SerializeField] private BuffId buffId;
	[SerializeField] private bool checkSelf;
	[SerializeField] private List<EffectBase> effectsConditionTrue = new List<EffectBase>();
	[SerializeField] private List<EffectBase> effectsConditionFalse = new List<EffectBase>();

	private void Awake() {
		// An empty string falls back to the enum's name, so buffId only matters when no string id
		// is set.
		if (buffIdNew == "") buffIdNew = buffId.ToString();
	}

	public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
		EntityController targetToCheck = checkSelf ? owner : target;
		if (!targetToCheck) return;
		var buffController = targetToCheck.GetComponent<BuffController>();
		if (!buffController) return;

		// Only the presence of the buff is tested. The chosen effects still receive the original
		// target, even when the owner was the one checked.
		var listEffectsToApply = buffController.TryGetBuff(buffIdNew, out _) ? effectsConditionTrue : effectsConditionFalse;
		foreach (var effect in listEffectsToApply) {
			effect.Activate(target, owner, activator);
		}
	}

	public override void LoadAttributes(AttributeController attributeController) {
		foreach (var effect in effectsConditionTrue) {
			effect.LoadAttributes(attributeController);
		}
		foreach (var effect in effectsConditionFalse) {
			effect.LoadAttributes(attributeController);
		}
	}
}
