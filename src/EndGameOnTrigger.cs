/*
 * Exposes EndGame, which quits the running application through Application.Quit.
 */
using UnityEngine;

public class EndGameOnTrigger : MonoBehaviour
{
    public void EndGame()
    {
        Application.Quit();
    }
}
