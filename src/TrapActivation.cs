/*
 * Sets up a trap's visuals. It tints the trap when the level is above 1, switches to the armed
 * sprite with a sound after one second, and destroys the trap object whenever the linked skill
 * activates.
 */
using System.Collections;
using UnityEngine;

public class TrapActivation : MonoBehaviour {
	[SerializeField] private BaseSkill skillTrigger;
	[SerializeField] private GameObject trapObject;
	[SerializeField] private Sprite setUpImage;
	[SerializeField] private SpriteRenderer trapImage;
	[SerializeField] private Color lvl3Color;
	[SerializeField] private AudioClip sfx;
	[SerializeField, Range(0f, 1f)] private float sfxVolume = 1f;

	private AttributeController attributeController;

	private void Awake() {
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
	}

	private IEnumerator Start() {
		// The tint is applied at once, before the one-second wait.
		if (attributeController.GetLevel() > 1) trapImage.color = lvl3Color;
		yield return new WaitForSeconds(1);
		trapImage.sprite = setUpImage;
		if(sfx) Audio.SoundManager.Play(sfx, sfxVolume * AudioVolumes.EffectVolume);
	}

	private void OnEnable() {
		skillTrigger.OnSkillActivated += DestroyTrap;
	}

	private void OnDisable() {
		skillTrigger.OnSkillActivated -= DestroyTrap;
	}

	private void DestroyTrap() => Destroy(trapObject);
}
