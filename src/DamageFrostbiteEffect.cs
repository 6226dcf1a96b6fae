/*
 * Damages a target, with extra damage when the target has an active "Frostbite" buff. The first
 * such hit breaks the buff for 2.5x damage, and later hits deal 1.25x. Frostbite hits and standard
 * hits play different sounds.
 */
using UnityEngine;

public class DamageFrostbiteEffect : EffectBase {
	[SerializeField, Range(0f, 1f)] private float sfxStandardVolume = 1f;
	[SerializeField, Range(0f, 1f)] private float sfxBreakVolume = 1f;

	[SerializeField] private float damage;
	[SerializeField] private float damagePerLevel;
	private AttributeValue damageAttribute;

	[SerializeField] private AudioClip sfxStandard;
	[SerializeField] private AudioClip sfxBreak;
	
	private float damageBreak = 2.5f;
	private float damageAfterBreak = 1.25f;

	private void Awake() {
		print("DEPRECATED DAMAGE AT: " + gameObject.name + " - " + transform.root.gameObject.name);
		// Until LoadAttributes runs, damage is the base value, without the level or "dmg" bonus.
		damageAttribute = new AttributeValue(damage, 0);
	}

	public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
		if (!target) return;

		var buffController = target.GetComponent<BuffController>();
		if (!buffController) return;
		
		float dmg = damageAttribute.Value;

		if (buffController.TryGetBuff("Frostbite", out var buff)) {
			// The cast assumes that any buff with this id is a FrostbiteBuff.
			var frostbiteBuff = (FrostbiteBuff)buff;
			if (frostbiteBuff.Active) {
				if (!frostbiteBuff.Broken) {
					// Example: a base of 10 becomes 25 on the breaking hit and 12.5 on each later
					// hit while the buff stays active.
					dmg *= damageBreak;
					frostbiteBuff.SetBroken();
				}
				else dmg *= damageAfterBreak;
				if(sfxBreak) Audio.SoundManager.Play(sfxBreak, sfxBreakVolume * AudioVolumes.EffectVolume);
			}
			else if(sfxStandard) Audio.SoundManager.Play(sfxStandard, sfxStandardVolume * AudioVolumes.EffectVolume);
		}
		else if(sfxStandard) Audio.SoundManager.Play(sfxStandard, sfxStandardVolume * AudioVolumes.EffectVolume);
		
		target.GetComponent<Health>()?.TakeDamage(new DamagePayload(dmg, owner));
	}
	
	public override void LoadAttributes(AttributeController attributeController) {
		var level = attributeController.GetLevel();
		// Example: damage 10 and damagePerLevel 2 at level 3 give a base of 16, before the "dmg"
		// attribute is added.
		damageAttribute = new AttributeValue(damage +  (level * damagePerLevel), 0) + attributeController.GetAttribute("dmg");
	}
}
