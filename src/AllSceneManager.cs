using System;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AllSceneManager : Singleton<AllSceneManager>
{
	public string mainMenu = "MainMenu";
	public string levelSelector = "LevelSelector";
	public string gamePlay = "GamePlay";
	public string story = "Story";

	public event Action<string> evtBackScene;

	public void GoToMainMenu()
	{
		GoTo(mainMenu);
	}

	// A new player sees the story first; its Skip or end marks it seen and comes back here.
	public void GoToLevelSelector()
	{
		GoTo(PersistentSingleton<DataManager>.Instance.DataProgress.storyModeSeen ? levelSelector : story);
	}

	public void GoToStory()
	{
		GoTo(story);
	}

	public void GoToGamePlay()
	{
		GoTo(gamePlay);
	}

	// The visit is recorded first: loading the scene destroys this manager.
	void GoTo(string scene)
	{
		PersistentSingleton<DataManager>.Instance.SceneVisited(scene);
		SceneManager.LoadScene(scene);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && evtBackScene != null)
			evtBackScene(SceneManager.GetActiveScene().name);
	}
}
