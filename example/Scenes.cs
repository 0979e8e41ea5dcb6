using System;
using System.Collections.Generic;
using System.Linq;
using KnockBallMayhem;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The prefabs and the two scenes, built in code as the Unity editor would have saved them: only what
/// the scripts look up, inspector fields filled as a designer would, blank art and sound.
/// </summary>
public static class Scenes
{
    static GameObject playerPrefab, deadParticals;
    static List<GameObject> avatars, balls;

    /// <summary>Builds the prefabs, then registers the scene builders; call before any scene loads.</summary>
    public static void Register()
    {
        playerPrefab = Make("Player", tag: "PlayerController");
        var body = playerPrefab.AddComponent<Rigidbody>();
        playerPrefab.AddComponent<BoxCollider>().isTrigger = true;
        playerPrefab.AddComponent<SphereCollider>();
        var movement = playerPrefab.AddComponent<MovementController>();
        movement.enabled = false;
        movement.rb = body;
        movement.speed = 3;
        movement.RotationSpeed = 10;
        playerPrefab.AddComponent<PhotonView>();
        playerPrefab.AddComponent<PlayerSpwanner>();
        Make("Shadow", playerPrefab);
        Make("HitEffect", playerPrefab).AddComponent<ParticleSystem>();
        Make("Name", playerPrefab).AddComponent<TextMesh>();
        Make("Canvas", playerPrefab).AddComponent<Canvas>();
        avatars = Enumerable.Range(0, 3).Select(i => Make("Avatar" + i, tag: "Player")).ToList();
        balls = Enumerable.Range(0, 3).Select(i => Make("Ball" + i)).ToList();
        balls.ForEach(ball => ball.AddComponent<BallRotater>().RotateSpeed = 5);
        avatars.Concat(balls).ToList().ForEach(part => part.AddComponent<PhotonView>());
        deadParticals = Make("DeadParticals");
        deadParticals.AddComponent<ParticleSystem>();
        deadParticals.AddComponent<ParticalDestory>();

        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("GamePlay", GamePlay);
    }

    static void MainMenu()
    {
        Common();
        var menu = Make("Menu");
        var mode = menu.AddComponent<ModeManager>();
        menu.AddComponent<PhotonView>();
        var shop = menu.AddComponent<purcahseController>();
        mode.numberOfPlayers = 4;
        mode.PlayerNameDisplay = Label("PlayerNameDisplay", null);
        mode.namePanel = Make("NamePanel", active: false);
        mode.PlayerNameField = Make("PlayerNameField", mode.namePanel).AddComponent<InputField>();
        Button("NameOK", mode.namePanel, () => { mode.SetUserName(); mode.namePanel.SetActive(false); });
        Button("PlayWithAI", null, mode.PlayWithAI);
        mode.BtnConnectMaster = Button("PlayOnline", null, mode.OnClickConnectToMaster);
        mode.BtnConnectRoom = Button("JoinRoom", null, mode.OnClickConnectToRoom);
        mode.ShowLoading = Make("LoadingPanel", active: false);
        mode._TimeText = Label("TimeText", mode.ShowLoading);
        Button("Cancel", mode.ShowLoading, mode.OnClickCancel);
        mode.NetworkFailedPanel = Make("NetworkFailedPanel", active: false);

        var shopPanel = Make("ShopPanel", active: false);
        Button("Shop", null, () => shopPanel.SetActive(true));
        shop.ScoreText = Label("Coins", shopPanel);
        Button("AvatarTab", shopPanel, shop.openPlayerShop);
        Button("BallTab", shopPanel, shop.openBallShop);
        Button("Back", shopPanel, shop.BackToMainMenu);
        shop.NotEnoughCoinPanel = Make("NotEnoughCoinPanel", shopPanel, false);
        shop.PlayerStore = Store("Avatar", shopPanel, shop, shop.nextPlayerBtn, shop.prePlayerBtn);
        shop.BallStore = Store("Ball", shopPanel, shop, shop.nextBallBtn, shop.preBallBtn);
    }

    /// <summary>A tab panel with its paging buttons and a store of three pages, priced 0, 50 and 100.</summary>
    static GameObject Store(string type, GameObject shopPanel, purcahseController shop, UnityAction next, UnityAction previous)
    {
        var tab = Make(type + "Panel", shopPanel);
        Button("Next" + type, tab, next);
        Button("Prev" + type, tab, previous);
        var store = Make(type + "Store", tab);
        for (int i = 0; i < 3; i++)
        {
            var page = Make(type + "Page" + i, store);
            var info = page.AddComponent<itemInfo>();
            info.id = i;
            info.itemPrice = 50 * i;
            info.type = type;
            Make("Preview", page);
            Label("Buy" + type + i + "Text", Button("Buy" + type + i, page, shop.PurcahseItem).gameObject);
        }
        return store;
    }

    static void GamePlay()
    {
        Common();
        var app = Make("AppController").AddComponent<AppController>();
        app.scoreOnPlayerKnock = 10;
        app.scoreOnGameWin = 50;
        app.cornerDisableTime = 10;
        app.centerDisableTime = 10;
        app.DeadParticals = deadParticals.GetComponent<ParticleSystem>();
        app.playerParent = Make("PlayersParent");
        Make("TouchController").AddComponent<TouchController>();
        Make("Main Camera").AddComponent<CameraFollow>().offset = new Vector3(0, 8, -6);

        // A 16 x 16 floor at the origin, Dead walls round its edge, holes at the corners and centre.
        Make("Floor");
        Zone("Dead", "DeadNorth", new Vector3(0, 0, 9), new Vector3(20, 20, 2));
        Zone("Dead", "DeadSouth", new Vector3(0, 0, -9), new Vector3(20, 20, 2));
        Zone("Dead", "DeadEast", new Vector3(9, 0, 0), new Vector3(2, 20, 20));
        Zone("Dead", "DeadWest", new Vector3(-9, 0, 0), new Vector3(2, 20, 20));
        var holes = new[] { new Vector3(-6, 0, -6), new Vector3(6, 0, -6), new Vector3(-6, 0, 6), new Vector3(6, 0, 6), Vector3.zero };
        app.HoleFiller = holes.Select((p, i) => Make("HoleFiller" + i, position: p)).ToList();
        app.FallPoints = holes.Select((p, i) => Zone("Dead", "FallPoint" + i, p, new Vector3(2, 20, 2), false)).ToList();
        Zone("BouncedObj", "Bumper", new Vector3(-4, 0, -2), new Vector3(1, 2, 1)).AddComponent<HitBounce>().bounceForce = 100;
        Zone("Unforce", "Unforce", new Vector3(4, 0, -2), new Vector3(2, 20, 2)).GetComponent<BoxCollider>().isTrigger = true;

        app.timerPanel = Make("TimerPanel");
        app.timer = Label("Timer", app.timerPanel);
        app.ScoreLabelGameplay = Label("Score", null);
        app.winPanel = Popup("WinPanel", out app.ScoreLabelWin);
        app.GameLoosePanel = Popup("LosePanel", out app.ScoreLabelLosse);

        // Four slots facing the centre; slot 0 is the local player's offline.
        var slots = new[] { new Vector3(0, 0, -5), new Vector3(5, 0, 0), new Vector3(0, 0, 5), new Vector3(-5, 0, 0) };
        var offline = Make("OfflineGameManager", active: false).AddComponent<OfflineGameManager>();
        offline.playerPositions = slots.ToList();
        offline.playerRotation = slots.Select(p => Quaternion.LookRotation(-p)).ToList();
        offline.AvatarList = avatars;
        offline.BallList = balls;
        offline.PlayersParent = app.playerParent;
        offline.PlayerPrefab = playerPrefab;
        offline.appController = app;
        offline.nameList = new List<string> { "Rex", "Ivy", "Bolt", "Nova" };
        var online = Make("OnlineGameManager", active: false).AddComponent<OnlineGameManager>();
        online.playerParent = app.playerParent;
        online.playerPositions = offline.playerPositions;
        online.playerRotation = offline.playerRotation;
        online.PlayerPrefab = playerPrefab.GetComponent<PlayerSpwanner>();
        online.AvatarList = avatars;
        online.BallList = balls;
        app.OfflineGameManager = offline.gameObject;
        app.OnlineGameManager = online.gameObject;
    }

    /// <summary>What both scenes hold: the event system and the sound player with blank clips.</summary>
    static void Common()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var sfx = Make("SFX").AddComponent<GDK_SFXController>();
        sfx.musicSource = sfx.gameObject.AddComponent<AudioSource>();
        sfx.sfxSource = sfx.gameObject.AddComponent<AudioSource>();
        sfx.clips = Enum.GetNames(typeof(SoundType)).Select(name => AudioClip.Create(name, 1, 1, 44100, false)).ToList();
    }

    static GameObject Popup(string name, out Text score)
    {
        var panel = Make(name, active: false);
        panel.AddComponent<PopupController>();
        score = Label(name + "Score", panel);
        Make("OnlineButtons", panel);
        Make("OfflineButtons", panel);
        return panel;
    }

    static GameObject Zone(string tag, string name, Vector3 position, Vector3 size, bool active = true)
    {
        var zone = Make(name, null, active, tag, position);
        zone.AddComponent<BoxCollider>().size = size;
        return zone;
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged", Vector3 position = default)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = position;
        if (!active) go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static Button Button(string name, GameObject parent, UnityAction onClick)
    {
        var button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
