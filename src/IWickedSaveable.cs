using Newtonsoft.Json.Linq;

/// <summary>
/// What WickedSaveManager saves: the data under its key, and loading it back.
/// </summary>
public interface IWickedSaveable
{
    string GetKey();
    void LoadAndRegister();
    JObject GetSavableData();
}
