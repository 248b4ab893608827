/*
 * Static accessors over PlayerPrefs for the coin balance, the selected skin and the player name.
 * Keys that were never set read as PlayerPrefs defaults: 0 or an empty string. PlayerCoins uses
 * the same key as CoinsController.
 */
using Telsafen.Runner.Gameplay;
using UnityEngine;

namespace Telsafen.Runner.Storage
{
    public static class UserStorage
    {
        private const string PlayerCoinsKey = "PlayerCoins";
        private const string SkinIdkey = "SkinId";
        private const string nameKey = "playername";

        public static int PlayerCoins
        {
            get { return PlayerPrefs.GetInt(PlayerCoinsKey); }
            set { PlayerPrefs.SetInt(PlayerCoinsKey, value); }
        }
        
        public static int SkinId
        {
            get { return PlayerPrefs.GetInt(SkinIdkey); }
            set {
                PlayerPrefs.SetInt(SkinIdkey, value); }
        }

        public static string Name
        {
            get { return PlayerPrefs.GetString(nameKey); }
            set { PlayerPrefs.SetString(nameKey, value); }
        }

    }
}
