/*
 * Picks the active or the standard effect list, depending on whether the owner's counter buff has
 * reached activationCounter, and consumes the stacks when it has. With consumeOnLoad set, the
 * check runs once during attribute loading, and every later activation reuses that stored result.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackConsumerEffect : EffectBase {
	[SerializeField] private bool consumeOnLoad;
	
	[SerializeField] private string buffId = "consumeStack";
	[SerializeField] private bool resetOnConsume = true;
	[SerializeField] private int activationCounter = 3;
	[SerializeField] private Sprite countingSprite;
	
	[SerializeField] private List<EffectBase> standardEffects;
	[SerializeField] private List<EffectBase> activeEffects;
	
	private bool active;
	
	public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
		if (!target) return;
		// When consuming on load, owner may be null, since the stored result is used instead.
		if (!consumeOnLoad && !owner) return;

		if (!consumeOnLoad) {
			var ownerBuff = owner.GetComponent<BuffController>();
			active = ConsumeStacks(ownerBuff);
		}
		
		(active ? activeEffects : standardEffects).ForEach(x => x.Activate(target, owner, activator));
	}

	public override void LoadAttributes(AttributeController attributeController) {
		standardEffects.ForEach(x => x.LoadAttributes(attributeController));
		activeEffects.ForEach(x => x.LoadAttributes(attributeController));

		if (!consumeOnLoad) return;

		var buffController = attributeController.GetComponent<BuffController>();
		active = ConsumeStacks(buffController);
	}

	private bool ConsumeStacks(BuffController buffController) {
		if (buffController.TryGetBuff(buffId, out var buff)) {
			var counterBuff = (GenericCounterBuff)buff;
			// The counter must equal activationCounter exactly; a higher counter does not consume.
			if (counterBuff.counter == activationCounter) {
				counterBuff.ChangeSprite(countingSprite);
				// Resets the counter to 1 or 0 and switches back to the counting sprite.
				counterBuff.SetValue(resetOnConsume ? 1 : 0, true);
				return true;
			}
		}
		return false;
	}
}
