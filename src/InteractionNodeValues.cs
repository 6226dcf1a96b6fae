/*
 * Parses one interaction node from its text asset: prefixed lines set its color, zone, name and
 * description, and each line that exactly matches an entry of triggerKeys becomes a child
 * InteractionNodeTriggers that reads the lines after it. Parsing helpers come from
 * InteractionNodeData.Instance and color handling from ColorManager.Instance, so both must exist
 * when LoadData runs. triggerTags collects the trigger names that party-based node selection
 * searches.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InteractionNodeValues : MonoBehaviour
{
    public TextAsset nodeDataText;
    /// <summary>
    /// onlyInZone defaults to "any", which every zone accepts, until an onlyInZone: line narrows
    /// it.
    /// </summary>
    public string nodeColor, onlyInZone = "any";

    public string nodeName, nodeDescription;

    public void LoadData()
    {
        var lines = FormattableString.Invariant($"{nodeDataText.text}").Split('\n');

        int index = 0;
        foreach (var item in lines)
        {
            if (item.StartsWith("nodeColor:"))
            {
                var colorName = InteractionNodeData.Instance.GetOtherPartOfCommand(item, "nodeColor:", nodeColor);

                // The trailing carriage return of a CRLF line is trimmed before the color lookup.
                nodeColor = ColorManager.Instance.GetKeyHex(colorName.TrimEnd('\r'));
            }

            if (item.StartsWith("onlyInZone:"))
            {
                onlyInZone = InteractionNodeData.Instance.GetOtherPartOfCommand(item, "onlyInZone:", onlyInZone);
            }

            if (item.StartsWith("nodeName:"))
            {
                nodeName = InteractionNodeData.Instance.GetOtherPartOfCommand(item, "nodeName:", nodeName);
            }

            if (item.StartsWith("nodeDescription:"))
            {
                var description = InteractionNodeData.Instance.GetOtherPartOfCommand(item, "nodeDescription:", nodeDescription);
                nodeDescription = ColorManager.Instance.ReplaceColorTags(description);
            }

            // Every key is tested against every line, but CheckIfIsTrigger needs the whole line to
            // be the key plus one trailing character, so a key inside longer text does not open a
            // trigger.
            foreach (var trigger in triggerKeys)
            {
                if (InteractionNodeData.Instance.CheckIfIsTrigger(trigger, index, lines))
                {
                    CreateTrigger(trigger, index + 1, lines);
                }
            }

            index += 1;
        }
    }

    public List<InteractionNodeTriggers> triggers = new List<InteractionNodeTriggers>();

    /// <summary>
    /// Holds the trigger names in the same order as triggers; PercentageChanceToForceInteractions
    /// looks for party-derived keys in it.
    /// </summary>
    public List<string> triggerTags = new List<string>();

    public void CreateTrigger(string _name, int _indexStart, string[] _lines)
    {
        InteractionNodeTriggers newTrigger = new GameObject(_name, typeof(InteractionNodeTriggers)) { transform = { parent = transform } }
            .GetComponent<InteractionNodeTriggers>();

        newTrigger.trigger = _name.Replace("\\n", "\n");
        // The count before adding is this trigger's 0-based position in triggers, so the first
        // trigger gets 0.
        newTrigger.LoadTrigger(_indexStart, _lines, triggers.Count);

        triggers.Add(newTrigger);
        triggerTags.Add(newTrigger.trigger);
    }
    #region Triggers

    /// <summary>
    /// These strings are both the trigger lines LoadData looks for and the tags matched against
    /// party-derived keys; the nesting of the layout has no effect on matching.
    /// </summary>
    public string[] triggerKeys = {

        #region Party Specific Dialogues
        "if-king",
        "if-front",
            "if-right",
            "if-back",
            "if-left",
        "if-rusher",
            "if-hasty",
            "if-tough",
            "if-shadybusiness",
            "if-hothands",
            "if-frenzy",
        "if-protagonist",
            "if-strategist",
                "if-heavenly",
            "if-hero",
        "if-bard",
            "if-rogue",
                "if-berserker",
            "if-knight",
                "if-captain",
        "if-wizard",
            "if-imp",
                "if-archer",
                "if-hoplite",
            "if-ranger",
                "if-cleric",
                "if-paladin",
        "if-cold",
        "if-viking",
            "if-frostwitch",
        "if-deep",
        "if-sharkmancer",
            "if-deepcultist",
        "if-woodlander",
            "if-huntress",
            "if-druid",
        "if-yokai",
            "if-oni",
                "if-ronin",
                "if-wukong",
                "if-plaguedoctor",
        "if-champ",
            "if-slayer",
        "if-cupid",
        "if-thesun",
            "if-artificer",
                "if-lich",
                "if-coolboy",
            "if-biomancer",
                "if-pyro",
                "if-mythic",
        "if-medusa",
            "if-cyclops",
            "if-siren",
        #endregion
    };

    #endregion
}
