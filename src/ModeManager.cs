/*
 * Runs the main menu: it resets the round flags, loads the saved name and purchase choices, and
 * starts either an offline round or Photon matchmaking. The online path connects with the project
 * settings, joins a random room or creates one for numberOfPlayers when none is free, and then
 * polls WaitForPlayers every 0.1 s. The master client keeps the countdown in the room's StartTime
 * property and loads GamePlay for everyone once the room is full. Other clients only read that
 * property and show the player count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class ModeManager : MonoBehaviourPunCallbacks
{
    public Button BtnConnectMaster;
    public Button BtnConnectRoom;
    public InputField PlayerNameField;
    public List<string> DefaultPlayerNameList;
    public bool TriesToConnectToMaster, TriesToConnectToRoom;
    public GameObject ShowLoading;

    public Text _TimeText;
    public int numberOfPlayers;
    public Text PlayerNameDisplay;
    public static ModeManager instance = null;
    public GameObject namePanel;
    public GameObject NetworkFailedPanel;

    /// <summary>
    /// Local copy of the room properties the master writes; only the StartTime key is used.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable _roomprops = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Read back from the room's StartTime on every poll; the master lowers it by one per poll and
    /// writes it back.
    /// </summary>
    private float timetostart;
    private bool changelevel;
    /// <summary>
    /// Refreshed every frame in MainMenu; OnClickConnectToMaster refuses to connect while it is
    /// false.
    /// </summary>
    private bool NetworkFlag;
    // Start is called before the first frame update
    void Awake()
    {
        AppController.isGameOnline = false;
        AppController.isGameStarted = false;
        // The saved avatar and ball choices are used only when the purchase status is 1; otherwise
        // both fall back to index 0.
        if (PrefsManager.GetPurchasedStatus() == 1)
        {
            AppController.avatarId = PrefsManager.GetLastUsedPlayer();
            AppController.ballId = PrefsManager.GetLastUsedBallTexture();
        }
        else
        {
            AppController.avatarId = 0;
            AppController.ballId = 0;
        }

        _roomprops.Clear();
        timetostart = 10;
        TriesToConnectToMaster = TriesToConnectToRoom = false;
        AppController.ViberationFlag = true;
    }

    // Use this for initialization
    void Start()
    {
        // A zero flag means no name has been saved yet, so the panel that leads to SetUserName is
        // shown.
        if (PrefsManager.GetPlayerNameChangedFlag() == 0)
        {
            namePanel.SetActive(true);
        }
        else
        {
            AppController.PlayerName = PrefsManager.GetPlayerName();
            PlayerNameDisplay.text = AppController.PlayerName;
        }
    }



    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                NetworkFlag = false;
            }
            else
            {
                NetworkFlag = true;
            }
        }
    }

    public void PlayWithAI()
    {
        // isGameOnline is still false from Awake, so AppController turns on the offline manager in
        // the loaded scene.
        SceneManager.LoadScene("GamePlay");
    }

    //PHOTON CALLBACKS

    //Buttons Click
    public void OnClickConnectToMaster()
    {
        if (NetworkFlag)
        {
            ShowLoading.SetActive(true);
            PhotonNetwork.OfflineMode = false;
            PhotonNetwork.NickName = AppController.PlayerName;
            // Lets the master's LoadLevel move every client in the room into GamePlay.
            PhotonNetwork.AutomaticallySyncScene = true;
            PhotonNetwork.GameVersion = "1";
            TriesToConnectToMaster = true;
            // Connecting is asynchronous; OnConnectedToMaster continues the flow by trying to join
            // a room.
            PhotonNetwork.ConnectUsingSettings();
        }
        else
        {
            NetworkFailedPanel.SetActive(true);
        }
    }

    public void OnClickConnectToRoom()
    {
        if (PhotonNetwork.IsConnected)
        {
            TriesToConnectToRoom = true;
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public void OnClickCancel()
    {
        PhotonNetwork.Disconnect();
        // Called directly so the loader is hidden and both Tries flags are cleared before the
        // scene reloads.
        OnDisconnected(DisconnectCause.DisconnectByClientLogic);
        SceneManager.LoadScene("MainMenu");
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        TriesToConnectToMaster = false;
        OnClickConnectToRoom();
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            ShowLoading.SetActive(false);
        }
        base.OnDisconnected(cause);
        TriesToConnectToMaster = false;
        TriesToConnectToRoom = false;
        Debug.Log(cause);

    }

    /// <summary>
    /// No open room was found, so this client creates one with a server-assigned name (null);
    /// creating also joins it and leads to OnJoinedRoom.
    /// </summary>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        base.OnJoinRandomFailed(returnCode, message);
        RoomOptions roomOptions = new RoomOptions();
        // Cast to byte, so numberOfPlayers must stay within 0 to 255.
        roomOptions.MaxPlayers = (byte)numberOfPlayers;
        PhotonNetwork.CreateRoom(null, roomOptions);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        base.OnCreateRoomFailed(returnCode, message);
        Debug.Log(message);
        TriesToConnectToRoom = false;
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        TriesToConnectToRoom = false;
        AppController.isGameOnline = true;
        if (PhotonNetwork.IsMasterClient)
        {
            timetostart = 30;

            if (!_roomprops.ContainsKey("StartTime"))
                _roomprops.Add("StartTime", timetostart);
            else
                _roomprops["StartTime"] = timetostart;

            PhotonNetwork.CurrentRoom.SetCustomProperties(_roomprops);
        }

        if (!AppController.isGameStarted)
        {
            // Every client polls locally and also asks the master, through an RPC, to run one poll
            // at once.
            InvokeRepeating("WaitForPlayers", 0.1f, 0.1f);
            PhotonView photonView = PhotonView.Get(this);
            photonView.RPC("WaitForPlayers", RpcTarget.MasterClient);
        }
       
    }

    [PunRPC]
    void WaitForPlayers()
    {
        if (PhotonNetwork.IsConnected && PhotonNetwork.IsMessageQueueRunning)
        {
            // The master stores a boxed float taken from timetostart, so the unboxing cast to
            // float matches.
            timetostart = (float)PhotonNetwork.CurrentRoom.CustomProperties["StartTime"];
            if (PhotonNetwork.IsMasterClient)
            {
                // From 30 the master counts down to 0. At 0 with one player it resets to 10 and
                // counts again; with two or more it stays at 0 until the room is full.
                if (timetostart > 0)
                {
                    timetostart--;
                }
                else if (timetostart == 0)
                {

                    if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
                    {
                        timetostart = timetostart + 10;
                    }
                    else
                    {
                        // With two or more in, the poll goes on until the room is full; then it
                        // stops and the level loads.
                        if (PhotonNetwork.CurrentRoom.PlayerCount == numberOfPlayers)
                        {
                            CancelInvoke();
                            // Hiding and closing the room keeps new players out once the match
                            // loads.
                            PhotonNetwork.CurrentRoom.IsVisible = false;
                            PhotonNetwork.CurrentRoom.IsOpen = false;
                            PhotonNetwork.AutomaticallySyncScene = true;
                            PhotonNetwork.LoadLevel("GamePlay");
                        }
                    }
                }

                _roomprops["StartTime"] = timetostart;
                PhotonNetwork.CurrentRoom.SetCustomProperties(_roomprops);
            }

            if (!changelevel)
            {
                _TimeText.text = "WAITING FOR PLAYERS... \nPLAYERS JOINED: " + PhotonNetwork.CurrentRoom.PlayerCount.ToString() + "/" + numberOfPlayers;
            }
            else
            {
                _TimeText.text = "SERVER IS CHANGING LEVEL...";
            }

        }

    }

    public void SetUserName()
    {
        AppController.PlayerName = PlayerNameField.text;
        PlayerNameDisplay.text = AppController.PlayerName;
        // Setting the flag makes Start skip the name panel from then on.
        PrefsManager.SetPlayerNameChangedFlag();
        PrefsManager.SetPlayerName(AppController.PlayerName);

    }


}
