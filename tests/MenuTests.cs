/*
 * Builds small Unity scenes from bare GameObjects and components, drives them through public calls
 * and StandIn frames, holds and releases, and checks what they show. Set and Get reach fields by
 * name through reflection, so the tests can wire components without prefabs. The case tests share
 * UseCaseData, which loads two TSV tables and generates them before ShopManager exists, and
 * NewCaseWindow, which builds a hidden window. Whether a case is waiting is held in
 * CaseManager.isAvailableCase, which outlives any one window. The leaderboard tests share
 * NewLeaderboard, which builds nine rows, the tabs and the four state panels, then steps one frame
 * before returning.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules of the menu's own pieces: multi-touch buttons, lock buttons, the case window and the leaderboard panel.
public class MenuTests : GameTest
{
    /// <summary>
    /// Unity's built-in UI layer has index 5; the camera and both buttons are put on it.
    /// </summary>
    const int UILayer = 5;

    /// <summary>
    /// Looks up an instance field, public or private, on the target's runtime type. Private fields
    /// declared on a base class are not found this way, and an unknown name leaves GetField null,
    /// so the call throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Uses the same lookup as Set, so the same names and limits apply when reading.
    /// </summary>
    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// With worldPositionStays false the child keeps a local identity transform under the parent.
    /// </summary>
    static TextMesh Text(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g.AddComponent<TextMesh>();
    }

    /// <summary>
    /// The collider gives a touch something to hit. Calling with x of 3 and -3 keeps the two
    /// buttons apart, so each finger lands on only one.
    /// </summary>
    static GameBoolButton TouchButton(string name, float x)
    {
        GameObject g = new GameObject(name);
        g.layer = UILayer;
        g.transform.position = new Vector3(x, 0f, 0f);
        g.AddComponent<BoxCollider>();
        return g.AddComponent<GameBoolButton>();
    }

    [Fact]
    public void EachFingerHoldsTheMultitouchableItLandedOn()
    {
        // The camera sits at z -10, and Unity cameras face +z, so buttons at z 0 lie in front of
        // it.
        GameObject ui = new GameObject("UICamera");
        ui.layer = UILayer;
        ui.transform.position = new Vector3(0f, 0f, -10f);
        ui.AddComponent<Camera>();
        ui.AddComponent<MultiTouchManager>();
        GameBoolButton throttle = TouchButton("Throttle", 3f);
        GameBoolButton brake = TouchButton("Brake", -3f);

        // A frame is stepped between the two holds, so both touches are down together before
        // either is checked.
        StandIn.Hold("Throttle");
        StandIn.Step();
        StandIn.Hold("Brake");
        StandIn.Step();
        Assert.True(throttle.isPressed);
        Assert.True(brake.isPressed);

        // Lifting one finger must release only the button it landed on; the brake stays pressed.
        StandIn.Release("Throttle");
        StandIn.Step();
        Assert.False(throttle.isPressed);
        Assert.True(brake.isPressed);

        StandIn.Release("Brake");
        StandIn.Step();
        Assert.False(brake.isPressed);
        // The manager's stored corners must come out ordered, with the right-bottom corner to the
        // right of the left-top one.
        Assert.True(MultiTouchManager.instance.rightBottom.x > MultiTouchManager.instance.leftTop.x);
    }

    [Fact]
    public void LockButtonShowsItsPriceOnlyWhileLocked()
    {
        SceneButton button = new GameObject("Desert").AddComponent<SceneButton>();
        button.priceText = Text("price", button.transform);
        button.price = 2500;

        // Locked, the price label is active and shows the price as plain digits: 2500 gives
        // "2500".
        button.SetAvailable(false);
        Assert.False(button.available);
        Assert.True(button.priceText.gameObject.activeSelf);
        Assert.Equal("2500", button.priceText.text);

        button.SetAvailable(true);
        Assert.True(button.available);
        Assert.False(button.priceText.gameObject.activeSelf);
    }

    /// <summary>
    /// Case 0 lists prize groups 1, 2 and 3. Group 1 is 500 soft. Group 2 holds 5 hard and a
    /// 50-hard row with drop chance 0. Group 3 has no rows at all.
    /// </summary>
    void UseCaseData()
    {
        UseResources(
            ("lootbox_system.tsv", "cases\nkeys\nID\tprize_id\tprize_id_bonus\tbox_hard_cost\tbox_type\tfree_timer\tbox_iap_cost\n0\t1;2;3\t0\t20\t0\t60\t0\n"),
            ("prize_lootbox_system.tsv", "case prizes\nkeys\nID\tdrop_chance\tprize_grap_id\ttype_id\ttype_amount\n" +
                "1\t1\t1\t1\t500\n" +     // group 1: 500 soft, always
                "2\t1\t2\t2\t5\n" +       // group 2: 5 hard ...
                "3\t0\t2\t2\t50\n"));     // ... never 50 hard (no chance)
        InGameTSVManager tsv = new GameObject("TSV").AddComponent<InGameTSVManager>();
        tsv.GeneratePrizeLootboxSystemDataData(string.Empty);
        tsv.GenerateLootboxSystemDataData(string.Empty);
        // The shop is created fresh here, so both wallets start at 0, as the case test asserts
        // before claiming.
        new GameObject("Shop").AddComponent<ShopManager>();
    }

    /// <summary>
    /// Three prize labels for a case that pays two prizes, so the third label must end up hidden.
    /// The window starts inactive, so showing it has to activate it.
    /// </summary>
    static CaseWindows NewCaseWindow()
    {
        CaseWindows window = new GameObject("CaseWindows").AddComponent<CaseWindows>();
        window.normalCase = new GameObject("normal");
        window.premiumCase = new GameObject("premium");
        window.prizeAmounts = new[] { Text("prize0", window.transform), Text("prize1", window.transform), Text("prize2", window.transform) };
        window.gameObject.SetActive(false);
        return window;
    }

    [Fact]
    public void CaseGivesOnePrizePerGroupOnlyWhenClaimed()
    {
        UseCaseData();
        CaseWindows window = NewCaseWindow();

        // Opening case 0 only displays the prizes; no money is credited until Claim.
        window.TryShowCaseWindows(0);
        Assert.True(window.isShown);
        Assert.True(window.gameObject.activeSelf);
        Assert.True(window.normalCase.activeSelf);
        Assert.False(window.premiumCase.activeSelf);
        Assert.Equal("500", window.prizeAmounts[0].text);
        Assert.Equal("5", window.prizeAmounts[1].text);
        Assert.False(window.prizeAmounts[2].gameObject.activeSelf);
        Assert.Equal(0m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));

        // Claim credits one prize per group, 500 soft and 5 hard, and hides the window. The
        // zero-chance 50-hard row is never drawn.
        window.Claim();
        Assert.False(window.isShown);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(500m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));
        Assert.Equal(5m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));

        // A second Claim on the closed window must not pay again: soft stays 500.
        window.Claim();
        Assert.Equal(500m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));
    }

    [Fact]
    public void UnclaimedCaseOpensAgainAtTheNextMenuStart()
    {
        UseCaseData();
        CaseWindows window = NewCaseWindow();
        // With no case pending, calling without an argument shows nothing.
        window.TryShowCaseWindows();
        Assert.False(window.isShown);

        window.TryShowCaseWindows(0);
        Object.DestroyImmediate(window.gameObject);     // the menu is left before claiming

        // The waiting flag is static, so a new window finds the unclaimed case and shows it with
        // no argument. Claim then clears the flag.
        CaseWindows next = NewCaseWindow();
        Assert.True(CaseManager.isAvailableCase);
        next.TryShowCaseWindows();
        Assert.True(next.isShown);
        next.Claim();
        Assert.False(CaseManager.isAvailableCase);
        Assert.Equal(500m, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));
    }

    LeaderboardUI NewLeaderboard()
    {
        // Set before GPSManager is added, so its start already sees the login flag.
        PlayerPrefs.SetInt("gpsLogin", 1);      // no sign-in attempt at start
        new GameObject("GPS").AddComponent<GPSManager>();
        new GameObject("Avatars").AddComponent<AvatarsCache>();
        Tabs tabs = new GameObject("Tabs").AddComponent<Tabs>();
        Set(tabs, "_TabTexts", new[] { Text("tab0", tabs.transform), Text("tab1", tabs.transform), Text("tab2", tabs.transform) });
        Set(tabs, "_Selector", new GameObject("selector"));

        GameObject boardObject = new GameObject("Leaderboard");
        // Each row's children are created before FieldUI is added, so they already exist when that
        // component's Awake runs. Their names match the fields the test later reads through Get.
        for (int i = 0; i < 9; i++)
        {
            GameObject row = new GameObject("row" + i);
            row.transform.SetParent(boardObject.transform, false);
            row.AddComponent<BoxCollider>();
            foreach (string part in new[] { "avatar_img", "leader_img" })
            {
                GameObject g = new GameObject(part);
                g.transform.SetParent(row.transform, false);
                g.AddComponent<SpriteRenderer>();
            }
            Text("name_txt", row.transform);
            Text("position_txt", row.transform);
            new GameObject("selection").transform.SetParent(row.transform, false);
            FieldUI field = row.AddComponent<FieldUI>();
            // Five empty sprite slots, all null.
            Set(field, "_PositionSprites", new Sprite[5]);
        }
        // The board is added after its nine rows exist. Its four panels are then assigned to
        // fields named the same as the objects.
        LeaderboardUI board = boardObject.AddComponent<LeaderboardUI>();
        Set(board, "_Tabs", tabs);
        foreach (string part in new[] { "_Container", "_Loader", "_Timeout", "_Reconnect" })
        {
            GameObject g = new GameObject(part);
            g.transform.SetParent(boardObject.transform, false);
            Set(board, part, g);
        }
        StandIn.Step();
        return board;
    }

    [Fact]
    public void LeaderboardRowsAreFilledFromTheSavedWeek()
    {
        // Entries are separated by "_" and hold id;name;position;score. "local;Player;1;900"
        // becomes row 0 "PLAYER - 900" and is selected. "id2;Bob;2;500" becomes row 1 "BOB - 500"
        // with position 2.
        PlayerPrefs.SetString("lastWeek1", "local;Player;1;900_id2;Bob;2;500_");
        LeaderboardUI board = NewLeaderboard();
        Texture2D bobAvatar = new Texture2D(4, 4);
        // The texture's name matches Bob's id, so row 1 gets an avatar sprite. The local player
        // has no cached avatar, so its image stays disabled.
        bobAvatar.name = "id2";
        AvatarsCache.Instance.AddAvatar(bobAvatar);

        GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Multiplayer);
        StandIn.Run(0.2f);

        Assert.Equal("PLAYER - 900", Get<TextMesh>(board.Field(0), "name_txt").text);
        Assert.True(Get<GameObject>(board.Field(0), "selection").activeSelf);
        Assert.False(Get<SpriteRenderer>(board.Field(0), "avatar_img").enabled);
        Assert.Equal("BOB - 500", Get<TextMesh>(board.Field(1), "name_txt").text);
        Assert.Equal("2", Get<TextMesh>(board.Field(1), "position_txt").text);
        Assert.False(Get<GameObject>(board.Field(1), "selection").activeSelf);
        Assert.True(Get<SpriteRenderer>(board.Field(1), "avatar_img").enabled);
        Assert.NotNull(Get<SpriteRenderer>(board.Field(1), "avatar_img").sprite);
        // Row 8 has no entry, so its position shows "-".
        Assert.Equal("-", Get<TextMesh>(board.Field(8), "position_txt").text);
        Assert.True(Get<GameObject>(board, "_Container").activeSelf);
        Assert.False(Get<GameObject>(board, "_Loader").activeSelf);
    }

    // A swipe pages from this week's multiplayer board to the time board and back (mend: the next index never reached the time
    // board, and both swipes reopened the multiplayer board).
    [Fact]
    public void LeaderboardSwipesPageBetweenTheBoards()
    {
        LeaderboardUI board = NewLeaderboard();
        // Reports 2 to the multiplayer board and 50 to the time board, so the first row tells
        // which board is showing.
        Social.localUser.Authenticate((bool success) => { });
        Social.ReportScore(2, "YOUR_LEADERBOARD_ID_MULTIPLAYER", null);
        Social.ReportScore(50, "YOUR_LEADERBOARD_ID_TIME", null);

        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Multiplayer);
        StandIn.Run(0.2f);
        Assert.Equal("PLAYER - 2", Get<TextMesh>(board.Field(0), "name_txt").text);
        GPSManager.instance.NextLeaderboard();
        StandIn.Run(0.2f);
        Assert.Equal("PLAYER - 50", Get<TextMesh>(board.Field(0), "name_txt").text);
        GPSManager.instance.PreviousLeaderboard();
        StandIn.Run(0.2f);
        Assert.Equal("PLAYER - 2", Get<TextMesh>(board.Field(0), "name_txt").text);
    }

    [Fact]
    public void LeaderboardShowsOneStateAtATimeAndSlidesAway()
    {
        LeaderboardUI board = NewLeaderboard();
        Vector3 shown = board.transform.localPosition;

        // Each Show call leaves only its own panel active and switches off the one shown before.
        board.ShowContainer(false);
        Assert.True(Get<GameObject>(board, "_Loader").activeSelf);
        Assert.False(Get<GameObject>(board, "_Container").activeSelf);
        board.ShowTimeout();
        Assert.True(Get<GameObject>(board, "_Timeout").activeSelf);
        Assert.False(Get<GameObject>(board, "_Loader").activeSelf);
        board.ShowReconnect();
        Assert.True(Get<GameObject>(board, "_Reconnect").activeSelf);
        Assert.False(Get<GameObject>(board, "_Timeout").activeSelf);

        // SlideOut with 0 moves the board at once. SlideIn with 1 is given 1.2 s of frames so that
        // it ends exactly at the start position.
        board.SlideOut(0f);
        Assert.NotEqual(shown, board.transform.localPosition);
        board.SlideIn(1f);
        StandIn.Run(1.2f);
        Assert.Equal(shown, board.transform.localPosition);
    }
}
