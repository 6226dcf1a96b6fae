/*
 * Sets the arena's background and foreground sprites and switches on one scenery object when the
 * scene starts. If a duel event is active, the event lists are used instead of the zone lists.
 * Otherwise the arena number picks the zone, and the final-turn flag picks between the normal
 * lists and the final lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaSwapper : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer backgroundRenderer;

	[SerializeField]
	private SpriteRenderer foregroundRenderer;

	[SerializeField]
	private List<Sprite> backgroundsList = new List<Sprite>();

	[SerializeField]
	private List<Sprite> backgroundsFinalList = new List<Sprite>();

	[SerializeField]
	private List<Sprite> foregroundsList = new List<Sprite>();

	[SerializeField]
	private List<Sprite> foregroundsFinalList = new List<Sprite>();

	[SerializeField]
	private List<GameObject> zoneSpecificObjects = new List<GameObject>();

	[SerializeField]
	private List<GameObject> zoneSpecificFinalObjects = new List<GameObject>();

	[SerializeField]
	private List<Sprite> eventForegroundsList = new List<Sprite>();

	[SerializeField]
	private List<Sprite> eventBackgroundsList = new List<Sprite>();

	[SerializeField]
	private List<GameObject> eventSpecificObjects = new List<GameObject>();

	private void Start()
	{
		// Any active event takes precedence, so the zone and final-turn lists are not touched at
		// all.
		if (EventSetter.Instance.DuelEvent != EventOptions.None)
		{
			UseEventConfig();
			return;
		}
		// Arena numbers wrap every five zones, for example arena 7 gives zone index 2.
		int zoneIndex = DuelServerComs.CurrentArena % 5;
		bool isFinalTurn = DuelProgressManager.IsFinalTurn;
		// The same zone index selects from the background, foreground and object lists, so their
		// entries have to line up by position.
		Sprite background = (isFinalTurn ? backgroundsFinalList : backgroundsList).SafeIndex(zoneIndex);
		Sprite foreground = (isFinalTurn ? foregroundsFinalList : foregroundsList).SafeIndex(zoneIndex);
		backgroundRenderer.sprite = background;
		foregroundRenderer.sprite = foreground;
		(isFinalTurn ? zoneSpecificFinalObjects : zoneSpecificObjects).SafeIndex(zoneIndex).SetActive(true);
	}

	private void UseEventConfig()
	{
		int eventIndex;
		// Xmas maps to slot 1, while Halloween and every other event map to slot 0.
		switch (EventSetter.Instance.DuelEvent)
		{
		case EventOptions.Xmas:
			eventIndex = 1;
			break;
		default:
			eventIndex = 0;
			break;
		case EventOptions.Halloween:
			eventIndex = 0;
			break;
		}
		Sprite foreground = eventForegroundsList.SafeIndex(eventIndex);
		Sprite background = eventBackgroundsList.SafeIndex(eventIndex);
		foregroundRenderer.sprite = foreground;
		backgroundRenderer.sprite = background;
		eventSpecificObjects.SafeIndex(eventIndex).SetActive(true);
	}
}
