/*
 * Checks quests built by QuestFactory from QuestSave records. Unit deaths and game-end events move
 * progress through each quest's validators, and a completed quest pays its 50 coins once. Quests
 * are also saved with WickedSaveManager, rebuilt after Restart, and stay finished.
 */
using System.Collections.Generic;
using UnityEngine;
using Wicked;
using Xunit;

public class QuestTests : World
{
    /// <summary>
    /// Each quest takes its type name as its ID and rewards 50 coins.
    /// </summary>
    private static QuestData Quest(QuestType type, int total, params QuestValidatorSave[] validators) =>
        QuestFactory.Create(new QuestSave { ID = type.ToString(), QuestType = type, TotalProgress = total, Reward = 50, ValidatorData = new List<QuestValidatorSave>(validators) });

    [Fact]
    public void QuestsProgressThroughTheirValidatorsCompleteAndPayOnce()
    {
        Content.Build<AchievementManager>("achievements");
        Content.Build<DeathTriggerManager>("deaths");
        Content.Build<QuestManager>("quests");
        // The elimination quest needs 2 kills, and its first validator is given the tag nana.
        var eliminate = Quest(QuestType.Elimination, 2, new QuestValidatorSave(0, new List<string> { "nana" }), new QuestValidatorSave(1));
        var win = Quest(QuestType.WinCon, 1, new QuestValidatorSave(5));
        QuestManager.ActiveQuests.AddRange(new[] { eliminate, win });
        Engine.Step();
        var prefab = Content.Unit("unit", ("hp", 10));
        EntityController Unit(int team, string tag) { var u = Content.Spawn(prefab, team, Vector2.zero); u.Tags.Add(tag); return u; }

        // Only the two team-2 nana units match, which fits the expected progress of 2.
        foreach (var unit in new[] { Unit(2, "nana"), Unit(2, "boss"), Unit(1, "nana"), Unit(3, "nana"), Unit(2, "nana") })
            unit.GetComponent<Health>().Die();
        CombatSpawner.OnGameEnd?.Invoke(false);
        Assert.Equal((2, 0), (eliminate.CurrentProgress, win.CurrentProgress));
        CombatSpawner.OnGameEnd?.Invoke(true);
        CombatSpawner.OnGameEnd?.Invoke(true);
        // A lost game leaves win at 0. The 100 coins are 50 from each of the two completed quests,
        // and the second win adds nothing.
        Assert.Equal((1, 100), (win.CurrentProgress, QuestManager.Coins));
    }

    [Fact]
    public void QuestsAreSavedAndRebuiltAndAFinishedOneStaysFinished()
    {
        Content.Build<WickedSaveManager>("save");
        Content.Build<AchievementManager>("achievements");
        Content.Build<QuestManager>("quests");
        Engine.Step(3);
        var done = Quest(QuestType.WinCon, 1);
        // The quest is completed before it is added and saved.
        done.ProgressQuest();
        QuestManager.ActiveQuests.AddRange(new[] { done, Quest(QuestType.Elimination, 3, new QuestValidatorSave(0, new List<string> { "nana" })) });
        WickedSaveManager.Instance.SaveAll();

        Restart();
        Content.Build<WickedSaveManager>("save");
        Content.Build<QuestManager>("quests");
        Engine.Step(3);
        var (won, hunt) = (QuestManager.ActiveQuests[0], QuestManager.ActiveQuests[1]);
        QuestManager.OnWin?.Invoke();
        // After the reload, OnWin must leave the finished quest at 1/1 with the coins still at 50.
        Assert.Equal((1, 1, 50), (won.CurrentProgress, won.TotalProgress, QuestManager.Coins));
        Assert.Equal("nana", hunt.ValidatorData[0].Parms[0]);
    }
}
