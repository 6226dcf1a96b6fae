/*
 * Tests the interaction-node library. Node texts parse into values, options, rewards and colour
 * keys. Random draws stay in the current zone, repeat until completed, and survive a Restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventNodeTests : World
{
    private static InteractionNodeData Library()
    {
        Content.Build<WickedSaveManager>("save");
        Content.Build<PartyData>("party");
        // The "gold" key maps to Color.yellow, whose hex form is #FFEB04; the lake node below
        // resolves its colour through this entry.
        Content.Build<ColorManager>("colors", c => c.SetField("colors", new List<ColorManager.NamedColor> { new ColorManager.NamedColor { Key = "gold", Color = Color.yellow } }));
        var library = Content.Build<InteractionNodeData>("nodes", n => n.nodeDataList = new List<InteractionNodeValues>());
        // The node list starts empty, so four steps must pass before the campfire node is in it.
        Engine.Step(4);
        return library;
    }

    [Fact]
    public void NodeTextsParseIntoValuesAndTriggersWithTheirOptionsAndRewards()
    {
        var campfire = Library().nodeDataList.Single(n => n.name == "campfire");
        // Parsed values keep a trailing carriage return, which is why tags and rewards are trimmed
        // before they are compared.
        Assert.Equal(("Campfire\r", "#FFEB04", "any\r"), (campfire.nodeName, campfire.nodeColor, campfire.onlyInZone));
        Assert.StartsWith("A <color=#FFEB04>warm</color> fire", campfire.nodeDescription);
        Assert.Equal(new[] { "if-king", "if-knight" }, campfire.triggerTags.Select(t => t.TrimEnd('\r')));
        var rest = campfire.triggers[0];
        Assert.Equal(("Rest by the fire.\r", "The party heals.\r", 0), (rest.optionDescription, rest.optionConsequence, rest.indexInList));
        Assert.Equal(new[] { "heal 20", "gold 5" }, rest.rewards.Select(r => r.TrimEnd('\r')));
        Assert.Empty(campfire.triggers[1].rewards);
        var lake = new GameObject("lake").AddComponent<InteractionNodeValues>();
        // The lake text uses bare line feeds and names its colour by key, which LoadData turns
        // into the hex value.
        lake.nodeDataText = new TextAsset("nodeName:Lake\nnodeColor:gold");
        lake.LoadData();
        Assert.Equal("#FFEB04", lake.nodeColor);
    }

    [Fact]
    public void DrawsStayInTheZoneDoNotRepeatKeepTheCurrentNodeAndAreSaved()
    {
        MapGlobalInfo.zone = ZoneId.Forest;
        var library = Library();
        var first = library.GetRandomNodeInteraction();
        // Until CompleteNode is called, repeated draws return the same node.
        Assert.Same(first, library.GetRandomNodeInteraction());
        library.CompleteNode();
        var second = library.GetRandomNodeInteraction();
        Assert.NotEqual(first, second);
        Assert.DoesNotContain(new[] { first, second }, n => n.name == "frozenlake");
        var current = second.name;

        Restart();
        library = Library();
        // After Restart the library is rebuilt, and LoadNodesToPick is expected to bring back the
        // node left unfinished.
        library.LoadNodesToPick();
        Assert.Equal(current, library.GetRandomNodeInteraction().name);
        library.CompleteNode();
        library.ClearNodesToPick();
        // Select is lazy, so the six draw-and-complete rounds run only when the assertion
        // enumerates drawn.
        var drawn = Enumerable.Range(0, 6).Select(_ => { var n = library.GetRandomNodeInteraction(); library.CompleteNode(); return n.name; });
        Assert.Equal(new[] { "campfire", "shrine" }, drawn.Distinct().OrderBy(n => n));
    }
}
