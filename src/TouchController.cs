/*
 * Turns drags on a UI element into a facing direction for the MovementController given to
 * SetPlayer. Drags are ignored until SetPlayer has been called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchController : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public float maxDistanceInInch = 0.3f;
    Vector2 initialPosition;
    MovementController player;
    Quaternion rot;

    float dpi = 96f;

    public void OnBeginDrag(PointerEventData data)
    {
        if (player == null) return;
        initialPosition = data.position;
    }

    public void OnDrag(PointerEventData data)
    {
        if (player == null) return;
        // Normalizing keeps only the direction from the drag's start, so the dpi division and the
        // drag length have no effect. Screen x and screen up become world x and z before rot turns
        // them.
        Vector2 dir2D = ((data.position - initialPosition)/dpi).normalized;
        Vector3 vec = new Vector3(dir2D.x, 0, dir2D.y);
        vec = rot * vec;
        player.RotateCharacter(vec);
    }

    public void SetPlayer(MovementController p, Quaternion q)
    {
        player = p;
        rot = q;
    }

}
