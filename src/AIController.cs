/*
 * Moves a ball on its own toward a randomly picked sibling under the same parent, once
 * AppController's countdown has finished, and picks a new target when that sibling is gone or when
 * it bumps another ball. A bump plays the other ball's particle effect, pushes both bodies apart
 * and sets autoRunFlag on both, which halts the steering in Update until turnOffHitEffect clears
 * it. When the ball touches a Dead surface it is destroyed. If the local Player's hittedObject
 * still points at this object at that moment, AppController adds the knock-out score.
 * ClearHittedObj limits that credit to 10 seconds.
 */
using UnityEngine;
 
public class AIController : MonoBehaviour
{
    /// <summary>
    /// While true, Update does no steering, so physics from a hit or an Unforce surface moves the
    /// body; turnOffHitEffect sets it back to false.
    /// </summary>
    public bool autoRunFlag;
    public bool OffWallHitOneTimeCall;
    public Rigidbody rb;
    /// <summary>
    /// Units per second for MoveTowards; set to 2 in Start, so a frame at 60 fps moves about 0.033
    /// units.
    /// </summary>
    private float speed;
    /// <summary>
    /// Chosen so that its sibling index differs from this object's; the three pick loops below all
    /// redraw until that holds.
    /// </summary>
    private GameObject target;

    private AppController appController;

    private float ballBounedForce;

    /// <summary>
    /// The local Player's MovementController; its hittedObject names the AI that last touched the
    /// player and is read here when this AI dies.
    /// </summary>
    MovementController playerObj;

    // Start is called before the first frame update
    void Start()
    {
        ballBounedForce = 800;
        appController = GameObject.Find("AppController").GetComponent<AppController>();
        // Random.Range with ints excludes the upper bound, so with 5 siblings the index is 0 to 4.
        target = gameObject.transform.parent.GetChild(Random.Range(0, gameObject.transform.parent.childCount)).gameObject;
        // Redraws while the pick is this object, which requires at least one other child under the
        // parent for the loop to end.
        while (gameObject.transform.GetSiblingIndex() == target.transform.GetSiblingIndex())
        {
            target = target.transform.parent.GetChild(Random.Range(0, target.transform.parent.childCount)).gameObject;
        }
        rb = GetComponent<Rigidbody>();
        speed = 2;
        playerObj = GameObject.Find("Player").GetComponent<MovementController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!autoRunFlag)
        {
            // A destroyed target compares equal to null under Unity's object rules, which is how a
            // fallen sibling is noticed here.
            if (target != null)
            {
                if (AppController.CounterFinishedFlag)
                {
                    float step = speed * Time.deltaTime;
                    // MoveTowards never overshoots, so the ball stops on the target's current
                    // position instead of passing it.
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position, step);
                    transform.LookAt(target.transform);

                }

            }
            else
            {
                // The target fell off, so another sibling other than itself is chosen.
                target = gameObject.transform.parent.GetChild(Random.Range(0, gameObject.transform.parent.childCount)).gameObject;
                while (gameObject.transform.GetSiblingIndex() == target.transform.GetSiblingIndex())
                {
                    target = target.transform.parent.GetChild(Random.Range(0, target.transform.parent.childCount)).gameObject;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (AppController.CounterFinishedFlag)
        {
            if (collision.gameObject.CompareTag("Dead"))
            {
                Instantiate(appController.DeadParticals, transform.position, Quaternion.identity);
                gameObject.SetActive(false);
                // Destroy is deferred to the end of the frame, so the hittedObject comparison
                // below still sees this object as it is.
                Destroy(gameObject);
                if (playerObj.hittedObject != null)
                {
                    // Scores only if this AI touched the Player within the last 10 seconds and no
                    // other AI touched the Player since.
                    if (playerObj.hittedObject == gameObject)
                    {
                        appController.KnockOutScoreUpdate();
                    }

                }
            }

            if (collision.gameObject.CompareTag("Unforce"))
            {
                autoRunFlag = true;
            }


            // The other ball must have a ParticleSystem on its child at index 1, played as the hit
            // effect.
            if (collision.gameObject.CompareTag("PlayerController"))
            {
                collision.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                if (AppController.ViberationFlag)
                {
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
                }
                GameObject obj = collision.gameObject;
                // Starts from the ball that was hit and redraws only if its sibling index equals
                // this AI's, so normally the hit ball becomes the new target.
                while (obj.transform.GetSiblingIndex() == gameObject.transform.GetSiblingIndex())
                {
                    obj = obj.transform.parent.GetChild(Random.Range(0, obj.transform.parent.childCount)).gameObject;
                }
                target = obj;

                if (collision.gameObject.name == "Player")
                {
                    collision.gameObject.GetComponent<MovementController>().hittedObject = gameObject;
                    // The hit credit expires 10 seconds after this AI's latest hit, so a later fall
                    // does not count for this player.
                    CancelInvoke("ClearHittedObj");
                    Invoke("ClearHittedObj", 10f);
                }

                // With the other ball 2 units east, dir normalizes to east and the two get
                // impulses of 0.5 east and 0.5 west.
                Vector3 dir = collision.transform.position - gameObject.transform.position;
                // This local 0.5 hides the 800 field; the two bodies are pushed apart along dir.
                float ballBounedForce = 0.5f;
                collision.transform.GetComponent<Rigidbody>().AddForce(dir.normalized * ballBounedForce, ForceMode.Impulse);
                gameObject.transform.GetComponent<Rigidbody>().AddForce(-dir.normalized * ballBounedForce, ForceMode.Impulse);

                    // The other ball is expected to carry either a MovementController or an
                    // AIController; stopping its steering keeps the impulse from being
                    // overwritten.
                    if(collision.transform.GetComponent<MovementController>())
                {
                    collision.transform.GetComponent<MovementController>().autoRunFlag = true;
                }
                    else
                {
                    collision.transform.GetComponent<AIController>().autoRunFlag = true;
                }
                autoRunFlag = true;
                // Only this AI's own flags are scheduled to clear here, 0.2 s after the hit.
                Invoke("turnOffHitEffect", 0.2f);


            }
        }
    }

    void ClearHittedObj()
    {
        // A newer hit by another AI keeps its own 10 seconds.
        if (playerObj.hittedObject == gameObject)
            playerObj.hittedObject = null;
    }

    void turnOffHitEffect()
    {
        autoRunFlag = false;
        OffWallHitOneTimeCall = false;
    }

    /// <summary>
    /// Called by HitBounce after a bumper hit, so that stun lasts 0.4 s.
    /// </summary>
    public void turnOffHitEffectTriiger()
    {
        Invoke("turnOffHitEffect", 0.4f);
    }
}
