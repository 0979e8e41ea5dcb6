using UnityEngine;

/// <summary>
/// The game's controller slot on AppController; nothing is called on it.
/// </summary>
public class GDK_GameController : MonoBehaviour
{
}
