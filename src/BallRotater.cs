using UnityEngine;

/// <summary>
/// Spins the ball visually each frame.
/// </summary>
public class BallRotater : MonoBehaviour
{
    public float RotateSpeed;
    bool rotateBallFlag;
    // Start is called before the first frame update
    void Start()
    {
        rotateBallFlag = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (rotateBallFlag)
        {
            // Degrees per frame, so the spin speed depends on frame rate.
            transform.Rotate(RotateSpeed,0,0);
        }
    }
}
