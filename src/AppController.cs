/*
 * Runs one gameplay round. Start resets the static round flags, turns on the online or the offline
 * manager, schedules the corner holes to open and starts a 3-second countdown whose end enables
 * player movement and sets CounterFinishedFlag. The ball scripts read these static flags to decide
 * whether to steer, react to hits or die. Update checks for a win while the round is started and
 * not lost. A win or a loss adds gameScore to the saved coins and saves progress. Knock-out and
 * win bonuses both add to gameScore and refresh all three score labels.
 */
using MoreMountains.NiceVibrations;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AppController : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scenes; ModeManager.Awake sets it to true.
    /// </summary>
    public static bool ViberationFlag;
    /// <summary>
    /// Paired with FallPoints by index: DisableCornersHole hides HoleFiller[i] and shows
    /// FallPoints[i] for i from 0 to 4, so both lists need at least five entries.
    /// </summary>
    public List<GameObject> HoleFiller;
    public List<GameObject> FallPoints;
    public static string PlayerName;
    public GameObject playerParent;
    public int scoreOnPlayerKnock;
    public int scoreOnGameWin;
    public int gameScore;
    public Text ScoreLabelGameplay, ScoreLabelWin, ScoreLabelLosse;
    public GDK_GameController gdk;
    public static bool isGameOnline;

    public float cornerDisableTime;
    public float centerDisableTime;
    public static bool isGameStarted;
    /// <summary>
    /// False from Start until the countdown ends; it gates AI steering and the ball scripts' hit
    /// and death handling.
    /// </summary>
    public static bool CounterFinishedFlag;
   


    public GameObject GameLoosePanel,winPanel, OnlineGameManager, OfflineGameManager;
    public static int avatarId ;
    public static int ballId ;
    /// <summary>
    /// Latches after the first win so the win panel, bonus and coin save happen once.
    /// </summary>
    bool WinOneTime;
    [HideInInspector]
    public bool gameLosed;
    public ParticleSystem DeadParticals;
   
    public GameObject timerPanel;
    public Text timer;
    
    int counter = 4;
    IEnumerator coroutine;

    // Start is called before the first frame update
    void Start()
    {
        isGameStarted = false;
        CounterFinishedFlag = false;
        GDK_SFXController.Instance.PauseMusicLoop();
        GDK_SFXController.Instance.PlayMusicLoop(SoundType.GamePlayMusic);
        if (isGameOnline)
        {
            OnlineGameManager.SetActive(true);
        }
        else
        {
            OfflineGameManager.SetActive(true);
        }
        Invoke("DisableCornersHole", cornerDisableTime);
        gameScore = 0;
        ScoreLabelWin.text = ScoreLabelLosse.text = ScoreLabelGameplay.text = gameScore.ToString();
        // Shows 3, 2 and 1 one second apart, then calls StartGame about 3 s after Start.
        StartCoroutine(Countdown(3));
    }


    void StartGame()
    {
        timerPanel.SetActive(false);
        // Enables only children with a MovementController; AI balls wait on CounterFinishedFlag
        // instead.
        foreach (Transform obj in playerParent.transform)
        {
            print(obj);
            if (obj.GetComponent<MovementController>())
            {
                obj.GetComponent<MovementController>().enabled = true;
            }
        }
        CounterFinishedFlag = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "GamePlay")
        {
            if ((!gameLosed) && (isGameStarted))
            {
                if (!WinOneTime)
                {
                    CheckWinStatus();
                }
            }
        }
    }
    void DisableCornersHole()
    {
        for (int i = 0; i < 4; i++)
        {
            HoleFiller[i].SetActive(false);
            FallPoints[i].SetActive(true);
        }
        HoleFiller[4].SetActive(false);
        FallPoints[4].SetActive(true);
    }

    void CheckWinStatus()
    {
        if (isGameOnline)
        {
            // Online, the round is won when this client is the only one left in the Photon room; a
            // player that dies leaves the room.
            if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                if (!WinOneTime)
                {
                    WinOneTime = true;
                    if (ViberationFlag)
                    {
                        MMVibrationManager.Haptic(HapticTypes.Success);
                    }

                    GDK_SFXController.Instance.PlaySingleSFX(SoundType.LevelComplete);
                    winPanel.SetActive(true);
                    // A timeScale of 0 freezes physics and scaled-time Invokes until something
                    // restores it.
                    Time.timeScale = 0;
                    LevelCompleteScoreUpdate();
                    SaveData.Instance.Coins += gameScore;
                    GDK_SaveLoad.SaveProgress();
                }
            }
        }
        else
        {
            // Offline, the round is won when PlayersParent holds a single child; fallen AIs are
            // destroyed, so the count drops as they go.
            if (playerParent.transform.childCount == 1)
            {
                if (ViberationFlag)
                {
                    MMVibrationManager.Haptic(HapticTypes.Success);
                }
                WinOneTime = true;
                winPanel.SetActive(true);
                Time.timeScale = 0;
                LevelCompleteScoreUpdate();
                SaveData.Instance.Coins += gameScore;
                GDK_SaveLoad.SaveProgress();
            }
        }

    }

    /// <summary>
    /// Does not guard itself; callers set gameLosed first, which keeps a second death from running
    /// it again.
    /// </summary>
    public void GameLose()
    {
        if (ViberationFlag)
        {
            MMVibrationManager.Haptic(HapticTypes.Failure);
        }
        GDK_SFXController.Instance.PlaySingleSFX(SoundType.LevelFailed);
        GameLoosePanel.SetActive(true);
        SaveData.Instance.Coins += gameScore;
        GDK_SaveLoad.SaveProgress();

    }

    public void KnockOutScoreUpdate()
    {
        // With scoreOnPlayerKnock at 50, two knock-outs raise gameScore from 0 to 100.
        gameScore +=scoreOnPlayerKnock;
        print("knock out score is" + gameScore);
        ScoreLabelWin.text = ScoreLabelLosse.text = ScoreLabelGameplay.text = gameScore.ToString();
    }

    public void LevelCompleteScoreUpdate()
    {
        gameScore +=scoreOnGameWin;
        ScoreLabelWin.text = ScoreLabelLosse.text = ScoreLabelGameplay.text = gameScore.ToString();
    }

    IEnumerator Countdown(int seconds)
    {
        int count = seconds;

        while (count > 0)
        {
            timer.text = count.ToString();
            print("~~~" + timer.text);
            yield return new WaitForSeconds(1);
            count--;
        }
        StartGame();
    }
}
