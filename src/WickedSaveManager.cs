using System.Collections.Generic;
using DataPersistence;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Persistent singleton that reads the save at start and writes every registered saveable's data
/// under its key.
/// </summary>
public class WickedSaveManager : MonoBehaviour
{
    public static WickedSaveManager Instance;

    public JObject Data = new JObject();

    private readonly List<IWickedSaveable> saveables = new List<IWickedSaveable>();

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        Data = SaveFile.Read();
    }

    public void RegisterSaveable(IWickedSaveable saveable)
    {
        if (!saveables.Contains(saveable))
            saveables.Add(saveable);
    }

    public void SaveAll()
    {
        foreach (var saveable in saveables)
            Data[saveable.GetKey()] = saveable.GetSavableData();
        SaveFile.Write(Data);
    }
}
