/*
 * Adds stacks to a counter buff on the owner, creating the buff on first use. It fires effect
 * lists for the first stack, for each gain below activationCounter, and for reaching it. With
 * maxCounter above zero, stacks build up to maxCounter; otherwise the counter is cleared once
 * activationCounter is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackIncreaserEffect : EffectBase {
	[SerializeField] private string buffId = "consumeStack";
	[SerializeField] private int stacksIncreased = 1;
	[SerializeField] private int activationCounter = 3;
	[SerializeField] private bool canHitZero;
	[SerializeField] private Sprite countingSprite;
	[SerializeField] private Sprite activeSprite;
	[SerializeField] private int maxCounter = -1;
	private int targetCount;
	private bool isMultCharge;
	
	
	[SerializeField] private List<EffectBase> stacksFirst = new();
	[SerializeField] private List<EffectBase> stacksGain = new();
	[SerializeField] private List<EffectBase> stacksMax = new();
	
	private void Awake() {
		isMultCharge = maxCounter > 0;
		// targetCount caps stacking: maxCounter when it is set, otherwise activationCounter.
		targetCount = isMultCharge ? maxCounter : activationCounter;
	}
	
	public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
		if (!owner) return;
		var ownerBuff = owner.GetComponent<BuffController>();
		if (ownerBuff.TryGetBuff(buffId, out var buff)) {
			Stack((GenericCounterBuff)buff);
			return;
		}
		
		// The initializer runs after the constructor, so the counter starts at stacksIncreased.
		ownerBuff.ReceiveBuff(new GenericCounterBuff(canHitZero ? 0 : 1, buffId, countingSprite) {counter = stacksIncreased, RemoveOnZero = !canHitZero, maxCounter = maxCounter}, owner);
		stacksFirst.ForEach(x => x.Activate(null, null));
	}

	public override void LoadAttributes(AttributeController attributeController) { }
	
	private void Stack(GenericCounterBuff counterBuff) {
		if (counterBuff.counter >= targetCount) return;
		counterBuff.AddValue(stacksIncreased);

		// Example: with activationCounter 3 and stacksIncreased 1, reaching 2 fires stacksGain,
		// and the step to 3 fires stacksMax.
		if (counterBuff.counter < activationCounter) {
			stacksGain.ForEach(x => x.Activate(null, null));
		}
		else {
			stacksMax.ForEach(x => x.Activate(null, null));
			if (activeSprite) counterBuff.ChangeSprite(activeSprite);
			if (!isMultCharge) counterBuff.ClearCounter();
		}
	}
}
