using UnityEngine;

/// <summary>
/// Casts the active skill when the counter buff holds at least activationCounter stacks, spending
/// that many; otherwise it falls back to the standard skill. The buff can be granted at Awake,
/// starting at 0 or 1 depending on resetAtZero.
/// </summary>
public class StackConsumerSkill : BaseSkill {
	[SerializeField] private string buffId = "consumeStack";
	[SerializeField] private bool startWithStack;
	[SerializeField] private int activationCounter = 3;
	[SerializeField] private bool resetOnConsume = true;
	[SerializeField] private Sprite countingSprite;
	[SerializeField] private bool resetAtZero;
	
	[SerializeField] private BaseSkill standardSkill;
	[SerializeField] private BaseSkill activeSkill;
	
	private EntityController entityController;
	private BuffController buffController;

	private void Awake() {
		entityController = gameObject.GetComponentPlugged<EntityController>();
		buffController = gameObject.GetComponentPlugged<BuffController>();

		if (startWithStack) buffController.ReceiveBuff(new GenericCounterBuff(resetAtZero ? 0 : 1, buffId, countingSprite) { RemoveOnZero = !resetAtZero }, entityController);
	}

	public override bool TrySkill(out float cooldown) {
		cooldown = 0;
		if (buffController.TryGetBuff(buffId, out var buff)) {
			var counterBuff = (GenericCounterBuff)buff;
			if (counterBuff.counter >= activationCounter) {
				// If the active skill fails, nothing is spent and the standard skill is not tried.
				if (activeSkill.TrySkill(out _)) {
					// Example: 7 stacks with activationCounter 3 leave 4, which still qualifies
					// and keeps the sprite; 2 stacks left would switch back to the counting
					// sprite.
					counterBuff.counter -= activationCounter;
					if (counterBuff.counter >= activationCounter) {
						counterBuff.SetValue(counterBuff.counter, true);
					}
					else {
						counterBuff.ChangeSprite(countingSprite);
						if (counterBuff.counter > 0) {
							counterBuff.SetValue(counterBuff.counter, true);
						}
						else if (resetOnConsume) {
							// Reached only when the counter has dropped to exactly 0.
							counterBuff.SetValue(resetAtZero ? 0 : 1, true);
						}
					}
					return true;
				}
				return false;
			}
		}
		if (!standardSkill) return false;
		return standardSkill.TrySkill(out _);
	}
}
