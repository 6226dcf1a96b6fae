/*
 * Rebuilds live quests from QuestSave records. It picks the subclass by QuestType, copies the
 * fields, and turns each saved validator index into a delegate. Building a quest subscribes it to
 * its event, so a quest saved as complete is unsubscribed again before it is returned.
 */
using System;
using System.Linq;

public static class QuestFactory
{
    public static QuestData Create(QuestSave questSave)
    {
        QuestData questData;
        // WinCon and Elimination get their own subclass. Any other type returns null, and no quest
        // is built.
        switch (questSave.QuestType)
        {
            case QuestType.WinCon:
                var questDataWinCon = new QuestDataWinCon()
                {
                    ID = questSave.ID,
                    CurrentProgress = questSave.CurrentProgress,
                    TotalProgress = questSave.TotalProgress,
                    EventType = questSave.EventType,
                    QuestType = questSave.QuestType,
                    Reward = questSave.Reward,
                    ValidatorData = questSave.ValidatorData
                };

                // Validators are added in save order, and that order is the order in which they
                // run.
                foreach (var validatorData in questSave.ValidatorData)
                {
                    questDataWinCon.Validators.Add(CreateValidatorWinCon(validatorData));
                }
                questData = questDataWinCon;
                break;
            case QuestType.Elimination:
                var questDataElimination = new QuestDataElimination()
                {
                    ID = questSave.ID,
                    CurrentProgress = questSave.CurrentProgress,
                    TotalProgress = questSave.TotalProgress,
                    EventType = questSave.EventType,
                    QuestType = questSave.QuestType,
                    Reward = questSave.Reward,
                    ValidatorData = questSave.ValidatorData
                };

                foreach (var validatorData in questSave.ValidatorData)
                {
                    questDataElimination.Validators.Add(CreateValidatorElimination(validatorData));
                }
                questData = questDataElimination;
                break;
            default:
                return null;

        }

        // The constructor has already subscribed the quest, so a finished quest is detached here
        // to keep later events from advancing it.
        if (questSave.CurrentProgress >= questSave.TotalProgress)
            questData.Unsubscribe();

        return questData;
    }

    /// <summary>
    /// Maps a saved index to a win validator. Index 0 is a skin check, and any other index passes
    /// the payload through unchanged.
    /// </summary>
    private static Func<QuestWinConPayload, QuestWinConPayload> CreateValidatorWinCon(QuestValidatorSave validatorData)
    {
        switch (validatorData.Index)
        {
            case 0:
                return payload =>
                {
                    // Starts as rejected and becomes true only if a qualifying hero is found. This
                    // overwrites any verdict from earlier validators.
                    payload.CurrentState = false;

                    // In duel mode, any player hero whose Skin equals 1 qualifies.
                    if (DuelProgressManager.IsGameModeDuel)
                    {
                        foreach (var heroData in DuelPartyData.Instance.PlayerHeroes)
                        {
                            if (heroData.Skin == 1)
                            {
                                payload.CurrentState = true;
                                return payload;
                            }
                        }
                    }
                    else
                    {
                        foreach (var heroData in PartyData.Instance.HeroesRework)
                        {
                            SkinController skinController = heroData.GetComponent<SkinController>();
                            // The hero with ID "king" qualifies only with skin index 3. Every
                            // other hero qualifies with skin index 1.
                            if (heroData.ID == "king")
                            {
                                if (skinController.GetSkinData().Index != 3)
                                    continue;
                                payload.CurrentState = true;
                                return payload;
                            }
                            else
                            {
                                if (skinController.GetSkinData().Index == 1)
                                {
                                    payload.CurrentState = true;
                                    return payload;
                                }

                            }
                        }
                    }



                    return payload;
                };
            default:
                // Unknown indices leave the payload untouched, so they never block progress.
                return payload =>
                {

                    return payload;
                };
        }
    }

    /// <summary>
    /// Maps a saved index to an elimination validator. Index 0 checks tags, index 1 checks the
    /// team, and any other index passes.
    /// </summary>
    private static Func<QuestEliminationPayload, QuestEliminationPayload> CreateValidatorElimination(QuestValidatorSave validatorData)
    {
        switch (validatorData.Index)
        {
            case 0:
                return payload =>
                {
                    // The eliminated entity must carry every tag in Parms. The first missing tag
                    // rejects it. An empty Parms accepts every entity.
                    foreach (var tag in validatorData.Parms)
                    {
                        if (!payload.Entity.IsOfTag(tag))
                        {
                            payload.CurrentState = false;
                            return payload;
                        }
                    }

                    return payload;
                };
            case 1:
                return payload =>
                {
                    // Rejects entities whose OriginalTeam is WinTeam.Lord and otherwise leaves the
                    // current verdict as it is.
                    if (payload.Entity.OriginalTeam == EnummNamespace.WinTeam.Lord)
                    {
                        payload.CurrentState = false;
                    }
                    return payload;
                };
            default:
                return payload =>
                {

                    return payload;
                };
        }
    }
}
