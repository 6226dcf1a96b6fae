/*
 * Stores an on/off option in PlayerPrefs under optionKey as 1 or 0 and shows it through the marker
 * object. After each toggle it raises a static OnToggleChange event so other code can read the
 * stored value again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseGenericToogleOption : MonoBehaviour
{
	[SerializeField]
	private string optionKey = "ChangeMe";

	[SerializeField]
	private bool startingState;

	[SerializeField]
	private GameObject marker;

	private bool state;

    public static event Action OnToggleChange;

    public static string ShopHotkeys = "ShopHotkeys";
    public static string TooltipSizeExtraPref = "TooltipSizeExtraPref";

    private void OnEnable()
	{
		LoadOption();
	}

	public void Toggle()
	{
		state = !state;
		marker.SetActive(state);
        SaveOption();
        OnToggleChange?.Invoke();
    }

	private void SaveOption()
    {
        PlayerPrefs.SetInt(optionKey, state ? 1 : 0);
    }

	private void LoadOption()
	{
		state = PlayerPrefs.GetInt(optionKey, startingState ? 1 : 0) == 1;
        marker.SetActive(state);
    }

    public static bool GetOption(string optionToogleKey)
    {
		// A missing key reads as on, whatever startingState a toggle for that key was given.
		return PlayerPrefs.GetInt(optionToogleKey, 1) == 1;
	}
}
