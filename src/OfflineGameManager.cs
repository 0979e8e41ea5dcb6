/*
 * Builds an offline match in Awake: one player-controlled object and three AI opponents, all made
 * from the same prefab. A shared slot counter is reset to 0 for the player and advanced after each
 * spawn, so it picks entries 0 to 3 from the position and rotation lists, and both lists need at
 * least four entries. The player uses the avatar and ball ids from AppController. Each AI swaps
 * its box collider for a sphere and its MovementController for an AIController, then picks a
 * random name, avatar and ball.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGameManager : MonoBehaviour
{
    [Header("Player Postions")]
    public List<Vector3> playerPositions;
    [Header("Player Rotation")]
    public List<Quaternion> playerRotation;

    [Header("Avatars")]
    public List<GameObject> AvatarList;

    [Header("Balls")]
    public List<GameObject> BallList;

    public GameObject PlayersParent;
    public GameObject PlayerPrefab;
    public AppController appController;

    public List<string> nameList;
    private int no;

    void Awake()
    {
        SpwanPlayer();

        for (int i = 0; i < 3; i++)
        {
            SpwanAI();
        }
    }

    void SpwanPlayer()
    {
        no = 0;
        GameObject player = Instantiate(PlayerPrefab);
        player.transform.localPosition = playerPositions[no];
        player.transform.localRotation = playerRotation[no];
        player.name = "Player";

        // SetPlayer receives the rotation just applied, so drag input is turned by this spawn
        // slot's rotation.
        GameObject.Find("TouchController").GetComponent<TouchController>().SetPlayer(player.GetComponent<MovementController>(), player.transform.localRotation);
        CameraFollow.target = player.transform;

        // instantiate avatar
        GameObject avatar = Instantiate(AvatarList[AppController.avatarId]);
        avatar.transform.SetParent(player.transform);
        avatar.transform.localPosition = new Vector3(0,-0.429f,0);

        // instantiate ball
        GameObject ball = Instantiate(BallList[AppController.ballId]);
        ball.transform.SetParent(player.transform);
        ball.transform.localPosition = new Vector3(0, 0, 0);

        
        player.transform.GetChild(2).GetComponent<TextMesh>().text = AppController.PlayerName;
        no++;
    }

    void SpwanAI()
    {
        GameObject AIPlayer = Instantiate(PlayerPrefab);
        AIPlayer.transform.SetParent(PlayersParent.transform);
        // Destroy takes effect at the end of the frame, so the SphereCollider added next is a
        // separate component, fetched by its type.
        Destroy(AIPlayer.transform.GetComponent<BoxCollider>());
        AIPlayer.AddComponent<SphereCollider>();
        AIPlayer.GetComponent<SphereCollider>().radius = 0.6f;


        Destroy(AIPlayer.transform.GetComponent<MovementController>());
        AIPlayer.AddComponent<AIController>();

        AIPlayer.name = "AI " + no;
        // With ints, Random.Range excludes the upper bound, so any index of nameList can be drawn
        // and names may repeat.
        AIPlayer.transform.GetChild(2).GetComponent<TextMesh>().text = nameList[Random.Range(0,nameList.Count)];

        int randomId = Random.Range(0, AvatarList.Count);
        // instantiate avatar
        GameObject avatar = Instantiate(AvatarList[randomId]);
        avatar.transform.SetParent(AIPlayer.transform);
        avatar.transform.localPosition = new Vector3(0, -0.429f, 0);

        // instantiate ball
        randomId = Random.Range(0, BallList.Count);
        GameObject ball = Instantiate(BallList[randomId]);
        ball.transform.SetParent(AIPlayer.transform);
        ball.transform.localPosition = new Vector3(0, 0, 0);

        // These values are set after parenting, so they are offsets from PlayersParent, while the
        // unparented player uses them as world values.
        AIPlayer.transform.localPosition = playerPositions[no];
        AIPlayer.transform.localRotation = playerRotation[no];
        no++;
    }
}
