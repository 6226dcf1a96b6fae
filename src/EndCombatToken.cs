/*
 * Gives MVP experience after combat, reached through a static Instance that is set on awake.
 */
using UnityEngine;

public class EndCombatToken : MonoBehaviour
{
    public static EndCombatToken Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void RewardMVP(bool forceDouble = false)
    {
        var mvpEntities = ProgressManager.Instance.GetMVPList();

        var mvpTimes = 1;
        if (forceDouble || (CombatManager.Instance && CombatManager.Instance.GetCombatNodeType() == 1))
        {
            mvpTimes += 1;
        }

        // One award is given, or two when forced or when the combat node type is 1. The MVP list
        // is cycled until that many AddXP calls return true or the rounds run out; for example,
        // two awards and one MVP take two passes.
        int rounds = mvpTimes;
        for (int j = 0; j < rounds; j++)
        {
            foreach (HeroDataRework hero in mvpEntities)
            {
                if (hero.AddXP())
                {
                    mvpTimes--;
                    if (mvpTimes == 0)
                    {
                        return;
                    }
                }
            }
        }
    }
}
