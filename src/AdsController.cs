using Telsafen.Runner.Gameplay;
using UnityEngine;

public class AdsController : MonoBehaviour
{
    public static AdsController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void ShowRewardedVideos()
    {
        AdService.Show("rewardedVideo", watchedToEnd =>
        {
            if (!watchedToEnd)
            {
                return;
            }
            // During a race the reward doubles the game-over coins; in the menu it gives the free
            // coins.
            if (GameController.Instance != null)
            {
                GameController.Instance.GameoverUi.AdsShowSuccesed();
            }
            else
            {
                CoinsController.Instance.AdsShowSuccesed();
            }
        });
    }

    public void ShowInterstitial()
    {
        AdService.Show("video", null);
    }
}
