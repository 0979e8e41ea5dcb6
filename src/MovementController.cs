/*
 * Moves a player ball forward at a fixed speed along its facing unless a stun is active. It also
 * handles the ball's deaths, hits and network sync. Online, only the owner's rotation goes through
 * OnPhotonSerializeView, and the other copies turn toward it in SyncMove. A death on a Dead
 * trigger ends the local round through AppController. Online, before this client leaves and
 * disconnects, it sends the last hitter's user id so that client gains the knock-out score.
 * hittedObject holds the last ball to touch this one; this class or AIController sets it, and it
 * is cleared after 10 s.
 */
using Photon.Pun;
using UnityEngine;
using DigitalRubyShared;
using UnityStandardAssets.CrossPlatformInput;
using MoreMountains.NiceVibrations;

public class MovementController : MonoBehaviour, IPunObservable
{
    public GameObject Player;
    public Rigidbody rb;
    public float speed;
    /// <summary>
    /// While true, Update stops setting velocity, so pushes from hits and bumpers are not
    /// overwritten; an Unforce trigger holds it true while the ball is inside.
    /// </summary>
    public bool autoRunFlag;
    public bool OffWallHitOneTimeCall;

    private Vector3 mouseClickedPos;
    private Vector3 rtotationVector;
    private Vector3 startValue, endValue;

    private Vector3 ClickPos;
    private Vector3 DragPos;
    private OneTouchRotateGestureRecognizer rotationGesture = new OneTouchRotateGestureRecognizer();
    private AppController appController;
    PhotonView photonView;
    Vector3 TargetPos;
    Quaternion TargetRotation;
    /// <summary>
    /// Public so AIController can claim a hit; the online death path reads it to find whom to
    /// credit.
    /// </summary>
    public GameObject hittedObject;
    public float ballBounedForce;

    public float RotationSpeed;   // define the speed at which the player rotates
    GameObject playersParent;

    // Use this for initialization
    void Awake()
    {
        playersParent = GameObject.Find("PlayersParent");
        // Each player is moved under PlayersParent on Awake, so AppController's child count and
        // the room-full check in Start include it.
        gameObject.transform.parent = playersParent.transform;
    }
    void Start()
    {
        appController = GameObject.Find("AppController").GetComponent<AppController>();
        if (AppController.isGameOnline)
        {
            photonView = GetComponent<PhotonView>();
            // Online, the round is flagged as started only when PlayersParent holds as many
            // children as the room's maximum, for example at the fourth spawned player in a
            // four-player room.
            if (!AppController.isGameStarted && playersParent.transform.childCount == PhotonNetwork.CurrentRoom.MaxPlayers)
            {
                AppController.isGameStarted = true;
            }
        }
        else
        {
            AppController.isGameStarted = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (AppController.isGameOnline)
        {
            // Remote copies take only rotation from the stream and then move by the same forward
            // velocity below.
            if (!photonView.IsMine)
            {

                SyncMove();
            }
        }


        if (!autoRunFlag)
        {
            // The whole velocity, vertical part included, is replaced every frame, so outside a
            // stun only speed and facing decide the motion.
            rb.velocity = transform.forward * speed;
        }

    }

    private void OnMouseDown()
    {
        ClickPos = Input.mousePosition;
    }

    private void OnMouseDrag()
    {
        DragPos = Input.mousePosition;
    }

    public void RotateCharacter(Vector3 dir)
    {
        // Blends by deltaTime times RotationSpeed each call, for example 0.016 × 10 = 0.16 of the
        // way; Lerp clamps a factor above 1.
        gameObject.transform.localRotation = Quaternion.Lerp(gameObject.transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * RotationSpeed);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (AppController.CounterFinishedFlag)
        {
            if (other.CompareTag("Dead"))
            {
                Instantiate(appController.DeadParticals, transform.position, Quaternion.identity);
                if (AppController.isGameOnline)
                {
                    Debug.LogError("dead object is triggered ");
                    // Only the owning client runs the death sequence, so each death is handled
                    // once.
                    if (photonView.IsMine)
                    {
                        if (!appController.gameLosed)
                        {
                            gameObject.SetActive(false);
                            appController.gameLosed = true;
                            appController.GameLose();
                            gameObject.transform.GetChild(3).GetComponent<Canvas>().enabled = false;
                            if (hittedObject != null)
                            {
                                PhotonView photonViewOwner = PhotonView.Get(this);
                                // Sent before leaving the room, or the RPC could not go out; it
                                // carries the hitter's owner, which only this client knows.
                                photonViewOwner.RPC("IncreaseKillerScore", RpcTarget.All, hittedObject.GetComponent<PhotonView>().Owner.UserId);

                            }
                            // Leaving drops the room's player count, and AppController on the last
                            // remaining client counts that as its win.
                            PhotonNetwork.LeaveRoom(true);
                            PhotonNetwork.LeaveLobby();
                            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.LocalPlayer);
                            PhotonNetwork.Disconnect();
                        }
                    }
                }
                else
                {
                    if (!appController.gameLosed)
                    {
                        Debug.LogError("Offline dead object is triggered ");
                        gameObject.SetActive(false);
                        appController.gameLosed = true;
                        // Offline, a loss still adds the game-win bonus before GameLose saves
                        // coins; with scoreOnGameWin at 100 and one knock-out worth 50, 150 coins
                        // are added.
                        appController.LevelCompleteScoreUpdate();
                        appController.GameLose();
                    }
                }
            }
            if (other.CompareTag("Unforce"))
            {
                autoRunFlag = true;
            }
            // Online, entering another player's trigger records that player as the hitter and
            // plays the ParticleSystem on its child at index 1.
            if (other.gameObject.CompareTag("PlayerController") && AppController.isGameOnline)
            {
                other.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                hittedObject = other.gameObject;
                // The latest hitter is only remembered for 10 s for kill credit.
                CancelInvoke("ClearHitBy");
                Invoke("ClearHitBy", 10f);
                if (AppController.ViberationFlag)
                {
                    MMVibrationManager.Haptic(HapticTypes.LightImpact);
                }
            }
        }


    }

    private void OnCollisionEnter(Collision collision)
    {
        if (AppController.CounterFinishedFlag)
        {
            if (!AppController.isGameOnline)
            {
                if (!appController.gameLosed)
                {
                    if (collision.gameObject.CompareTag("Dead"))
                    {
                        gameObject.SetActive(false);
                        // Freezes physics and timers so the offline loss screen stays still.
                        Time.timeScale = 0;
                        appController.gameLosed = true;
                        appController.GameLose();
                    }
                }
            }
            if (collision.gameObject.CompareTag("PlayerController"))
            {
                if (AppController.ViberationFlag)
                {
                    MMVibrationManager.Haptic(HapticTypes.LightImpact);
                }

                // Expects the other ball to carry one of the two controllers; only the other
                // ball's flag is set here.
                if (collision.transform.GetComponent<MovementController>())
                {
                    collision.transform.GetComponent<MovementController>().autoRunFlag = true;
                }
                else
                {
                    collision.transform.GetComponent<AIController>().autoRunFlag = true;
                }
                // Schedules a reset of this ball's own flags 0.4 s out, not the other ball's.
                Invoke("turnOffHitEffect", 0.4f);
            }
        }
    }

    void ClearHitBy()
    {
        hittedObject = null;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Unforce"))
        {
            // Leaving an Unforce zone gives steering back at once, even while a hit timer is still
            // pending.
            autoRunFlag = false;
        }
    }

    void turnOffHitEffect()
    {
        autoRunFlag = false;
        OffWallHitOneTimeCall = false;
    }
    /// <summary>
    /// The owner writes its rotation and other copies read it into TargetRotation; reads must
    /// follow the write order, here a single Quaternion.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(transform.rotation);
        }
        else
        {
            TargetRotation = (Quaternion)stream.ReceiveNext();
        }
    }

    void SyncMove()
    {
        // Turns at most 720 degrees per second, so 12 degrees in a 1/60 s frame.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, TargetRotation, 720 * Time.deltaTime);
    }

    public void turnOffHitEffectTriiger()
    {
        Invoke("turnOffHitEffect", 0.5f);
    }

    [PunRPC]
    void IncreaseKillerScore(string killerUserId)
    {
        // The RPC runs on every client; only the client whose local UserId matches the hitter's
        // owner adds the score.
        if(PhotonNetwork.LocalPlayer.UserId == killerUserId)
        {
            appController.KnockOutScoreUpdate();
        }
    }

    private void RotationGestureUpdated(GestureRecognizer gesture)
    {

        // if the gesture just started, check if we can spin
        if (gesture.State == GestureRecognizerState.Began && !CanRotate())
        {
            // A gesture that starts without the Mouse button held is reset, so no rotation
            // follows.
            gesture.Reset();
        }
        else if (gesture.State == GestureRecognizerState.Executing)
        {
            // Turns about the y axis by the gesture's degree delta times RotationSpeed and
            // deltaTime, with the sign flipped.
            transform.Rotate(0, -(rotationGesture.RotationDegreesDelta * RotationSpeed * Time.deltaTime), 0);
        }
       
    }

    private bool CanRotate()
    {
        return CrossPlatformInputManager.GetButton("Mouse");
    }
}
