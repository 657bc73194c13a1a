// The start: plays the engine's part. It sets the engine stand-in going, creates the persistent
// managers with the shipped data, loads the intro and runs frames until the game reaches the main menu.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program {
    static int Main() {
        Engine.Version = "1.0.0";
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("platformer-").FullName;

        var go = new GameObject("DataManager");
        go.SetActive(false);
        var data = go.AddComponent<DataManager>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "DataManager.json")), data);
        go.SetActive(true);

        SceneManager.sceneLoaded += (scene, mode) => {
            Console.WriteLine("Scene: " + scene.name);
            if (scene.name == "Intro") {
                var intro = new GameObject("Intro");
                intro.SetActive(false);
                var component = intro.AddComponent<Intro>();
                component.canvas = intro.AddComponent<CanvasGroup>();
                component.roar = AudioClip.Create("roar", 44100, 1, 44100, false);
                intro.SetActive(true);
            }
        };
        SceneManager.LoadScene("Intro");

        for (int frame = 0; frame < 1200 && SceneManager.GetActiveScene().name == "Intro"; frame++) Engine.Step();
        Console.WriteLine("Progress saved to " + Path.Combine(Application.persistentDataPath, data.dataProgressFilename));
        return SceneManager.GetActiveScene().name == "Intro" ? 1 : 0;
    }
}
