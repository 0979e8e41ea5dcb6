/*
 * Makes a bumper tagged BouncedObj push balls up and away when they hit it and play a hit sound.
 * It also stops the ball's own steering for a short time, so that the push is not cancelled.
 */
using UnityEngine;

public class HitBounce : MonoBehaviour
{
    public float bounceForce;
    GameObject tempHittedObj;

    private void OnCollisionEnter(Collision collision)
    {
        if (gameObject.CompareTag("BouncedObj"))
        {
            GDK_SFXController.Instance.PlaySingleSFX(SoundType.Hit);
            // The colliding object needs at least five children, and it is bounced only when its
            // child at index 4 is tagged Player.
            if (collision.transform.GetChild(4).gameObject.CompareTag("Player"))
            {tempHittedObj = collision.gameObject;
                if (tempHittedObj.GetComponent<MovementController>())
                {
                    tempHittedObj.GetComponent<MovementController>().autoRunFlag = true;
                    tempHittedObj.GetComponent<MovementController>().turnOffHitEffectTriiger();
                }else
                {
                    tempHittedObj.GetComponent<AIController>().autoRunFlag = true;
                    tempHittedObj.GetComponent<AIController>().turnOffHitEffectTriiger();
                }
                // A plain force (not an impulse) of bounceForce up and away from the bumper.
                Vector3 dir = (collision.transform.position - transform.position).normalized;
                tempHittedObj.GetComponent<Rigidbody>().AddForce(new Vector3(dir.x * bounceForce, bounceForce, dir.z * bounceForce));
            }
        }
    }
}
