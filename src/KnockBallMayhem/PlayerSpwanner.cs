/*
 * Spawns and sets up networked player objects through Photon. NewInstance replaces any earlier
 * local player with a network-instantiated prefab and attaches an avatar and a ball as children.
 * When the game is online, each copy's Awake decides whether it belongs to this client. The owning
 * copy becomes the camera and touch-input target, while copies owned by others lose their
 * BoxCollider and this component.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

namespace KnockBallMayhem
{
    public class PlayerSpwanner : MonoBehaviourPun
    {                                              
        /// <summary>
        /// This field is static, so every instance shares it. Each Awake overwrites it, and
        /// checkOwnerShip reads it immediately afterward.
        /// </summary>
        private static PhotonView photonViewObj;

        Vector3 TargetPos;
        Quaternion TargetRotation;

        public List<Material> materialList;

        private void Awake()
        {
            if (AppController.isGameOnline)
            {
                photonViewObj = GetComponent<PhotonView>();
                checkOwnerShip();
            }
        }

        public static void NewInstance(ref PlayerSpwanner player, PlayerSpwanner Prefab, Vector3 playerPos, Quaternion playerRotation, GameObject ParentGameObject, GameObject Avatar, GameObject ball)
        {
            if (player != null)
            {
                PhotonNetwork.Destroy(player.gameObject);
            }

            // Photon instantiates by prefab name, and this copy's Awake runs before the call
            // returns. Ownership handling therefore happens before the name, children and rotation
            // below are set.
            player = PhotonNetwork.Instantiate(Prefab.gameObject.name, playerPos, Quaternion.identity).GetComponent<PlayerSpwanner>();
            var playerObject = player.gameObject;

            playerObject.name = playerObject.GetComponent<PhotonView>().Owner.UserId;
         
            // The world position passed here is replaced by the same value as a local offset once
            // the avatar is parented.
            GameObject playerAvatar = PhotonNetwork.Instantiate(Avatar.name,new Vector3(-0.032f, -0.5459999f, 0.047f), Quaternion.identity);
            playerAvatar.transform.SetParent(playerObject.transform);
            playerAvatar.transform.localPosition = new Vector3(-0.032f, -0.5459999f, 0.047f);


            // instantiate ball
            GameObject playerBall = PhotonNetwork.Instantiate(ball.name,new Vector3(0f, -0.09f, 0), Quaternion.identity);
            playerBall.transform.SetParent(playerObject.transform);
            playerBall.transform.localPosition = new Vector3(0f, -0.09f, 0);


            playerObject.transform.GetChild(2).GetComponent<TextMesh>().text = AppController.PlayerName;

            playerObject.transform.localRotation = playerRotation;
        }

        void checkOwnerShip()
        {
            if (!photonViewObj.IsMine)
            {
                Destroy(GetComponent<BoxCollider>());
                Destroy(this);
            }
            else
            {
                CameraFollow.target = gameObject.transform;
                GameObject.Find("TouchController").GetComponent<TouchController>().SetPlayer(gameObject.GetComponent<MovementController>(), gameObject.transform.localRotation);
            }
        }
    }

}
