// Stand-in for Photon PUN and its cloud (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon): a plain
// in-process server with rooms, for this one client. The cloud can't be reached here and is not rebuilt.
// Callbacks come in the next frame; RPCs that target this client run at once, as in PUN.
// PhotonNetwork.JoinOtherPlayer and LeaveOtherPlayer are host calls, not PUN's: another phone joining
// or leaving this client's room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    public enum DisconnectCause { None, DisconnectByClientLogic }

    public class Player
    {
        public string UserId { get; } = Guid.NewGuid().ToString("N").Substring(0, 8);
        public string NickName { get; set; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
    }

    public class Room
    {
        internal List<Player> players = new List<Player>();
        public string Name { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public int PlayerCount => players.Count;
        public ExitGames.Client.Photon.Hashtable CustomProperties { get; } = new ExitGames.Client.Photon.Hashtable();

        public bool SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
        {
            foreach (var entry in propertiesToSet) CustomProperties[entry.Key] = entry.Value;
            return true;
        }
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public struct PhotonMessageInfo { }

    public class PhotonStream
    {
        Queue<object> data = new Queue<object>();
        public bool IsWriting { get; set; }
        public void SendNext(object obj) => data.Enqueue(obj);
        public object ReceiveNext() => data.Dequeue();
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class MonoBehaviourPun : MonoBehaviour { }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>Null on a scene object's view, which belongs to the master.</summary>
        public Player Owner { get; internal set; }
        public bool IsMine => Owner == null ? PhotonNetwork.IsMasterClient : Owner == PhotonNetwork.LocalPlayer;

        public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

        /// <summary>Runs the [PunRPC] method on this object when the target includes this client.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target == RpcTarget.Others || (target == RpcTarget.MasterClient && !PhotonNetwork.IsMasterClient)) return;
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method?.GetCustomAttribute<PunRPC>() != null) method.Invoke(script, parameters.Length == 0 ? null : parameters);
            }
        }
    }

    public static class PhotonNetwork
    {
        static List<Room> rooms = new List<Room>();
        static List<PhotonView> instantiated = new List<PhotonView>();
        public static bool OfflineMode, AutomaticallySyncScene, IsMessageQueueRunning = true;
        public static string NickName, GameVersion;
        public static bool IsConnected { get; private set; }
        public static Player LocalPlayer { get; private set; }
        public static Room CurrentRoom { get; private set; }
        /// <summary>The first player in the room is its master.</summary>
        public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.players[0] == LocalPlayer;
        /// <summary>The players in the current room, in the order they joined.</summary>
        public static Player[] PlayerList => CurrentRoom.players.ToArray();

        static void Callback(Action<MonoBehaviourPunCallbacks> call)
            => Engine.networkMessages.Enqueue(() =>
            {
                foreach (var target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>().Where(c => c.enabled)) call(target);
            });

        public static bool ConnectUsingSettings()
        {
            if (IsConnected) return false;
            IsConnected = true;
            LocalPlayer = new Player { NickName = NickName };
            Callback(c => c.OnConnectedToMaster());
            return true;
        }

        public static bool JoinRandomRoom()
        {
            var room = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.PlayerCount < r.MaxPlayers);
            if (room == null)
            {
                Callback(c => c.OnJoinRandomFailed(32760, "No match found"));
                return true;
            }
            Join(room, LocalPlayer);
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!IsConnected)
            {
                Callback(c => c.OnCreateRoomFailed(32766, "Can't create the room"));
                return false;
            }
            var room = new Room { Name = roomName ?? Guid.NewGuid().ToString(), MaxPlayers = roomOptions.MaxPlayers };
            rooms.Add(room);
            Join(room, LocalPlayer);
            return true;
        }

        static void Join(Room room, Player player)
        {
            room.players.Add(player);
            if (player != LocalPlayer) return;
            CurrentRoom = room;
            Callback(c => c.OnJoinedRoom());
        }

        /// <summary>Host call: another phone joins this client's room, if it is open and has space.</summary>
        public static string JoinOtherPlayer(string nickName)
        {
            if (CurrentRoom == null) return "not in a room";
            if (!CurrentRoom.IsOpen || CurrentRoom.PlayerCount >= CurrentRoom.MaxPlayers) return "the room is closed or full";
            Join(CurrentRoom, new Player { NickName = nickName });
            return null;
        }

        /// <summary>Host call: another phone leaves this client's room.</summary>
        public static string LeaveOtherPlayer(string nickName)
        {
            var player = CurrentRoom?.players.FirstOrDefault(p => p != LocalPlayer && p.NickName == nickName);
            if (player == null) return "no such player in the room";
            CurrentRoom.players.Remove(player);
            return null;
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (CurrentRoom == null) return false;
            CurrentRoom.players.Remove(LocalPlayer);
            if (CurrentRoom.PlayerCount == 0) rooms.Remove(CurrentRoom);
            CurrentRoom = null;
            return true;
        }

        public static bool LeaveLobby() => IsConnected;

        public static void Disconnect()
        {
            LeaveRoom();
            IsConnected = false;
            Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
        }

        public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

        /// <summary>Clones the prefab of that name; its PhotonView is owned by this client before it wakes.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            var prefab = (GameObject)Resources.Load(prefabName);
            return UnityEngine.Object.Clone(prefab, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
                var view = go.GetComponent<PhotonView>();
                view.Owner = LocalPlayer;
                instantiated.Add(view);
            });
        }

        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

        public static void DestroyPlayerObjects(Player targetPlayer)
        {
            foreach (var view in instantiated.Where(v => v && v.Owner == targetPlayer).ToList()) Destroy(view.gameObject);
            instantiated.RemoveAll(v => v.Owner == targetPlayer);
        }
    }
}
