/*
 * Game-over panel that shows the leaderboard, the race coins, a placement bonus and the total. It
 * lets the player double the reward by watching a rewarded ad, and it credits the coins to
 * UserStorage when the player leaves for the main menu.
 */
using Telsafen.Runner.Gameplay;
using Telsafen.Runner.Player;
using Telsafen.Runner.Storage;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour {
    [SerializeField] private LeaderboardEntry[] leaders;
    [SerializeField] private Text coinsText;
    [SerializeField] private Text coinsBonusText;
    [SerializeField] private Text coinsTotalText;
    [SerializeField] private GameObject adsbutton;
    private int myPlace = -1;
    private int raceCoins = 0;
    private bool watchedAd = false;

    public void OnBackToMainClick() {
        Debug.Log("left room");
        PhotonNetwork.LeaveRoom();
        SceneManager.LoadScene("MainMenuScene");
        // Uses the same formula as the displayed total: place 1 with 10 coins gives 4*10 = 40, or
        // 80 after an ad.
        int earned = (watchedAd ? 2 : 1) * raceCoins * BonusMultiplier;
        UserStorage.PlayerCoins += earned;
        if (AdsController.Instance != null) {
            AdsController.Instance.ShowInterstitial();
        }
    }

    public void OnWatchAdsClick() {
        if (AdsController.Instance != null) {
            AdsController.Instance.ShowRewardedVideos();
        }
    }

    /// <summary>
    /// Hides the ad button and redraws the total with the doubling applied.
    /// </summary>
    public void AdsShowSuccesed() {
        watchedAd = true;
        adsbutton.SetActive(false);
        RefreshCoins();
    }

    public void OnEnable() {
        RefreshCoins();
        adsbutton.SetActive(true);
    }

    private void RefreshCoins() {
        coinsText.text = raceCoins.ToString();
        int bonus = (BonusMultiplier - 1) * raceCoins;
        coinsBonusText.text = bonus.ToString();
        coinsTotalText.text = ((bonus + raceCoins) * (watchedAd ? 2 : 1)).ToString();
    }

    /// <summary>
    /// Places 1 to 4 map to multipliers 4 to 1. The value -1, set before DisplayLeaders finds the
    /// local player, means no bonus.
    /// </summary>
    int BonusMultiplier { get { return (myPlace == -1 ? 1 : 4 + 1 - myPlace); } }

    /// <summary>
    /// leaderPlayers needs at least as many entries as leaders. Null slots show "???", and the slot
    /// flagged IsYou sets the one-based myPlace.
    /// </summary>
    public void DisplayLeaders(PlayerController[] leaderPlayers) {
        for (int i = 0; i < leaders.Length; i++) {
            leaders[i].Show(leaderPlayers[i] == null ? null : leaderPlayers[i].Nickname,
                leaderPlayers[i] != null && leaderPlayers[i].IsYou);
            if (leaderPlayers[i] != null && leaderPlayers[i].IsYou) {
                myPlace = (i + 1);
            }
        }
        RefreshCoins();
    }

    public void SetCoins(int localcoins) {
        raceCoins = localcoins;
        RefreshCoins();
    }
}
