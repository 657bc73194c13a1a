/*
 * Saves a new player's progress with a changed coin count and music volume, then resets the engine
 * and loads that save into a fresh data manager. The test checks that the changed values survive
 * the round trip and that untouched fields come back with their defaults.
 */
using System.IO;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest {
    [Fact]
    public void NewPlayersProgressIsSavedAndLoadedBack() {
        var dm = NewDataManager();
        Engine.Step();
        dm.DataProgress.coins = 120;
        dm.DataProgress.options.musicVolume = 0.25f;
        dm.ExportProgress();
        Assert.True(File.Exists(Path.Combine(dataDir, dm.dataProgressFilename)));

        // Reset clears the engine state. Pointing the persistent path back at dataDir makes the
        // new manager read the file that was just written.
        Engine.Reset();
        Engine.PersistentDataPath = dataDir;
        var loaded = NewDataManager().DataProgress;
        Assert.Equal(120, loaded.coins);
        Assert.Equal(0.25f, loaded.options.musicVolume);
        // These fields were never set in this test, so their values show the defaults a new player
        // starts with.
        Assert.Equal(new[] { 0 }, loaded.idsLevelsUnlocked);
        Assert.Equal(20, loaded.ammo.Find(a => a.weaponType == Weapon.Type.Shotgun).quantity);
        Assert.Equal("", loaded.launchedFromUrl);
    }
}
