/*
 * Drives the menu scenes: the intro fade, main menu sign-in and sharing, the story slideshow, and
 * the level-selector routing that depends on whether the story was seen. Two helpers build a main
 * menu and a story with their components wired by hand while inactive, then activate them. The
 * tests step the engine, call UI methods directly and read the scene name, the saved progress and
 * the engine log.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {

    [Fact]
    public void IntroFadesInRoarsFadesOutAndGoesToMainMenu() {
        var dm = NewDataManager();
        var menu = Make<AllSceneManager>().mainMenu;
        var intro = Make<Intro>(active: false);
        intro.canvas = intro.gameObject.AddComponent<CanvasGroup>();
        intro.roar = BlankClip("roar");
        intro.gameObject.SetActive(true);
        var alphas = new List<float>();
        int roarAt = -1;
        // Steps until the scene becomes the main menu, capped at 400 so a stuck intro fails
        // instead of looping. Each step records the canvas alpha and the first step on which an
        // AudioSource holds the roar clip.
        for (int i = 0; i < 400 && Scene != menu; i++) {
            Engine.Step();
            alphas.Add(intro.canvas.alpha);
            var src = Object.FindObjectOfType<AudioSource>();
            if (roarAt < 0 && src != null && src.clip == intro.roar) roarAt = i;
        }
        Assert.Equal(menu, Scene);
        // top is the first step at full opacity. The loop below requires alpha never to fall
        // before it and never to rise after it: one rise, then one fall.
        int top = alphas.IndexOf(1f);
        Assert.True(alphas[0] < 0.1f && top > 30);
        for (int i = 1; i < alphas.Count; i++) Assert.True(i <= top ? alphas[i] >= alphas[i - 1] : alphas[i] <= alphas[i - 1]);
        // The roar must start no earlier than full opacity and play while alpha is still 1.
        Assert.True(roarAt >= top && alphas[roarAt] == 1f);
        Assert.Equal(0f, alphas[^1]);
        Assert.InRange(alphas.Count, 140, 150);
        Assert.Equal(1, dm.DataProgress.scenesVisited.Find(s => s.sceneName == menu).visits);
    }

    (MainMenuManager mm, GameObject story) MainMenu() {
        // The story button exists before the menu's first step. Its active state afterwards shows
        // what the menu decided: hidden for a new player, shown once the story is seen.
        var story = Make<HideStoryButton>("StoryButton").gameObject;
        var mm = Make<MainMenuManager>(active: false);
        mm.fbButton = new GameObject("FBButton");
        mm.goldenShotgunImage = new GameObject("GoldenShotgun");
        mm.gameObject.SetActive(true);
        // One step lets the menu's start logic run.
        Engine.Step();
        return (mm, story);
    }

    [Fact]
    public void MainMenuSignsInOnceShowsLeaderboardsSharesAndShowsVersion() {
        var dm = NewDataManager();
        var label = Make<Text>("Version");
        var version = Make<BuildVersion>(active: false);
        version.text = label;
        version.gameObject.SetActive(true);
        var (mm, story) = MainMenu();
        Assert.Equal("Build v1.0.0", label.text);
        Assert.False(story.activeSelf);
        Assert.True(mm.fbButton.activeSelf && mm.goldenShotgunImage.activeSelf);
        // The ammo entry is fetched before sign-in, so the checks below rely on sign-in updating
        // that same entry.
        var shotgun = dm.DataProgress.ammo.Find(a => a.weaponType == Weapon.Type.Shotgun);

        mm.FBLoginIn();
        Assert.False(mm.fbButton.activeSelf);
        Assert.True(Saved(dm).isGoldenShotgunAwarded);
        Assert.Equal(30, shotgun.quantity);
        // A second sign-in leaves the quantity at 30: the reward is given once.
        mm.FBLoginIn();
        Assert.Equal(30, shotgun.quantity);

        // The first call only connects the game service and logs nothing; the second call reports
        // the leaderboards.
        mm.ShowLeaderboards();
        Assert.True(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.IsConnected);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Leaderboards:"));
        mm.ShowLeaderboards();
        Assert.Contains("Leaderboards: 0", Engine.Logs);

        Make<BtnFacebookShare>().Share();
        Make<BtnShareTwitter>().Share();
        Assert.Contains("Share: Puppy with an AK-47", Engine.Logs);
        Assert.Contains("TwitterShare: Puppy with an AK-47", Engine.Logs);
    }

    [Fact]
    public void MenuAfterSignInAndStoryHidesSignInAndShotgunAndShowsStory() {
        var dm = NewDataManager();
        // Signing in before the menu starts lets the menu hide both the sign-in button and the
        // reward image from the outset.
        MoreMountains.Tools.Singleton<FBManager>.Instance.LogIn();
        dm.DataProgress.storyModeSeen = true;
        var (mm, story) = MainMenu();
        Assert.True(story.activeSelf);
        Assert.False(mm.fbButton.activeSelf);
        Assert.False(mm.goldenShotgunImage.activeSelf);
    }

    (StoryManager sm, GameObject[] slides, GameObject box) Story(int slideCount) {
        var box = new GameObject("CaptionBox");
        var sm = Make<StoryManager>(active: false);
        sm.text = Make<Text>("Caption", box.transform);
        var slides = new GameObject[slideCount];
        for (int i = 0; i < slideCount; i++) slides[i] = new GameObject("Slide" + i);
        StoryManager.Slide S(int i, string caption, AudioClip sound = null) => new StoryManager.Slide { go = slides[i], caption = caption, sound = sound };
        sm.pages = new List<StoryManager.Page>();
        if (slideCount > 0) {
            // Page 0 holds a captioned slide and a slide with an empty caption, page 1 is empty,
            // and page 2 has a captioned slide with a sound. With slideCount 0 there are no pages.
            sm.pages.Add(new StoryManager.Page { slides = new List<StoryManager.Slide> { S(0, "Once"), S(1, "") } });
            sm.pages.Add(new StoryManager.Page { slides = new List<StoryManager.Slide>() });
            sm.pages.Add(new StoryManager.Page { slides = new List<StoryManager.Slide> { S(2, "Then", BlankClip("bark")) } });
        }
        sm.gameObject.SetActive(true);
        return (sm, slides, box);
    }

    [Fact]
    public void StoryShowsSlidesPageByPageThenMarksSeenAndGoesToLevelSelector() {
        var dm = NewDataManager();
        var scenes = Make<AllSceneManager>();
        var (story, selector) = (scenes.story, scenes.levelSelector);
        // A fresh DataManager has not seen the story, so this call is expected to open the story
        // instead.
        scenes.GoToLevelSelector(); // the main menu's way to the level selector, for a new player
        Assert.Equal(story, Scene);
        var (sm, slides, box) = Story(3);
        Engine.Step();
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(slides, s => s.activeSelf));
        Assert.True(box.activeSelf);
        Assert.Equal("Once", sm.text.text);
        // The first Continue adds slide 1 beside slide 0; its empty caption hides the caption box.
        sm.Continue();
        Assert.True(slides[0].activeSelf && slides[1].activeSelf);
        Assert.False(box.activeSelf);
        // The second Continue passes over empty page 1 to page 2, hiding the earlier slides and
        // playing that slide's sound.
        sm.Continue();
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(slides, s => s.activeSelf));
        Assert.Equal("Then", sm.text.text);
        Assert.NotNull(Object.FindObjectOfType<AudioSource>());
        // The story is marked seen only after the last slide.
        Assert.False(dm.DataProgress.storyModeSeen);
        sm.Continue();
        Assert.True(Saved(dm).storyModeSeen);
        Assert.Equal(selector, Scene);
        // Once seen, the level-selector call goes straight there, while GoToStory still opens the
        // story, giving it a second visit.
        AllSceneManager.Instance.GoToLevelSelector();
        Assert.Equal(selector, Scene);
        AllSceneManager.Instance.GoToStory();
        Assert.Equal(story, Scene);
        Assert.Equal(2, dm.DataProgress.scenesVisited.Find(s => s.sceneName == story).visits);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(0)]
    public void SkipOrNoPagesMarksStorySeenAndGoesToLevelSelector(int slideCount) {
        var dm = NewDataManager();
        var (sm, _, _) = Story(slideCount);
        Engine.Step();
        if (slideCount > 0) {
            Assert.Equal("Once", sm.text.text);
            sm.Skip();
        }
        Assert.True(Saved(dm).storyModeSeen);
        Assert.Equal("LevelSelector", Scene);
    }
}
