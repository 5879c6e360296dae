// Replacement for MoreMountains.Tools.MMSaveLoadManager: saves objects as JSON files under <persistentDataPath>/MMData/<folder>/<file>.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMSaveLoadManager
    {
        private const string _baseFolderName = "MMData";
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        private static string DetermineSavePath(string folderName)
        {
            return Path.Combine(Application.persistentDataPath, _baseFolderName, folderName ?? "");
        }

        public static void Save(object saveObject, string fileName, string foldername = "")
        {
            string folder = DetermineSavePath(foldername);
            Directory.CreateDirectory(folder);
            // Writes plain JSON, while the library's default save method writes binary.
            File.WriteAllText(Path.Combine(folder, fileName), JsonSerializer.Serialize(saveObject, saveObject.GetType(), _options));
        }

        // Returns null when the file does not exist.
        public static object Load(Type objectType, string fileName, string foldername = "")
        {
            string path = Path.Combine(DetermineSavePath(foldername), fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonSerializer.Deserialize(File.ReadAllText(path), objectType, _options);
        }

        public static void DeleteSave(string fileName, string folderName = "")
        {
            string path = Path.Combine(DetermineSavePath(folderName), fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void DeleteSaveFolder(string folderName)
        {
            string folder = DetermineSavePath(folderName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
