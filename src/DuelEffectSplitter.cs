/*
 * Passes effect activation and attribute loading to one of two effect lists. The game mode at the
 * moment of each call decides which list is used.
 */
using System.Collections.Generic;

public class DuelEffectSplitter : EffectBase
{
	[UnityEngine.SerializeField]
	private List<EffectBase> normalEffects = new List<EffectBase>();

	[UnityEngine.SerializeField]
	private List<EffectBase> duelEffects = new List<EffectBase>();

	public override void Activate(EntityController target, EntityController owner, UnityEngine.GameObject activator = null)
	{
		(DuelProgressManager.IsGameModeDuel ? duelEffects : normalEffects).ForEach(delegate(EffectBase x)
		{
			x.Activate(target, owner, activator);
		});
	}

	public override void LoadAttributes(AttributeController attributeController)
	{
		(DuelProgressManager.IsGameModeDuel ? duelEffects : normalEffects).ForEach(delegate(EffectBase x)
		{
			x.LoadAttributes(attributeController);
		});
	}
}
