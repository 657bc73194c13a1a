/*
 * Files go through Unity's JsonUtility and sit under Application.persistentDataPath, so an export
 * and an import that use the same file name round-trip.
 */
using System.IO;
using UnityEngine;

// Saves and loads data as JSON files in the data folder.
public static class ExportManager {
    public static void ExportPersistent<T>(T data, string fileName) {
        File.WriteAllText(FilePath(fileName), ExportString(data));
    }

    public static T ImportPersistent<T>(string fileName) where T : new() {
        string file = FilePath(fileName);
        // A file that does not exist yet yields a fresh T, so a first run starts from that type's
        // defaults.
        return File.Exists(file) ? JsonUtility.FromJson<T>(File.ReadAllText(file)) : new T();
    }

    public static string ExportString<T>(T data) {
        return JsonUtility.ToJson(data);
    }

    static string FilePath(string fileName) {
        return Application.persistentDataPath + "/" + fileName;
    }
}
