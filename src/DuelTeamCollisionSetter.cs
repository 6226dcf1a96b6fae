using UnityEngine;

/// <summary>
/// Moves non-team-1 entities and their pets onto the "Duel2" and "Pets2" layers so the two duel
/// teams can collide separately. Other layers are left unchanged.
/// </summary>
public class DuelTeamCollisionSetter : MonoBehaviour
{
	private void Start()
	{
		EntityController componentPlugged = base.gameObject.GetComponentPlugged<EntityController>();
		if (componentPlugged.OriginalTeam == 1)
		{
			return;
		}
		string text = LayerMask.LayerToName(((Component)componentPlugged).gameObject.layer);
		if (!(text == "Duel"))
		{
			if (!(text == "Pets"))
			{
				return;
			}
			((Component)componentPlugged).gameObject.layer = LayerMask.NameToLayer("Pets2");
		}
		else
		{
			((Component)componentPlugged).gameObject.layer = LayerMask.NameToLayer("Duel2");
		}
	}
}
