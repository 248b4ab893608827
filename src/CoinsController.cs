/*
 * Keeps the coin balance in PlayerPrefs under "PlayerCoins", shows it with an eased HUD counter
 * and runs a free-coins cooldown for the rewarded-video button. Start sets the static Instance,
 * loads the cooldown state and the balance, then calls UpdateTimer every second. The cooldown is a
 * fraction that grows with wall-clock time since the last saved check. Because that check time is
 * persisted, the fraction also advances while the app is closed. At 1 or more, the video button is
 * enabled, and a successful ad grants 20 coins and resets the fraction to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsController : MonoBehaviour
{
    [SerializeField] private Button videoButton;
    [SerializeField] private Text coinsText;
    [SerializeField] private Text timerText;
    [SerializeField] private GameObject freeLabel;

    public static CoinsController Instance { get; private set; }

    int startCoins=0;
    int coins;
    int coinsInHUD;
    /// <summary>
    /// Cooldown progress: below 1 the free coins are still waiting, and 1 or more means they are
    /// available.
    /// </summary>
    float isCoinsFreeNow;
    System.DateTime LastTimeChecked;
    float FreeCoinsRefillSpeed;

    //Минуты необходимые для получения бесплатных монет
    float FreeCoinsCastSpeed = 0.5f;
    void Start()
    {
        Instance = this;
        InitTimer();
        if (PlayerPrefs.HasKey("PlayerCoins"))
        {
            coins= PlayerPrefs.GetInt("PlayerCoins");
        }
        else
        {
            coins = startCoins;
        }
        coinsInHUD = coins;
        coinsText.GetComponent<Text>().text = coins.ToString();
        InvokeRepeating("UpdateTimer",0, 1.0f);
    }

    void InitTimer()
    {
        // The fraction earned per second is 1/(60*0.5) = 1/30, so a full cooldown takes 30
        // seconds.
        FreeCoinsRefillSpeed = 1/(60 * FreeCoinsCastSpeed);
        if (PlayerPrefs.HasKey("IsCoinsFreeNow"))
        {
            isCoinsFreeNow = PlayerPrefs.GetFloat("IsCoinsFreeNow");
        }
        else
        {
            // On a first run, the free coins start out available.
            isCoinsFreeNow = 1;
            PlayerPrefs.SetFloat("IsCoinsFreeNow",isCoinsFreeNow);
        }
        if (PlayerPrefs.HasKey("LastTimeCheckedFreeCoins"))
        {
            // The stored time is DateTime.ToString text, read back with DateTime.Parse; both use
            // the current culture.
            LastTimeChecked = System.DateTime.Parse(PlayerPrefs.GetString("LastTimeCheckedFreeCoins"));
        }
        else
        {
            LastTimeChecked = System.DateTime.Now;
            PlayerPrefs.SetString("LastTimeCheckedFreeCoins", LastTimeChecked.ToString());
        }
    }

    void Update()
    {
        if (coins!=coinsInHUD)
        {
            // The HUD count eases toward the real balance. The Lerp starts one coin on, because
            // the int cast of a small Lerp step would stall short of the target. Within 5 coins
            // it jumps straight there.
            if (Mathf.Abs(coinsInHUD-coins)>5)
            {
                coinsInHUD = (int)Mathf.Lerp(coinsInHUD + (coins > coinsInHUD ? 1 : -1), coins, Time.deltaTime * 10);
            }
            else
            {
                coinsInHUD = coins;
            }
            coinsText.GetComponent<Text>().text = coinsInHUD.ToString();
        }
    }

    void UpdateTimer()
    {
        System.DateTime currentTime = System.DateTime.Now;
        if (isCoinsFreeNow < 1)
        {
            freeLabel.SetActive(false);
            videoButton.interactable = false;
            timerText.transform.parent.gameObject.SetActive(true);
            double differenceInSeconds = (currentTime - LastTimeChecked).TotalSeconds;
            // For example, 3 seconds since the last check raises the fraction by 3/30 = 0.1.
            isCoinsFreeNow += (float)(differenceInSeconds * FreeCoinsRefillSpeed);
            PlayerPrefs.SetFloat("IsCoinsFreeNow", isCoinsFreeNow);
            timerText.text = GetTime();
        }
        else
        {
            freeLabel.SetActive(true);
            videoButton.interactable = true;
            timerText.transform.parent.gameObject.SetActive(false);
        }
        // This is saved on every tick, so the next tick measures only the seconds since this one.
        LastTimeChecked = currentTime;
        PlayerPrefs.SetString("LastTimeCheckedFreeCoins", currentTime.ToString());
    }

    public string GetTime()
    {
        // Remaining seconds: a fraction of 0.5 leaves 15 seconds, shown as "AVAILABLE IN 0:00:15".
        float resSec = (1 - isCoinsFreeNow) * (60 * FreeCoinsCastSpeed);
        if (resSec <=0)
        {
            return "AVAILABLE IN 0:00:00";
        }
        return  "AVAILABLE IN " + Mathf.Floor(resSec / 60 / 60).ToString("0") + ":" + Mathf.Floor((resSec % 3600) / 60).ToString("00") + ":" + (resSec % 60).ToString("00");
    }
    public bool SpendCoins(int count)
    {
        // Spending is all or nothing: a count above the balance leaves it unchanged and returns
        // false.
        if (count<=coins)
        {
            coins -= count;
            PlayerPrefs.SetInt("PlayerCoins", coins);
            return true;
        }
        return false;
    }
    public void AddCoins(int count)
    {
        coins += count;
        PlayerPrefs.SetInt("PlayerCoins", coins);
    }
    public void OnWatchVideo()
    {
        // This only requests the ad; the reward is granted separately in AdsShowSuccesed.
        if (AdsController.Instance!=null)
        {
            AdsController.Instance.ShowRewardedVideos();
        }
    }
    public void AdsShowSuccesed()
    {
        // Grants coins only if the cooldown has finished, so a success during the cooldown gives
        // nothing.
        if (isCoinsFreeNow >=1)
        {
            isCoinsFreeNow = 0;
            AddCoins(20);
            PlayerPrefs.SetFloat("IsCoinsFreeNow",isCoinsFreeNow);
        }
    }
}
