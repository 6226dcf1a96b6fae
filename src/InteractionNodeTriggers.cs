/*
 * Parses one option of an interaction node from the lines after its trigger line, collecting its
 * description, consequence and reward lines until the block ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionNodeTriggers : MonoBehaviour
{
    public string trigger, optionDescription, optionConsequence;

    public int indexInList;

    public List<string> rewards = new List<string>();

    public void LoadTrigger(int _indexStart, string[] _lines, int _personalIndex)
    {
        indexInList = _personalIndex;

        for (int i = _indexStart; i < _lines.Length; i++)
        {
            if (_lines[i].StartsWith("optionDescription:"))
            {
                var description = InteractionNodeData.Instance.
                    GetOtherPartOfCommand(_lines[i], "optionDescription:", optionDescription);

                // Literal \n sequences become real newlines before color tags are replaced; the
                // consequence line below is handled the same way.
                optionDescription = ColorManager.Instance.ReplaceColorTags(description.Replace("\\n", "\n"));
            }

            if (_lines[i].StartsWith("optionConsequence:"))
            {
                var consequence = InteractionNodeData.Instance.
                    GetOtherPartOfCommand(_lines[i], "optionConsequence:", optionConsequence);

                optionConsequence = ColorManager.Instance.ReplaceColorTags(consequence.Replace("\\n", "\n"));
            }

            // The block ends at a line made of "if-" plus one character, or at an empty line, a
            // lone "\n" or any line shorter than two characters; setting i to the array length
            // stops the loop.
            if (InteractionNodeData.Instance.CheckIfIsTrigger("if-", i, _lines) || _lines[i] == "" || _lines[i] == "\n" || _lines[i].Length < 2)
            {
                i = _lines.Length;
            }
            else
            {
                // Every other line is kept as a reward, with literal \n sequences turned into
                // newlines.
                if ((!_lines[i].StartsWith("optionDescription:")) && (!_lines[i].StartsWith("optionConsequence:")))
                {
                    rewards.Add(_lines[i].Replace("\\n", "\n"));
                }
            }
        }
    }
}
