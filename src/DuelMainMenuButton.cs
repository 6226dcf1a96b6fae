/*
 * Enters duel mode from the menu: a run at turn 1 is reset and opens sceneName, while a run in
 * progress resumes in alternativeSceneName.
 */
using UnityEngine;

public class DuelMainMenuButton : MonoBehaviour
{
    [SerializeField] string alternativeSceneName = "Duel Shop";
    [SerializeField] AudioClip audioClip;
    [SerializeField] string sceneName;

    public void Activate() 
    {
        // When the server refuses entry, nothing changes: mode, scene and sound are all skipped.
        if (!DuelServerComs.Instance.CanEnterDuels())
            return;
        
        DuelProgressManager.SetGameMode(true);    

        if (DuelProgressManager.CurrentTurn == 1)
        {
            DuelProgressManager.ResetRun();
            LevelLoader.Instance.GoToScene(sceneName);
        }
        else
            LevelLoader.Instance.GoToScene(alternativeSceneName);

        if (audioClip)
            Audio.SoundManager.Play(audioClip, AudioVolumes.ShopVolume, false);
    }
}
