/*
 * Checks the code that talks to a test server: the version check and its update panel, the
 * cross-promotion ad, and the level design upload. Each test sets the server's answers, builds the
 * objects involved and uses RunUntil to wait for a state or log line before asserting.
 * NewPromotion creates the cross-promotion manager and then an ad, while NewAd alone builds only
 * an ad so a repeat request can be checked.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerJobTests : ServerTest {
    [Fact]
    public void NewerServerVersionShowsUpdatePanelWhoseButtonOpensStore() {
        // Version parts are compared as numbers: 1.10.0 must count as newer than 1.9.0, which a
        // plain string comparison would get wrong.
        Engine.Version = "1.9.0";
        server.Version = "1.10.0";
        NewDataManager();
        var panel = Panel<VerifyLastVersionPanel>();
        RunUntil(() => panel.canvas.alpha == 1f);
        panel.CheckForUpdate();
        Assert.Contains("OpenURL: market://details?id=com.example.puppyWithAnAk47", Engine.Logs);
    }

    [Theory]
    [InlineData("1.10.0", "1.9.0", false)]
    [InlineData("1.0.0", "", true)]
    [InlineData("1.0.0", "2.x", true)]
    public void OlderOrInvalidServerVersionShowsNoUpdatePanel(string app, string onServer, bool invalid) {
        Engine.Version = app;
        server.Version = onServer;
        var dm = NewDataManager();
        var panel = Panel<VerifyLastVersionPanel>();
        bool valid = false;
        dm.evtVersionCondeUpdated += () => valid = true;
        RunUntil(() => valid || Engine.Logs.Contains("Bundle Identifier is invalid"));
        Assert.Equal(invalid, !valid);
        Assert.False(dm.NeedsUpdate());
        Assert.Equal(0f, panel.canvas.alpha);
    }

    [Fact]
    public void UnreachableServerLogsTheErrorAndShowsNothing() {
        server.Stop();
        var dm = NewDataManager();
        var panel = Panel<VerifyLastVersionPanel>();
        var ad = NewPromotion();
        // The error log names the server's port. The extra half second makes sure no late result
        // shows the panel or the ad.
        RunUntil(() => Engine.Logs.Exists(l => l.Contains("127.0.0.1:" + server.Port)));
        Engine.RunSeconds(0.5f);
        Assert.False(dm.DataProgress.serverBundleIndetifier.isValid);
        Assert.Equal(0f, panel.canvas.alpha);
        Assert.False(ad.panel.gameObject.activeSelf);
    }

    [Fact]
    public void CrossPromotionAdIsShownOnceAndClickOpensItsLink() {
        var ad = NewPromotion();
        // The ad image arrives 4 pixels wide and the panel opens. A second ad built afterwards
        // loads no texture, so the ad is shown only once.
        RunUntil(() => ad.tex != null);
        Assert.True(ad.panel.gameObject.activeSelf);
        Assert.Equal(4, ad.tex.width);
        ad.Click();
        Assert.Contains("OpenURL: http://games.example/store/other-game", Engine.Logs);
        var again = NewAd();
        Engine.RunSeconds(0.5f);
        Assert.Null(again.tex);
    }

    [Fact]
    public void CrossPromotionAnswerWithOneFieldLoadsNothing() {
        // An answer holding only the link is logged as loaded, but it yields no ad data, no panel
        // and no URL opened on click.
        server.CrossPromotion = "http://games.example/store/other-game";
        var ad = NewPromotion();
        RunUntil(() => Engine.Logs.Contains("Crosspromotion loaded! " + server.CrossPromotion));
        Engine.RunSeconds(0.5f);
        Assert.Null(CrossPromotionManager.Instance.GetAdData);
        Assert.False(ad.panel.gameObject.activeSelf);
        ad.Click();
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("OpenURL"));
    }

    [Fact]
    public void SavingLevelDesignUploadsItToTheServer() {
        var dm = NewDataManager();
        dm.DataLevelDesigner.levelsDesignData.Add(new LevelDesignData { levelId = 2, maxCoinsPerLevel = 40 });
        dm.ExportLevelDesigner();
        // The uploaded body must equal the saved file text exactly and parse back to the same
        // values.
        RunUntil(() => Engine.Logs.Exists(l => l.StartsWith("ok - ")));
        Assert.Equal(File.ReadAllText(Path.Combine(dataDir, dm.dataLevelDesignerFilename)), server.Uploads[0]);
        Assert.Equal(40, JsonUtility.FromJson<DataLevelDesigner>(server.Uploads[0]).levelsDesignData[0].maxCoinsPerLevel);
    }

    static CrossPromotionAd NewPromotion() {
        // The manager is built inactive so that its URL is set before it wakes.
        var m = Make<CrossPromotionManager>(active: false);
        m.crosspromotionUrl = "http://games.example/puppywithanak47/crosspromotion.php";
        m.gameObject.SetActive(true);
        return NewAd();
    }

    static CrossPromotionAd NewAd() {
        // Builds the panel and a 400×400 image under the ad before activating it.
        var ad = Make<CrossPromotionAd>(active: false);
        var panel = new GameObject("AdPanel");
        panel.transform.SetParent(ad.transform);
        ad.panel = panel.transform;
        ad.adImage = Make<Image>("AdImage", ad.panel);
        ad.adImage.rectTransform.sizeDelta = new Vector2(400, 400);
        ad.gameObject.SetActive(true);
        return ad;
    }
}
