/*
 * Reads and writes per-lane values as Photon room custom properties named key_laneId, such as
 * "WinTime_2". SetLaneProperty sends only that one entry, leaving the room's other properties in
 * place.
 */
using ExitGames.Client.Photon;
using UnityEngine;

namespace Telsafen.Runner.Gameplay {
    public static class LaneProperty {
        public static bool HasLaneProperty(string key, int laneId) {
            string laneProp = string.Format("{0}_{1}", key, laneId);
            return PhotonNetwork.room.CustomProperties.ContainsKey(laneProp);
        }

        public static object GetLaneProperty(string key, int laneId) {
            string laneProp = string.Format("{0}_{1}", key, laneId);
            // Callers check HasLaneProperty first and cast the result themselves.
            return PhotonNetwork.room.CustomProperties[laneProp];
        }

        public static void SetLaneProperty(string key, int laneId, object value) {
            string laneProp = string.Format("{0}_{1}", key, laneId);
            PhotonNetwork.room.SetCustomProperties(new Hashtable() {{laneProp, value}});
        }
    }
}
