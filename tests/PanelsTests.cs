/*
 * Checks that the UI panels pause and resume the game. Showing any panel pauses the game,
 * particles and rotating objects and locks the gameplay buttons. Hiding the last panel resumes
 * play only after a countdown. The back key is ignored while a dialog is open, and with nothing
 * open it brings up the exit panel. A second test calls each panel button by reflection and checks
 * which scene loads.
 */
using System;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PanelsTests : PanelHostTest {
    [Fact]
    public void PanelsPauseTheGameAndPlayResumesAfterACountdown() {
        NewDataManager();
        var gm = GameManager.Instance;
        var play = Panel<PanelGameplay>(p => {
            p.buttons = new List<Button> { Make<Button>("jump", p.transform) };
            p.controllerSimple = Pad(p.transform);
            p.controllerJumpOnJoystick = Pad(p.transform);
            p.countDownPanel = Make<CanvasGroup>("countdown", p.transform);
            p.countDownTimer = Make<Text>("timer", p.transform);
        });
        var pause = Panel<PanelPause>();
        var dialog = Panel<PanelDummy>();
        var exit = Panel<PanelExit>();
        var particles = Make<ParticleSystem>("sparks");
        particles.gameObject.AddComponent<PauseParticles>();
        var spin = Make<Rotate360>("fan");
        // 1.1 seconds lets the start countdown run out, so play is live before the pause.
        Engine.RunSeconds(1.1f);
        Assert.False(play.countDownPanel.gameObject.activeSelf);
        Assert.NotEqual(0f, spin.transform.eulerAngles.z);

        pause.ShowPanel();
        Assert.True(gm.Paused);
        Assert.True(particles.isPaused);
        Assert.False(play.buttons[0].interactable);
        Assert.Equal(0f, play.canvas.alpha);
        Assert.Equal(1f, pause.canvas.alpha);
        float angle = spin.transform.eulerAngles.z;
        // Five frames while paused leave the fan's angle unchanged.
        Engine.Run(5);
        Assert.Equal(angle, spin.transform.eulerAngles.z);

        // A dialog over the pause panel makes the pause panel non-interactable, and Escape is
        // ignored until the dialog closes.
        GUIManager.Instance.ShowPanel(dialog);
        Assert.False(pause.canvas.interactable);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(0f, exit.canvas.alpha); // a dialog is open: the back key does nothing
        GUIManager.Instance.HidePanel(dialog);
        Assert.True(pause.canvas.interactable);

        pause.HidePanel();
        // At 0.5 seconds the countdown is still showing and the game paused; by 1.1 seconds play
        // resumes.
        Engine.RunSeconds(0.5f);
        Assert.True(play.countDownPanel.gameObject.activeSelf);
        Assert.True(gm.Paused);
        Engine.RunSeconds(0.6f);
        Assert.False(play.countDownPanel.gameObject.activeSelf);
        Assert.False(gm.Paused);
        Assert.True(particles.isPlaying);
        Assert.True(play.buttons[0].interactable);
        Assert.NotEqual(angle, spin.transform.eulerAngles.z);

        // With no panel open, Escape opens the exit panel and pauses.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(1f, exit.canvas.alpha);
        Assert.True(gm.Paused);
    }

    [Theory]
    [InlineData(typeof(PanelPause), "GoHome", 0, "LevelSelector")]
    [InlineData(typeof(PanelPause), "Restart", 0, "GamePlay")]
    [InlineData(typeof(PanelGameOver), "GoHome", 0, "LevelSelector")]
    [InlineData(typeof(PanelGameOver), "Restart", 0, "GamePlay")]
    [InlineData(typeof(PanelLevelPassed), "Back", 0, "LevelSelector")]
    public void PanelButtonsLoadTheirScene(Type panel, string button, int levelId, string scene) {
        // With the story marked seen, the level selector is not redirected to the story scene.
        var dm = NewDataManager(d => { d.DataProgress.currentLevelId = levelId; d.DataProgress.storyModeSeen = true; });
        var go = new GameObject("panel");
        // The panel is added to an inactive object, so its Awake never runs; the button is called
        // by reflection on the method name.
        go.SetActive(false);
        var p = go.AddComponent(panel);
        panel.GetMethod(button).Invoke(p, null);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(1, dm.DataProgress.scenesVisited.Find(s => s.sceneName == scene).visits);
    }
}
