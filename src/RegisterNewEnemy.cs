/*
 * On Start, registers this entity for combat tracking. In duel mode it registers its Health with
 * its original team's duel spawner. Otherwise it goes to the combat spawner as an enemy, unless
 * its original team is Lord.
 */
using UnityEngine;

public class RegisterNewEnemy : MonoBehaviour
{
    EntityController entityController;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
    }
    void Start()
    {
        if (DuelProgressManager.IsGameModeDuel)
        {
            RegisterDuel();
            return;
        }
        if (entityController.OriginalTeam == EnummNamespace.WinTeam.Lord)
        {
            return;
        }

        CombatSpawner.Instance.AddEnemy(entityController);
    }
    void RegisterDuel()
    {
        //get team spawner
        var teamSpawner = DuelSpawnerHub.GetDuelSpawner(entityController.OriginalTeam);
        teamSpawner.RegisterEntity(entityController.GetComponent<Health>());
    }
}
