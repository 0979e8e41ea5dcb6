using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using KnockBallMayhem;


public class OnlineGameManager : MonoBehaviourPunCallbacks
{
    [Header(" Game Manager")]

    [Header("Players obj parent")]
    public GameObject playerParent;

    [Header("Player Postions")]
    public List<Vector3> playerPositions;

    [Header("Player Rotation")]
    public List<Quaternion> playerRotation;

    // spwan player prefab 
    public PlayerSpwanner PlayerPrefab;

    // Avatar 
    public List<GameObject> AvatarList;

    // Balls 
    public List<GameObject> BallList;

    [HideInInspector]
    public PlayerSpwanner LocalPlayer;

    /// <summary>
    /// Online spawn slot is chosen from the player count minus one; the lists must hold as many
    /// entries as the room allows players.
    /// </summary>
    void Start()
    {
        if (AppController.isGameOnline)
        {
            // CountOfPlayers counts players across the whole server, so with one player it gives
            // slot 0.
            int no = PhotonNetwork.CountOfPlayers - 1;
            PlayerSpwanner.NewInstance(ref LocalPlayer, PlayerPrefab, playerPositions[no], playerRotation[no], playerParent, AvatarList[AppController.avatarId],BallList[AppController.ballId]);
        }
    }
}
