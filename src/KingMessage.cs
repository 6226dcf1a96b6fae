using TMPro;
using UnityEngine;

/// <summary>
/// The error popup: shows a message with the buttons that fit it, and gives the message back for
/// the log.
/// </summary>
public class KingMessage : MonoBehaviour
{
    [SerializeField] private TMP_Text messageText;
    [SerializeField] private GameObject buttonMenu;
    [SerializeField] private GameObject buttonDiscord;
    [SerializeField] private GameObject buttonContinue;
    [SerializeField] private GameObject buttonLethal;

    /// <summary>
    /// Opens the popup with this message and no buttons yet.
    /// </summary>
    public string SetMessage(string message)
    {
        gameObject.SetActive(true);
        buttonMenu.SetActive(false);
        buttonDiscord.SetActive(false);
        buttonContinue.SetActive(false);
        buttonLethal.SetActive(false);
        messageText.text = message;
        return message;
    }

    public string SetMessage(int statusCode, string error) => SetMessage($"Error {statusCode}: {error}");

    public void SetButtonMenu() => buttonMenu.SetActive(true);

    public void SetButtonDiscord() => buttonDiscord.SetActive(true);

    public void SetButtonContinue() => buttonContinue.SetActive(true);

    public void SetButtonLethal() => buttonLethal.SetActive(true);
}
