/*
 * One leaderboard row that tints its nickname and place texts by whether the row is the local
 * player.
 */
using Telsafen.Runner.Player;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour {
    [SerializeField] private Text nickname;

    [SerializeField] private Text place;

    [SerializeField] private Color meColor;
    [SerializeField] private Color notMeColor;

    void Start() {
    }

    void Update() {
    }

    public void Show(string nicknametext, bool isMe) {
        if (isMe) {
            nickname.color = meColor;
            place.color = meColor;
        } else {
            nickname.color = notMeColor;
            place.color = notMeColor;
        }

        // A null or empty nickname, such as an unfilled slot, shows as "???".
        nickname.text = string.IsNullOrEmpty(nicknametext) ? "???" : nicknametext;
    }
}
