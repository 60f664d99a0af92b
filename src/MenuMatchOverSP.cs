/*
 * End-of-match screen like MenuMatchOverMP, but it counts only AI kills and shows no rank.
 * Populate finds the local player's entry in scores, shows kills and coins, and chooses between
 * the reward and continue panels. OpenMenu refreshes the stored coin total. AcceptCoins adds the
 * earned coins to "NumCoins" and offers the prize button at 250 coins. Rematch also resets the
 * heart indicator before reloading the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMatchOverSP : Menu {

    public GameObject CoinRewardObj;
    public GameObject ContinueObj;
    [SerializeField] private Text statsText;
    [SerializeField] private Text coinsText;
    [SerializeField] private Text totalCoinsText;
    [SerializeField] private Text doubleCoinsText;
    [SerializeField] private Text playerCoinsText;
    [SerializeField] private Animation coinAnim;
    [SerializeField] private GameObject rewardVidObj;
    [SerializeField] private GameObject prizeButton;
    [SerializeField] private PlayerList playerList;
    [SerializeField] private GameObject playAgainButton;

    private int coinsEarned = 0;

    private static MenuMatchOverSP menu;

    private int numOpens;

    protected override void Awake()
    {
        base.Awake();
        menu = this;
    }

    public static MenuMatchOverSP Instance()
    {
        return menu;
    }

    public void Populate(List<ScoreboardEntry> scores, bool allowPlayAgain = true, bool fullMatch = true)
    {
        // These defaults stay if the local player isn't in scores, leaving coinsEarned at 0.
        statsText.text = "Kills:\t0";
        coinsText.text = "0";
        coinsEarned = 0;
        totalCoinsText.text = coinsEarned.ToString();

        foreach (ScoreboardEntry s in scores)
        {
            if (s.player == PhotonNetwork.player)
            {
                statsText.text = "Kills:\t" + s.aiKills.ToString() + (fullMatch ? "\nMatch Bonus" : string.Empty);
                // One coin per AI kill plus 10 for a full match. For example, 7 AI kills pay 17 in
                // a full match and 7 otherwise.
                int aik = s.aiKills;
                coinsText.text = aik.ToString() + (fullMatch ? "\n10" : string.Empty);
                coinsEarned = aik + (fullMatch ? 10 : 0);
                totalCoinsText.text = coinsEarned.ToString();
            }
        }

        playerList.Populate(scores);
        playAgainButton.SetActive(allowPlayAgain);

        // Only the doubled figure is displayed here; AcceptCoins(true) applies it.
        if (AdController.Instance().IsRewardedVideoAvailable())
        {
            rewardVidObj.SetActive(true);
            doubleCoinsText.text = string.Empty + coinsEarned * 2;
        }
        else
        {
            rewardVidObj.SetActive(false);
        }

        // Zero earnings skip the reward panel and go straight to continue.
        if (coinsEarned < 1)
        {
            CoinRewardObj.SetActive(false);
            ContinueObj.SetActive(true);
        }

        numOpens++;
        // numOpens % 1 is always 0, so an interstitial is requested on each call.
        if (numOpens % 1 == 0)
        {
            AdController.Instance().ShowInterstitialAd();
        }
    }

    public override void OpenMenu()
    {
        base.OpenMenu();

        // Hidden below 250 coins or when all parts are unlocked; only AcceptCoins shows it.
        if (PlayerPrefs.GetInt("NumCoins") < 250 || BodyPart.AreAllUnlocked())
        {
            prizeButton.SetActive(false);
        }

        playerCoinsText.text = string.Empty + PlayerPrefs.GetInt("NumCoins");

        // Returning from the loot menu keeps the panels as AcceptCoins left them.
        if (MenusManager.lastMenu == MenuType.LOOT)
        {
            return;
        }

        CoinRewardObj.SetActive(true);
        ContinueObj.SetActive(false);
    }

    public void AcceptCoins(bool doubled)
    {
        if (doubled)
        {
            coinsEarned *= 2;
            totalCoinsText.text = string.Empty + coinsEarned;
        }

        // The prize check below reads this updated total.
        PlayerPrefs.SetInt("NumCoins", PlayerPrefs.GetInt("NumCoins") + coinsEarned);
        coinAnim.Play();
        CoinRewardObj.SetActive(false);

        if (PlayerPrefs.GetInt("NumCoins") >= 250 && !BodyPart.AreAllUnlocked())
        {
            prizeButton.SetActive(true);
            Animation anim = prizeButton.GetComponent<Animation>();
            anim.Play();
        }
        else
        {
            prizeButton.SetActive(false);
        }

        ContinueObj.SetActive(true);
    }

    public void UpdateCoinUI()
    {
        playerCoinsText.text = string.Empty + PlayerPrefs.GetInt("NumCoins");
    }

    public void Rematch()
    {
        MatchManager match = MatchManager.Instance();
        // The heart indicator is reset only when a match exists, and before the level reload is
        // requested.
        if (match != null)
        {
            UIManager ui = UIManager.Instance();
            ui.ResetHeartIndicator();
            match.ChangeMatchState(MatchManager.MatchState.LoadLevel);
        }
    }
}
