/*
 * Moves entities that are not on the Lord team from the Duel layer to Duel2 and from the Pets
 * layer to Pets2. Entities on any other layer keep their layer.
 */
using UnityEngine;

public class DuelTeamCollisionSetter : MonoBehaviour
{
	private void Start()
	{
		EntityController entityController = gameObject.GetComponentPlugged<EntityController>();
		if (entityController.OriginalTeam == EnummNamespace.WinTeam.Lord)
		{
			return;
		}
		string layerName = LayerMask.LayerToName(entityController.gameObject.layer);
		if (!(layerName == "Duel"))
		{
			if (!(layerName == "Pets"))
			{
				return;
			}
			entityController.gameObject.layer = LayerMask.NameToLayer("Pets2");
		}
		else
		{
			entityController.gameObject.layer = LayerMask.NameToLayer("Duel2");
		}
	}
}
