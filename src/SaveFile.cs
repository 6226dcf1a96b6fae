using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DataPersistence
{
    /// <summary>
    /// The save file under the persistent data path.
    /// </summary>
    public static class SaveFile
    {
        public static string FilePath => Path.Combine(Application.persistentDataPath, "save.json");

        public static JObject Read() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        public static void Write(JObject data) => File.WriteAllText(FilePath, data.ToString());
    }
}
