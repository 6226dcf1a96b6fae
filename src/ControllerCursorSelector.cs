using UnityEngine;

/// <summary>
/// The cursor drawn over what the controller has selected.
/// </summary>
public class ControllerCursorSelector : MonoBehaviour
{
    /// <summary>
    /// Hides every controller cursor, as the mouse takes over.
    /// </summary>
    public static void DismissAll()
    {
        foreach (var cursor in FindObjectsOfType<ControllerCursorSelector>())
            cursor.gameObject.SetActive(false);
    }
}
