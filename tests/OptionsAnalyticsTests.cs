/*
 * Covers the options panel, the level designer panel and the analytics events sent during a level.
 * The options test wires sliders and toggles to the panel by hand, then checks sound, controller
 * layout, the saved progress file and the two-step reset. The designer helper builds a two-level
 * generator and a designer panel whose rows are looked up by parameter name. The analytics test
 * plays a short level and reads the recorded events.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OptionsAnalyticsTests : ServerTest {

    [Fact]
    public void OptionsReachSoundAndControllerAndResetOnlyAfterConfirm() {
        var dm = NewDataManager();
        // The gameplay panel gets both pads, so the test can see which controller the options
        // select.
        var play = Panel<PanelGameplay>(g => {
            g.buttons = new List<Button>(); g.controllerSimple = Pad(); g.controllerJumpOnJoystick = Pad();
            g.countDownPanel = Make<CanvasGroup>(); g.countDownTimer = Make<Text>();
        });
        var layout = Make<TypeOfControllerGUI>(active: false);
        layout.typeOne = new GameObject("One"); layout.typeTwo = new GameObject("Two");
        layout.gameObject.SetActive(true);
        var o = Panel<PanelOptions>(p => {
            p.transparencySlider = Make<Slider>(); p.musicSlider = Make<Slider>(); p.soundFXSlider = Make<Slider>();
            p.leftHandedToggle = Make<Toggle>(); p.rightHandedToggle = Make<Toggle>(); p.jumpOnJoystick = Make<Toggle>();
            p.youSure = Panel<Panel>();
            // Each slider change calls the matching update method, and each toggle passes its new
            // value to the panel.
            p.transparencySlider.onValueChanged.AddListener(_ => p.TransparencyUpdate());
            p.musicSlider.onValueChanged.AddListener(_ => p.MusicVolumeUpdate());
            p.soundFXSlider.onValueChanged.AddListener(_ => p.SoundFxVolumeUpdate());
            p.leftHandedToggle.onValueChanged.AddListener(p.MakeLeftHanded);
            p.rightHandedToggle.onValueChanged.AddListener(p.MakeRightHanded);
            p.jumpOnJoystick.onValueChanged.AddListener(p.JumpOnJoystick);
        });
        Engine.Step();
        // Showing options pauses the game, and right-handed is the default.
        o.ShowPanel();
        Assert.True(GameManager.Instance.Paused);
        Assert.True(o.rightHandedToggle.isOn);
        o.transparencySlider.value = 0.5f;
        o.musicSlider.value = 0.25f;
        o.soundFXSlider.value = 0.5f;
        o.leftHandedToggle.isOn = true;
        o.jumpOnJoystick.isOn = true;
        // Left-handed plus jump-on-joystick selects layout two.
        Assert.True(layout.typeTwo.activeSelf && !layout.typeOne.activeSelf);
        Assert.Equal(0.25f, SoundManager.Instance.MusicVolume);
        Assert.Equal(0.5f, SoundManager.Instance.SfxVolume);
        // These values are read back from the saved file, so the changes must be written without
        // any explicit save call.
        var saved = ExportManager.ImportPersistent<DataProgress>(dm.dataProgressFilename).options;
        // The slider's 0.5 is expected to be stored as 0.65 transparency, the same alpha the
        // gameplay pad shows after the panel hides.
        Assert.Equal(0.65f, saved.transparency, 4);
        Assert.True(saved.isLeftHanded && saved.isJumpOnJoystick);

        // Hiding the panel applies the options to the gameplay panel: the jump-on-joystick pad
        // appears in its left-handed form.
        o.HidePanel();
        Assert.True(play.controllerJumpOnJoystick.canvas.gameObject.activeSelf && !play.controllerSimple.canvas.gameObject.activeSelf);
        Assert.True(play.controllerJumpOnJoystick.leftHanded.gameObject.activeSelf && !play.controllerJumpOnJoystick.rightHanded.gameObject.activeSelf);
        Assert.Equal(0.65f, play.controllerJumpOnJoystick.canvas.alpha, 4);

        o.ShowPanel();
        // ResetOptions only opens the confirmation panel, and music stays at 0.25 until
        // ActualResetOptions runs.
        o.ResetOptions();
        Assert.Equal(1f, o.youSure.canvas.alpha);
        Assert.Equal(0.25f, dm.DataProgress.options.musicVolume);
        // After confirmation, everything returns to defaults: transparency 1, both toggles off,
        // music 1 on the manager and slider, right-handed, layout one.
        o.ActualResetOptions();
        saved = ExportManager.ImportPersistent<DataProgress>(dm.dataProgressFilename).options;
        Assert.Equal(1f, saved.transparency, 4);
        Assert.False(saved.isLeftHanded || saved.isJumpOnJoystick);
        Assert.Equal(1f, SoundManager.Instance.MusicVolume);
        Assert.Equal(1f, o.musicSlider.value);
        Assert.True(o.rightHandedToggle.isOn && layout.typeOne.activeSelf);
    }

    /// <summary>
    /// The generator stays inactive while the JSON gives it two levels; one step then lets the
    /// panel build its rows from the row and spacer prefabs.
    /// </summary>
    static PanelDesigner NewDesigner() {
        Make<Camera>();
        var gen = Make<LevelGenerator>(active: false);
        JsonUtility.FromJsonOverwrite("{\"levels\":[{\"id\":0},{\"id\":1}]}", gen);
        gen.gameObject.SetActive(true);
        var d = Panel<PanelDesigner>(p => {
            p.parametersContainer = new GameObject("Rows").transform;
            var row = Engine.CreatePrefab("Row");
            p.parameterIntGUIPrefab = row.AddComponent<ParameterIntGUI>();
            p.parameterIntGUIPrefab.label = Make<Text>("Label", row.transform);
            p.parameterIntGUIPrefab.input = Make<InputField>("Input", row.transform);
            var spacer = Engine.CreatePrefab("Spacer");
            p.spacerGUIPrefab = spacer.AddComponent<SpacerGUI>();
            p.spacerGUIPrefab.text = Make<Text>("Text", spacer.transform);
        });
        Engine.Step();
        return d;
    }

    /// <summary>
    /// Scans the rows in order. Spacers have no ParameterIntGUI and are skipped, and null comes
    /// back when no row has the name.
    /// </summary>
    static ParameterIntGUI Row(PanelDesigner d, string name) {
        foreach (Transform t in d.parametersContainer) {
            var r = t.GetComponent<ParameterIntGUI>();
            if (r != null && r.ParameterName == name) return r;
        }
        return null;
    }

    [Fact]
    public void LevelDesignerAppliesSavesAndResetsTheLevelsValues() {
        var dm = NewDataManager();
        var d = NewDesigner();
        // The 15 children count rows and spacers together.
        Assert.Equal(15, d.parametersContainer.childCount);
        Assert.Equal(20f, Row(d, "maxCoinsPerLevel").Value);
        Assert.Equal(10f, Row(d, "Health for first level").Value);
        // Editing the first-level health row writes the designer file at once.
        Row(d, "Health for first level").OnValueEdited("77");
        Assert.Equal(77, ExportManager.ImportPersistent<DataLevelDesigner>(dm.dataLevelDesignerFilename).firstLevelCumulatedHealth);
        Row(d, "maxCoinsPerLevel").OnValueEdited("35");
        // The maxCoins edit is held back: no current level design data exists until Apply.
        Assert.Null(dm.CurrentLevelDesignData);
        // Apply loads the GamePlay scene and saves the edit as entry 0 of the level design data.
        d.Apply();
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        Assert.Equal(35, ExportManager.ImportPersistent<DataLevelDesigner>(dm.dataLevelDesignerFilename).levelsDesignData[0].maxCoinsPerLevel);

        // A fresh designer reads 35 and 77 back from the saved file.
        d = NewDesigner();
        Assert.Equal(35f, Row(d, "maxCoinsPerLevel").Value);
        Assert.Equal(77f, Row(d, "Health for first level").Value);
        // Reset drops the current design data and empties the saved list.
        d.Reset();
        Assert.Null(dm.CurrentLevelDesignData);
        Assert.Empty(ExportManager.ImportPersistent<DataLevelDesigner>(dm.dataLevelDesignerFilename).levelsDesignData);
    }

    [Fact]
    public void LevelStartEndDeathsAndVisitsReachAnalytics() {
        var dm = NewDataManager();
        Engine.Step();
        dm.DataProgress.coins = 100;
        dm.AddSpecialPower(SpecialPowersType.HuskyFreeze, 2);
        Singleton<AllSceneManager>.Instance.GoToGamePlay();
        // The bones go from 100 to 60 and the rifle ammo from 0 to 5, as the end values below
        // show.
        dm.BuyAmmo(Weapon.Type.HuntingRifle, 40, 5);
        dm.ConsumeSpecialPower(SpecialPowersType.HuskyFreeze);
        var player = Make<CharacterBehavior>("Player");
        GameManager.Instance.Player = player;
        Engine.Step();
        player.Lives = 1;
        // 1000 damage on the last life kills the player and ends the level with a death.
        player.TakeDamage(1000, null);
        var sent = new Dictionary<string, float>();
        // A later event with the same text overwrites an earlier one, so each key holds its last
        // value.
        GameAnalyticsSDK.GameAnalytics.Events.ForEach(e => sent[e.text] = e.value);
        Assert.Equal(1f, sent["Start:GameWorld:Scenes:GamePlay"]);
        Assert.Equal(1f, sent["Start:GameWorld:Level0:Deaths"]);
        Assert.Equal((100f, 60f), (sent["Bones:Level0:Start"], sent["Bones:Level0:End"]));
        Assert.Equal((0f, 5f), (sent["HuntingRifle:Level0:Start"], sent["HuntingRifle:Level0:End"]));
        Assert.Equal((2f, 1f), (sent["HuskyFreeze:Level0:Start"], sent["HuskyFreeze:Level0:End"]));
    }
}
