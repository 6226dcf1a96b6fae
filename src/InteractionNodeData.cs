/*
 * Keeps one persistent pool of interaction nodes, one per text asset under Resources/Interactions,
 * and hands them out one at a time. Start turns each asset into a parsed child node, fills the
 * pick pool, then after two more frames registers with the save manager and reads any saved pool
 * and current node into the saved fields. GetRandomNodeInteraction draws nodes without replacement
 * until one fits the current zone, and keeps returning it until CompleteNode clears it.
 * GetSavableData and LoadNodesToPick snapshot and restore the live pool and current node through
 * the saved fields, while ClearNodesToPick starts a fresh cycle.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InteractionNodeData : MonoBehaviour, IWickedSaveable
{
    public static InteractionNodeData Instance;

    [SerializeField] public string activeEventKey = "KoiEvent";
    [SerializeField] public string activeEventScene = "Combat Koiland";

    [SerializeField] public List<InteractionNodeValues> nodeDataList;
    /// <summary>
    /// Draws left in the current cycle; drawn entries are removed and the list is refilled from
    /// nodeDataList once it empties.
    /// </summary>
    private List<InteractionNodeValues> nodesToPick = new List<InteractionNodeValues>();
    private List<InteractionNodeValues> savedNodesToPick = new List<InteractionNodeValues>();
    /// <summary>
    /// Percent chance, compared against a whole number from 0 to 99, that a draw first looks for
    /// nodes tagged for a hero in the party.
    /// </summary>
    [SerializeField] private float percentageChanceToForceInteraction = 50;

    [SerializeField] public bool forceStartWithInteractions;

    [SerializeField] public bool singleNodeTree;
    [SerializeField] public bool activateEventNode;
    [SerializeField] public bool eventOverlaysActive;
    [SerializeField] public GameObject eventOverlayImage, eventOverlaySprite;

    InteractionNodeValues currentNode;
    InteractionNodeValues savedCurrentNode;

    private void Awake()
    {
        // A second instance destroys itself so Instance keeps the first one, and the survivor
        // persists across scene loads.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator Start()
    {
        var objectList = Resources.LoadAll("Interactions/", typeof(TextAsset));

        foreach (var item in objectList)
        {
            // Each asset becomes a child object named after it. LoadData runs in Start, after
            // Awake has set Instance, which the node parsing calls back into.
            InteractionNodeValues newNode = new GameObject(item.name, typeof(InteractionNodeValues)) { transform = { parent = transform } }
                .GetComponent<InteractionNodeValues>();

            newNode.nodeDataText = (TextAsset)item;

            newNode.LoadData();

            nodeDataList.Add(newNode);
        }

        PopulatePossibleNodesList();

        yield return null;
        yield return null;

        LoadAndRegister();
    }

    public InteractionNodeValues GetRandomNodeInteraction()
    {
        if(currentNode) return currentNode;

        bool zoneAllowed = false;
        InteractionNodeValues returnValue = null;

        while (zoneAllowed == false)
        {
            // The drawn node is removed whether or not its zone fits, so a rejected node is not
            // drawn again until the pool refills.
            int index = PercentageChanceToForceInteractions(percentageChanceToForceInteraction);

            returnValue = nodesToPick[index];
            nodesToPick.RemoveAt(index);

            // Zones match by prefix, so trailing text after the zone name still matches, and "any"
            // fits every zone.
            if(returnValue.onlyInZone.StartsWith("any")) zoneAllowed = true;

            if (returnValue.onlyInZone.StartsWith("forest"))
                if (MapGlobalInfo.zone == ZoneId.Forest)
                    zoneAllowed = true;
            if (returnValue.onlyInZone.StartsWith("frost"))
                if (MapGlobalInfo.zone == ZoneId.Frost)
                    zoneAllowed = true;
            if (returnValue.onlyInZone.StartsWith("deep"))
                if (MapGlobalInfo.zone == ZoneId.Deep)
                    zoneAllowed = true;
            if (returnValue.onlyInZone.StartsWith("koiland"))
                if (MapGlobalInfo.zone == ZoneId.Koiland)
                    zoneAllowed = true;
            if (returnValue.onlyInZone.StartsWith("dreek"))
                if (MapGlobalInfo.zone == ZoneId.Dreek)
                    zoneAllowed = true;

            if (nodesToPick.Count == 0) PopulatePossibleNodesList();
        }

        currentNode = returnValue;
        WickedSaveManager.Instance.SaveAll();

        return returnValue;
    }

    public void CompleteNode()
    {
        currentNode = null;
    }

    public int PercentageChanceToForceInteractions(float _chance)
    {
        // Random.Range with int arguments excludes the upper bound, giving 0 to 99, so the default
        // 50 takes the forced branch for 50 of the 100 values.
        if (Random.Range(0, 100) < _chance)
        {
            List<string> keys = new List<string>();

            foreach (var hero in PartyData.Instance.HeroesRework)
            {
                if (hero && !hero.Name.StartsWith("King"))
                {
                    // A hero named "Frost Witch" yields "if-frostwitch", matching that entry of
                    // triggerKeys; heroes whose names start with "King" add no key.
                    keys.Add("if-" + hero.Name.ToLower().Replace(" ", ""));
                }
            }

            List<int> indexOfNodesThatCanBeForced = new List<int>();

            for (int i = 0; i < nodesToPick.Count; i++)
            {
                foreach (var key in keys)
                {
                    if (nodesToPick[i].triggerTags.Contains(key))
                    {
                        // A node matching several party keys is added once per match, which raises
                        // its odds of being picked.
                        indexOfNodesThatCanBeForced.Add(i);
                    }
                }
            }

            if (!indexOfNodesThatCanBeForced.IsEmpty())
            {
                return indexOfNodesThatCanBeForced.Random();
            }
            else
            {
                return Random.Range(0, nodesToPick.Count);
            }

        }
        else
        {
            return Random.Range(0, nodesToPick.Count);
        }
    }

    public void PopulatePossibleNodesList()
    {
        nodesToPick.Clear();

        foreach (InteractionNodeValues node in nodeDataList)
            nodesToPick.Add(node);
    }

    /// <summary>
    /// "nodeName:Abc" with "nodeName:" gives "Abc"; without the prefix the default comes back, and
    /// callers pass the field's current value so it stays unchanged.
    /// </summary>
    public string GetOtherPartOfCommand(string _line, string _command, string _default)
    {
        if (_line.StartsWith(_command))
        {

            return _line.Substring(_command.Length, _line.Length - _command.Length);
        }

        return _default;
    }

    public bool CheckIfIsTrigger(string _trigger, int _index, string[] _lines)
    {
        // The line must be the trigger plus exactly one more character: "if-bard" followed by a
        // carriage return passes, while "if-bard" alone or "if-bardic" fails.
        return _lines[_index].StartsWith(_trigger) && _lines[_index].Length - 1 == _trigger.Length;
    }

    public string GetKey()
    {
        return "InteractionNodeData";
    }

    public void LoadAndRegister()
    {
        WickedSaveManager.Instance.RegisterSaveable(this);

        var saveData = new JObject();
        if (WickedSaveManager.Instance.Data.TryGetValue(GetKey(), out var token))
        {
            saveData = (JObject)token;
        }

        if (saveData.Count == 0)
            return;

        if (saveData.TryGetValue("nodesToPick", out var rawNodesToPick))
        {
            JArray nodeNames = (JArray)rawNodesToPick;

            savedNodesToPick.Clear();
            // Saved names are matched against the loaded nodes, so names with no loaded node are
            // dropped and the order follows nodeDataList, not the saved order.
            savedNodesToPick = nodeDataList.Where(x => nodeNames.Any(n => (string)n == x.nodeName)).ToList();

            if (savedNodesToPick.IsEmpty())
            {
                PopulatePossibleNodesList();
                savedNodesToPick = new List<InteractionNodeValues>(nodesToPick);
            }
        }

        if(saveData.TryGetValue("currentNode", out var rawCurrentNode))
        {
            var currentNodeName = (string)rawCurrentNode;

            savedCurrentNode = nodeDataList.Where(x => x.nodeName == currentNodeName).FirstOrDefault();
        }
    }

    /// <summary>
    /// Besides building the save object, copies the live pool and current node into the saved
    /// fields, so a later LoadNodesToPick returns to this state.
    /// </summary>
    public JObject GetSavableData()
    {
        savedNodesToPick.Clear();
        savedNodesToPick.AddRange(nodesToPick);

        var nodesToSave = new JArray();

        foreach (var node in nodesToPick.Select(x => x.nodeName))
        {
            nodesToSave.Add(JToken.FromObject(node));
        }

        var saveData = new JObject();
        saveData.Add("nodesToPick", nodesToSave);
        saveData.Add("currentNode", currentNode? currentNode.nodeName : "");

        savedCurrentNode = currentNode;
        return saveData;
    }

    public void LoadNodesToPick()
    {
        nodesToPick.Clear();
        nodesToPick.AddRange(savedNodesToPick);

        currentNode = savedCurrentNode;
    }

    public void ClearNodesToPick()
    {
        PopulatePossibleNodesList();

        currentNode = null;
    }
}
