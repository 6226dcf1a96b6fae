/*
 * Grants a counter buff that holds three uses and adds an attribute value while it lasts. Each
 * activation of the consuming skill spends one use. Recasting refills the existing counter instead
 * of adding a second buff, and the attribute value is removed when the buff deactivates.
 */
using UnityEngine;

public class HopliteLimitedStatus : BaseSkill {
	[SerializeField] private string buffKey = "hopliteCDR";
	[SerializeField] private Sprite buffSprite;
	[SerializeField] private BaseSkill consumingSkill;
	[SerializeField] private string attributeKey = "hopliteCDR";
	[SerializeField] private AttributeValue attributeValue = new(-0.25f);
	private int usesCounter = 3;
	private BuffController buffController;
	private AttributeController attributeController;
	private GenericCounterBuff buffRef;
	
	private void Awake() {
		buffController = gameObject.GetComponentPlugged<BuffController>();
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
	}
	
	protected override void Start() {
		base.Start();
		consumingSkill.OnSkillActivated += OnUse;
	}

	private void OnDisable() {
		if(buffRef == null) return;
		buffRef.OnDeactivate -= OnRemove;
	}
	
	public override bool TrySkill(out float cooldown) {
		cooldown = 0;
		
		if (buffController.TryGetBuff(buffKey, out var buff)) {
			var counterBuff = (GenericCounterBuff)buff;
			// Refilling leaves the attribute value counted once, since only RegisterBuff adds it.
			counterBuff.SetValue(usesCounter, true);
		}
		else RegisterBuff();
		
		return true;
	}

	private void RegisterBuff() {
		buffRef = new GenericCounterBuff(usesCounter, buffKey, buffSprite);
		buffRef.OnDeactivate += OnRemove;
		attributeController.AddAttributeValue(attributeKey, attributeValue);
		buffController.ReceiveBuff(buffRef);
	}
	
	private void OnRemove() {
		attributeController.RemoveAttributeValue(attributeKey, attributeValue);
		// Clearing buffRef stops OnUse from decrementing a buff that has already ended.
		buffRef = null;
	}

	private void OnUse() {
		if(buffRef == null) return;
		buffRef.AddValue(-1);
	}
}
