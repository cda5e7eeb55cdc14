/*
 * Most tests pass JSON settings and ad config through UseResources, call AdManager.Instance.Init,
 * and advance with StandIn.Run or StandIn.Step before asserting, since the results they check only
 * show after those steps. StandInPlatform.Reachable switches the connection off or on for the code
 * under test. Handlers added to static events, and hosts mapped to local folders, are removed in
 * finally blocks so they cannot reach later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MIVEFEN.Ads.Internal;
using UnityEngine;
using Xunit;

// Rules of the ads library and the connection check that the ad jobs rest on.
public class AdsTests : GameTest
{
    // One country group for every country: interstitials on the given trigger once 2 games (then 3) were played since the last one.
    static string Config(string showTrigger)
    {
        // The trigger text is pasted into showTriggers unescaped, so it must not contain a double
        // quote. With entryEnabled false and requiredCounters empty, counter_gameplay is the only
        // gate on the interstitial.
        return "{\"mediationSwitch\":\"admob\",\"snrTimeout\":3,\"customPrefsTimeout\":3,\"countryGroups\":[{\"countries\":[\"all\"],"
            + "\"subconfigs\":[],\"defaultConfig\":{\"entryEnabled\":false,\"showTriggers\":[\"" + showTrigger + "\"],\"requiredCounters\":[],"
            + "\"counters\":[{\"name\":\"counter_gameplay\",\"enabled\":true,\"sessionOnly\":false,\"triggers\":[\"counter_gameplay\"],"
            + "\"resetOnShow\":true,\"comparison\":\">=\",\"counter\":3,\"firstCounter\":2}]}}]}";
    }

    const string Settings = "{\"appId\":\"app\",\"entryInterstitialAdUnitId\":\"entry\",\"ingameInterstitialAdUnitId\":\"ingame\","
        + "\"rewardedVideoAdUnitId\":\"video\",\"phoneBannerAdUnitId\":\"banner\",\"tabletBannerAdUnitId\":\"banner\",\"shouldWaitForAd\":true}";

    /// <summary>
    /// The resources are registered before Init so that Init reads these settings and this config;
    /// the test asserts only after StandIn.Run(0.5f).
    /// </summary>
    void StartAds()
    {
        UseResources(("ADSSettings.json", Settings), ("AdConfig.json", Config("trigger_interstitial")));
        AdManager.Instance.Init();
        StandIn.Run(0.5f);
    }

    [Fact]
    public void InterstitialShowsOnItsTriggerOnlyOnceTheGameplayCounterIsReached()
    {
        StartAds();
        AdManager ads = AdManager.Instance;

        // firstCounter is 2 with the >= comparison: one increment gives 1 and fails, and the
        // second gives 2 and passes.
        ads.IncrementCountersForTrigger("counter_gameplay");
        Assert.False(ads.CanShowInGameInterstitial("trigger_interstitial"));

        ads.IncrementCountersForTrigger("counter_gameplay");
        Assert.True(ads.CanShowInGameInterstitial("trigger_interstitial"));
        // The counter is met, but trigger_other is not in showTriggers, so it is still refused.
        Assert.False(ads.CanShowInGameInterstitial("trigger_other"));

        AdCounterStatus saved = AdCounterStatus.FromJson(PlayerPrefs.GetString("AdM_Counters"));
        // The count is still 2 after both CanShow calls, so asking does not reset the counter;
        // resetOnShow is left to an actual show.
        Assert.Equal(2, saved.GetCounterValue("counter_gameplay"));
    }

    [Fact]
    public void CountersKeepTheirValueAcrossSessionsButSessionOnesStartAgain()
    {
        AdCounterStatus status = new AdCounterStatus();
        status.EnsureCounterCreated("games", false);
        status.EnsureCounterCreated("videos", true);
        status.IncrementCounter("games", 3);
        status.IncrementCounter("videos", 2);
        // The counter "missing" was never created, so this increment creates nothing, as the
        // CounterExists check confirms.
        status.IncrementCounter("missing", 1);
        // games is floored at 0 rather than going to -2. The final 4 checked below proves it: 3 -
        // 5 gives 0, then 0 + 4 gives 4. Without the floor, -2 + 4 would give 2.
        status.DecrementCounter("games", 5);
        status.IncrementCounter("games", 4);

        AdCounterStatus next = AdCounterStatus.FromJson(status.ToJson());
        // This acts as a new session: the round trip through JSON keeps each counter's session
        // flag, so only videos, created as a session counter, goes back to 0.
        next.ResetAllSessionCounters();
        Assert.Equal(4, next.GetCounterValue("games"));
        Assert.Equal(0, next.GetCounterValue("videos"));
        Assert.False(next.CounterExists("missing"));
        // games already exists as a non-session counter, so asking for it as a session counter
        // fails. An unknown name such as "other" can still be created.
        Assert.False(next.CounterExistsOrCanBeCreated("games", true));
        Assert.True(next.CounterExistsOrCanBeCreated("other", true));

        next.ResetCounter("games");
        Assert.Equal(0, next.GetCounterValue("games"));
        // An empty string gives null, not an empty status, so callers must check for null.
        Assert.Null(AdCounterStatus.FromJson(""));
    }

    [Fact]
    public void RewardedVideoRewardReachesTheGameOnceThroughTheAdsListener()
    {
        StartAds();
        int rewards = 0;
        Action onReward = () => rewards++;
        // The event is static, so the handler is removed in finally; otherwise rewards from later
        // tests would count here.
        PlayerLevelManager.onRewardedVideoSuccess += onReward;
        try
        {
            Assert.True(AdManager.Instance.IsRewardedVideoCached());
            PlayerLevelManager levels = new GameObject("PlayerLevelManager").AddComponent<PlayerLevelManager>();

            levels.WatchVideo();
            // The reward is counted only after StandIn.Run. Exactly 1 means the single WatchVideo
            // call reached the game once, not twice.
            StandIn.Run(1f);

            Assert.Equal(1, rewards);
        }
        finally
        {
            PlayerLevelManager.onRewardedVideoSuccess -= onReward;
        }
    }

    [Fact]
    public void NoRewardedVideoIsOfferedOrShownWhileOffline()
    {
        StartAds();
        // The connection is cut after Init, yet the cached check now fails, so it depends on the
        // connection at the moment it is asked and not only on a loaded video.
        StandInPlatform.Reachable = false;

        Assert.False(AdManager.Instance.IsRewardedVideoCached());
        Assert.False(AdManager.Instance.TryShowRewardedVideo());
    }

    [Fact]
    public void AdConfigUsesTheDownloadedConfigWhenHadElseTheShippedOne()
    {
        string server = Path.Combine(dataFolder, "server");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "ads.json"), Config("trigger_downloaded"));
        // Requests to ads.example are served from the server folder, so the download returns the
        // config with trigger_downloaded.
        StandInPlatform.MapHost("ads.example", server);
        UseResources(("AdConfig.json", Config("trigger_shipped")),
            ("ADSSettings.json", "{\"adConfigUrl\":\"https://ads.example/ads.json\",\"adConfigTimeout\":5}"));
        try
        {
            AdConfigDownloader first = AdConfigDownloader.Create(null);
            first.Init();
            Assert.False(first.IsFinished);
            // Right after Init, before any download completes, currentConfig is the shipped one.
            Assert.Equal("trigger_shipped", first.currentConfig.countryGroups[0].defaultConfig.showTriggers[0]);
            StandIn.Run(0.2f);
            Assert.True(first.IsFinished);
            Assert.Equal("trigger_downloaded", first.currentConfig.countryGroups[0].defaultConfig.showTriggers[0]);

            StandInPlatform.Reachable = false;
            AdConfigDownloader second = AdConfigDownloader.Create(null);
            second.Init();
            // Offline, a new downloader finishes during Init and still reports the downloaded
            // config rather than the shipped one, so the earlier download outlives the first
            // downloader.
            Assert.True(second.IsFinished);
            Assert.Equal("trigger_downloaded", second.currentConfig.countryGroups[0].defaultConfig.showTriggers[0]);
        }
        finally
        {
            StandInPlatform.UnmapHost("ads.example");
        }
    }

    [Fact]
    public void ConnectivityRaisesTheNewStateOnlyWhenItChanges()
    {
        List<bool> states = new List<bool>();
        Action<bool> record = states.Add;
        Connectivity.networkStateChange += record;
        try
        {
            // This step runs while the connection is up, and no event is expected for that
            // starting state.
            StandIn.Step();
            StandInPlatform.Reachable = false;
            StandIn.Step();
            StandIn.Step();
            Assert.False(Connectivity.IsInternetConnected());
            StandInPlatform.Reachable = true;
            StandIn.Step();

            // Trace: the first step raises nothing, the two offline steps raise a single false,
            // and coming back online raises true, giving [false, true].
            Assert.Equal(new[] { false, true }, states);
        }
        finally
        {
            Connectivity.networkStateChange -= record;
        }
    }
}
