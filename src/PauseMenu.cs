using UnityEngine;

/// <summary>
/// The pause menu: opening it stops the game's time, closing it lets time run again.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance;

    [SerializeField]
    private GameObject menu;

    private void Awake()
    {
        Instance = this;
    }

    public void Pause()
    {
        var open = !menu.activeSelf;
        menu.SetActive(open);
        Time.timeScale = open ? 0f : 1f;
    }
}
