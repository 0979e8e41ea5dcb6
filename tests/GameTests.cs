/*
 * Drives the game end to end through GameHost by feeding it text commands such as click, type,
 * wait, drag, join and network off, then asserts on named scene objects, PlayerPrefs coins,
 * PhotonNetwork state and static AppController fields. The constructor launches once per test, and
 * Launch can be called again mid-test against the same folder, which is how the persistence tests
 * check that the name, coins and purchases survive a restart. Place and the extra one-frame waits
 * give physics a step to find contacts and the game a frame to react. Parallel runs are turned off
 * because these tests read static state such as PlayerPrefs, Time.timeScale and PhotonNetwork.
 */
using System;
using System.IO;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh launch of the game in an empty data folder, driven through the example
/// host's commands, then checked on the scene's objects and on PlayerPrefs.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder under the temp
    /// path.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "ball-arena-tests", Guid.NewGuid().ToString("N"));
    readonly GameHost game = new GameHost();

    public GameTests() => Launch();

    public void Dispose()
    {
        // The check matters because Directory.Delete throws if the folder was never created.
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    void Launch()
    {
        game.Launch(dataPath);
        // The seed is set after Launch, so each relaunch restarts the same random sequence, but
        // anything drawn during Launch itself is not seeded here.
        UnityEngine.Random.InitState(7);
    }

    void Run(params string[] lines)
    {
        foreach (var line in lines) game.Run(line);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    static int Coins => PlayerPrefs.GetInt(SaveData.CoinsKey);

    /// <summary>
    /// The countdown test shows the timer panel gone after 3.2 s (2.5 + 0.7), so this returns with
    /// the match already running.
    /// </summary>
    void StartOfflineMatch() => Run("click PlayWithAI", "wait 3.2");

    /// <summary>Places an object and runs one frame, so its contacts are found.</summary>
    void Place(string name, float x, float z)
    {
        Find(name).transform.position = new Vector3(x, 0, z);
        game.Wait(GameHost.FrameTime);
    }

    [Fact]
    public void NameIsAskedOnceThenKept()
    {
        Assert.NotNull(Find("NamePanel"));
        Run("type PlayerNameField Ann Lee", "click NameOK");
        Assert.Null(Find("NamePanel"));
        Assert.Equal("Ann Lee", TextOf("PlayerNameDisplay"));

        // Relaunching in the same data folder must skip the name panel and still show the saved
        // name.
        Launch();
        Assert.Null(Find("NamePanel"));
        Assert.Equal("Ann Lee", TextOf("PlayerNameDisplay"));
    }

    [Fact]
    public void OfflineMatchCountsDownBeforeAnyoneMoves()
    {
        Run("type PlayerNameField Ann", "click NameOK", "click PlayWithAI");
        Assert.Equal("3", TextOf("Timer"));
        // Child 2 of a player holds the name label, as the online test also checks.
        Assert.Equal("Ann", Find("Player").transform.GetChild(2).GetComponent<TextMesh>().text);
        Assert.Equal(4, Find("PlayersParent").transform.childCount);
        Run("wait 2.5");
        Assert.Equal("1", TextOf("Timer"));
        // At 2.5 s the timer reads "1" and both balls are still at their start points, -5 on z and
        // 5 on x.
        Assert.Equal(-5, Find("Player").transform.position.z);
        Assert.Equal(5, Find("AI 1").transform.position.x);

        Run("wait 0.7");
        Assert.Null(Find("TimerPanel"));
        Assert.True(Find("Player").transform.position.z > -5);
        Assert.True(Find("AI 1").transform.position.x < 5);
    }

    [Fact]
    public void HolesOpenAfterCornerDisableTime()
    {
        StartOfflineMatch();
        Assert.Null(Find("FallPoint4"));
        Run("wait 7");
        Assert.Null(Find("HoleFiller4"));
        Assert.Equal("Dead", Find("FallPoint4").tag);
    }

    [Fact]
    public void FallingOffTheFloorLosesAndSavesCoins()
    {
        StartOfflineMatch();
        // At z = 7.6 the player is gone within the same frame, but the lose panel only shows after
        // one more frame.
        Place("Player", 0, 7.6f);
        Assert.Null(Find("Player"));
        game.Wait(GameHost.FrameTime);
        Assert.NotNull(Find("LosePanel"));
        Assert.NotNull(Find("OfflineButtons"));
        Assert.Null(Find("OnlineButtons"));
        Assert.Equal("50", TextOf("LosePanelScore"));
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void KnockingOutTheThreeAIWins()
    {
        StartOfflineMatch();
        Place("AI 1", 8.6f, 0);
        Place("AI 2", 8.6f, 3);
        var left = Find("AI 3").transform.position;
        Run("wait 0.5");
        // The last AI still moving 0.5 s later shows the match goes on after two knockouts.
        Assert.NotEqual(left, Find("AI 3").transform.position);
        Assert.Null(Find("WinPanel"));
        Place("AI 3", 8.6f, -3);
        game.Wait(GameHost.FrameTime);
        Assert.NotNull(Find("WinPanel"));
        // Winning freezes time, with timeScale at 0, and pays the same 50 coins as losing.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(50, Coins);
    }

    [Fact]
    public void KnockOutCountsOnlyForTheAIThatLastHitThePlayerWithinTenSeconds()
    {
        StartOfflineMatch();
        var player = Find("Player").GetComponent<MovementController>();
        // With the player's speed at 0 and every AI disabled, only the placements below move
        // anything.
        player.speed = 0;
        foreach (var ai in UnityEngine.Object.FindObjectsOfType<AIController>()) ai.enabled = false;
        Place("Player", 0, 3);

        // Putting AI 1 0.9 left of the player makes a hit: the player records AI 1, and AI 1
        // bounces toward -x.
        Place("AI 1", -0.9f, 3);
        Assert.Equal(Find("AI 1"), player.hittedObject);
        Assert.True(Find("AI 1").GetComponent<Rigidbody>().velocity.x < 0);
        // AI 3 never touched the player, so its knockout scores nothing.
        Place("AI 3", 8.6f, 0);
        Assert.Equal("0", TextOf("Score"));

        Run("wait 5");
        // The player's x may have shifted after the first hit, so AI 2 is placed relative to it.
        Place("AI 2", player.transform.position.x - 0.9f, 3);
        Run("wait 5.1");
        // By now AI 1's hit is 10.1 s old (5 + 5.1), so its fall scores 0; AI 2's hit is 5.1 s
        // old, so its fall scores 10.
        Place("AI 1", -8.6f, 0);
        Assert.Equal("0", TextOf("Score"));
        Place("AI 2", -8.6f, 3);
        Assert.Equal("10", TextOf("Score"));
    }

    [Fact]
    public void DraggingTurnsTheBallAndTheCameraFollows()
    {
        StartOfflineMatch();
        // A purely horizontal drag should swing the ball's forward toward +x.
        Run("drag 100 0 0.5");
        var player = Find("Player").transform;
        Assert.True(player.forward.x > 0.9f);
        Assert.True(Find("Main Camera").transform.position.x > 0);
        // This is an exact Equals comparison, so the velocity must equal forward times 3 with no
        // rounding.
        Assert.Equal(player.forward * 3, player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void BumperKnocksTheBallAndUnforceZoneStopsTheDrive()
    {
        StartOfflineMatch();
        var movement = Find("Player").GetComponent<MovementController>();
        var body = movement.GetComponent<Rigidbody>();
        // At (-4.9, -2) the drive turns on with an upward speed of 2 (to 3 decimals) and a push
        // toward -x; 0.6 s later both the drive and the vertical speed are gone.
        Place("Player", -4.9f, -2);
        Assert.True(movement.autoRunFlag);
        Assert.Equal(2, body.velocity.y, 3);
        Assert.True(body.velocity.x < 0);
        Run("wait 0.6");
        Assert.False(movement.autoRunFlag);
        Assert.Equal(0, body.velocity.y);

        // Placing at (4, -2) turns the drive on again, and (0, -2) turns it off, as the test name
        // puts it.
        Place("Player", 4, -2);
        Assert.True(movement.autoRunFlag);
        Place("Player", 0, -2);
        Assert.False(movement.autoRunFlag);
    }

    [Fact]
    public void LobbyWithoutNetworkShowsNetworkFailedPanel()
    {
        // With the network off, clicking PlayOnline must stop at the failure panel without
        // connecting.
        Run("network off", "click PlayOnline");
        Assert.NotNull(Find("NetworkFailedPanel"));
        Assert.Null(Find("LoadingPanel"));
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void LonePlayerKeepsWaiting()
    {
        // A lone player stays in the menu after 6 s, and the room stays open at 1/4.
        Run("click PlayOnline", "wait 6");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.EndsWith("PLAYERS JOINED: 1/4", TextOf("TimeText"));
        Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
    }

    [Fact]
    public void CancelLeavesTheLobby()
    {
        Run("click PlayOnline", "click Cancel");
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Null(Find("LoadingPanel"));
    }

    /// <summary>Two players keep the lobby polling; the room starts once the fourth joins.</summary>
    void StartOnlineMatch()
    {
        // Two players after 4 s keep the menu polling at 2/4; two more joins and 0.2 s load
        // GamePlay.
        Run("type PlayerNameField Ann", "click NameOK", "click PlayOnline", "join Bo", "wait 4");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.EndsWith("2/4", TextOf("TimeText"));
        Run("join Cy", "join Di", "wait 0.2");
    }

    [Fact]
    public void FullRoomLoadsGamePlayOnline()
    {
        StartOnlineMatch();
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.True(AppController.isGameOnline);
    }

    [Fact]
    public void OnlinePlayerIsSpawnedAndLeavesWhenItFalls()
    {
        StartOnlineMatch();
        var id = PhotonNetwork.LocalPlayer.UserId;
        // Online, the local ball is named by its Photon UserId rather than "Player".
        var player = Find(id);
        Assert.Equal(new Vector3(0, 0, -5), player.transform.position);
        Assert.Equal("Ann", player.transform.GetChild(2).GetComponent<TextMesh>().text);
        Assert.Equal(player.transform, CameraFollow.target);
        // With no purchase, child 4 is the default Avatar0.
        Assert.Equal("Avatar0(Clone)", player.transform.GetChild(4).name);

        Run("wait 3.2");
        // After the 3.2 s countdown, x = 8.6 is the same fall point used for the AI knockouts.
        Place(id, 8.6f, 0);
        game.Wait(GameHost.FrameTime);
        Assert.NotNull(Find("LosePanel"));
        Assert.NotNull(Find("OnlineButtons"));
        Assert.False(PhotonNetwork.IsConnected);
        // Passing the GameObject here uses its bool conversion, which reports a destroyed object
        // as false, as in Unity.
        Assert.False(player);
    }

    void OpenShopWithCoins(int coins)
    {
        // Coins are written before the relaunch so the new launch starts with them.
        PlayerPrefs.SetInt(SaveData.CoinsKey, coins);
        Launch();
        Run("click Shop");
    }

    [Fact]
    public void ShopBuysWithEnoughCoinsAndRefusesWithTooFew()
    {
        OpenShopWithCoins(120);
        Assert.Equal("120", TextOf("Coins"));
        // 120 - 50 leaves 70, which the label, the owned text and the saved last-used avatar must
        // all reflect.
        Run("click NextAvatar", "click BuyAvatar1");
        Assert.Equal(70, Coins);
        Assert.Equal("70", TextOf("Coins"));
        Assert.Equal("Used", TextOf("BuyAvatar1Text"));
        Assert.Equal(1, AppController.avatarId);
        Assert.Equal(1, PrefsManager.GetLastUsedPlayer());

        // With 70 coins, avatar 2 is refused: coins stay 70 and its status stays 0.
        Run("click NextAvatar", "click BuyAvatar2");
        Assert.NotNull(Find("NotEnoughCoinPanel"));
        Assert.Equal(70, Coins);
        Assert.Equal(0, PrefsManager.GetItemStatus("Avatar", 2));
    }

    [Fact]
    public void OwnedBallIsEquippedFreeAndLeavesTheAvatar()
    {
        OpenShopWithCoins(100);
        Run("click NextAvatar", "click BuyAvatar1", "click BallTab", "click NextBall", "click BuyBall1");
        Assert.Equal(1, AppController.ballId);
        // 100 coins cover avatar 1 and ball 1 exactly, and equipping the owned ball 0 costs
        // nothing, so coins stay 0 and avatar 1 stays equipped.
        Run("click PrevBall", "click BuyBall0");
        Assert.Equal(0, Coins);
        Assert.Equal(0, AppController.ballId);
        Assert.Equal(0, PrefsManager.GetLastUsedBallTexture());
        Assert.Equal(1, AppController.avatarId);
        Assert.Equal(1, PrefsManager.GetLastUsedPlayer());
    }

    [Fact]
    public void ShopShowsOnePageAndPagingWraps()
    {
        Run("click Shop");
        Assert.NotNull(Find("AvatarPage0"));
        Assert.Null(Find("AvatarPage1"));
        // Paging back from page 0 wraps to page 2, and forward from 2 wraps back to 0; only one
        // page shows at a time.
        Run("click PrevAvatar");
        Assert.NotNull(Find("AvatarPage2"));
        Assert.Null(Find("AvatarPage0"));
        Run("click NextAvatar");
        Assert.NotNull(Find("AvatarPage0"));
        Run("click BallTab");
        Assert.Null(Find("AvatarPanel"));
        Assert.NotNull(Find("BallPage0"));
        Assert.Null(Find("BallPage2"));
        Run("click Back");
        Assert.Null(Find("ShopPanel"));
    }

    [Fact]
    public void BoughtEquipmentIsSpawnedInTheNextMatch()
    {
        OpenShopWithCoins(150);
        // PrevBall from page 0 wraps to ball 2; after the restart, child 4 holds the avatar and
        // child 5 the ball.
        Run("click NextAvatar", "click BuyAvatar1", "click BallTab", "click PrevBall", "click BuyBall2");
        Launch();
        Run("click PlayWithAI");
        var player = Find("Player").transform;
        Assert.Equal("Avatar1(Clone)", player.GetChild(4).name);
        Assert.Equal("Ball2(Clone)", player.GetChild(5).name);
    }

    [Fact]
    public void CoinsComeBackAfterARestart()
    {
        StartOfflineMatch();
        Place("Player", 0, 7.6f);
        // The 50 coins from the fall must survive the restart without any test write to
        // PlayerPrefs.
        Launch();
        Run("click Shop");
        Assert.Equal("50", TextOf("Coins"));
    }
}
