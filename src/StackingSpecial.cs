/*
 * A skill that does nothing and always succeeds with no cooldown.
 */
using UnityEngine;

public class StackingSpecial : BaseSkill {
	public override bool TrySkill(out float cooldown) {
		cooldown = 0f;
		return true;
	}
}
