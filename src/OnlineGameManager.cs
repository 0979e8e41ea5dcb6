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
    /// Online spawn slot is this client's place in the room's player list; the lists must hold as
    /// many entries as the room allows players.
    /// </summary>
    void Start()
    {
        if (AppController.isGameOnline)
        {
            // Each client in the room takes its own slot, in the order the players joined.
            int no = System.Array.IndexOf(PhotonNetwork.PlayerList, PhotonNetwork.LocalPlayer);
            PlayerSpwanner.NewInstance(ref LocalPlayer, PlayerPrefab, playerPositions[no], playerRotation[no], playerParent, AvatarList[AppController.avatarId],BallList[AppController.ballId]);
        }
    }
}
