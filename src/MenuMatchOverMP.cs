/*
 * End-of-match screen that scores the local player and pays out coins. Populate takes the
 * scoreboard in order and finds the entry for PhotonNetwork.player. It shows that player's stats
 * and coin breakdown, shows a rank badge based on the entry's list position, and chooses between
 * the reward and continue panels. OpenMenu refreshes the stored coin total and resets those
 * panels, except when returning from the loot menu. AcceptCoins adds the earned coins, doubled if
 * asked, to the "NumCoins" preference; coinsEarned carries the amount from Populate to
 * AcceptCoins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMatchOverMP : Menu {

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
    [SerializeField] private Text placeText;
    [SerializeField] private GameObject[] rankImages;

    /// <summary>
    /// Set by Populate; AcceptCoins may double it in place before paying it out.
    /// </summary>
    private int coinsEarned = 0;

    private static MenuMatchOverMP menu;

    /// <summary>
    /// Counts Populate calls for the interstitial check at the end of Populate.
    /// </summary>
    private int numOpens;

    protected override void Awake()
    {
        base.Awake();
        menu = this;
    }

    public static MenuMatchOverMP Instance()
    {
        return menu;
    }

    public void Populate(List<ScoreboardEntry> scores, bool allowPlayAgain = true, bool fullMatch = true)
    {
        // Rank is the 1-based position in scores, so list order decides placement. It advances for
        // every entry, not just the local player's.
        int rank = 1;
        foreach(GameObject obj in rankImages)
        {
            obj.SetActive(false);
        }

        // These defaults stay when the local player isn't in scores. coinsEarned then stays 0,
        // which leads to the continue panel.
        statsText.text = "Kills:\t0\nDeaths:\t0\nAI:\t0";
        coinsText.text = "0\n0\n0";
        coinsEarned = 0;
        totalCoinsText.text = coinsEarned.ToString();

        foreach (ScoreboardEntry s in scores)
        {
            if (s.player == PhotonNetwork.player)
            {
                statsText.text = "Kills:\t" + s.playerKills.ToString() + "\nDeaths:\t" + s.deaths.ToString() + "\nAI:\t" + s.aiKills.ToString() + (fullMatch ? "\nMatch Bonus" : string.Empty);
                // Coins are 3 per player kill, plus 10 minus deaths (floored at 0) only in a full
                // match, plus 1 per AI kill, plus a 10 full-match bonus. Example: 2 kills, 4
                // deaths and 5 AI kills in a full match give 6 + 6 + 5 + 10 = 27.
                int pk = s.playerKills * 3;
                int d = fullMatch ? 10 - s.deaths : 0;
                if(d < 0)
                {
                    d = 0;
                }
                int aik = s.aiKills;

                coinsText.text = pk.ToString() + "\n" + d.ToString() + "\n" + aik.ToString() + (fullMatch ? "\n10" : string.Empty);
                coinsEarned = pk + d + aik + (fullMatch ? 10 : 0);
                totalCoinsText.text = coinsEarned.ToString();

                // Any position beyond 3 shows the fourth badge and "4th".
                switch (rank)
                {
                    case 1:
                        rankImages[0].SetActive(true);
                        placeText.text = "1st";
                        break;
                    case 2:
                        rankImages[1].SetActive(true);
                        placeText.text = "2nd";
                        break;
                    case 3:
                        rankImages[2].SetActive(true);
                        placeText.text = "3rd";
                        break;
                    default:
                        rankImages[3].SetActive(true);
                        placeText.text = "4th";
                        break;
                }
            }
            rank++;
        }

        playerList.Populate(scores);
        playAgainButton.SetActive(allowPlayAgain);

        // The doubled amount is only displayed here; AcceptCoins(true) does the doubling.
        if (AdController.Instance().IsRewardedVideoAvailable())
        {
            rewardVidObj.SetActive(true);
            doubleCoinsText.text = string.Empty + coinsEarned * 2;
        }
        else
        {
            rewardVidObj.SetActive(false);
        }

        // With nothing earned, the reward panel is skipped and continue is shown directly.
        if(coinsEarned < 1)
        {
            CoinRewardObj.SetActive(false);
            ContinueObj.SetActive(true);
        }

        numOpens++;
        // numOpens % 1 is 0 for every integer, so an interstitial is requested on each call.
        if (numOpens % 1 == 0)
        {
            AdController.Instance().ShowInterstitialAd();
        }
    }

    public override void OpenMenu()
    {
        base.OpenMenu();

        // Hidden below 250 stored coins or once every part is unlocked. Only AcceptCoins turns the
        // button on.
        if (PlayerPrefs.GetInt("NumCoins") < 250 || BodyPart.AreAllUnlocked())
        {
            prizeButton.SetActive(false);
        }

        playerCoinsText.text = string.Empty + PlayerPrefs.GetInt("NumCoins");

        // Coming back from the loot menu leaves the panels as AcceptCoins set them, instead of
        // showing the reward panel again.
        if(MenusManager.lastMenu == MenuType.LOOT)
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

        // Coins are kept in PlayerPrefs under "NumCoins". The prize check below reads the updated
        // total.
        PlayerPrefs.SetInt("NumCoins", PlayerPrefs.GetInt("NumCoins") + coinsEarned);
        coinAnim.Play();
        CoinRewardObj.SetActive(false);

        // Uses the same 250 threshold as OpenMenu.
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
        // Does nothing when no MatchManager exists.
        MatchManager match = MatchManager.Instance();
        if (match != null)
            match.ChangeMatchState(MatchManager.MatchState.LoadLevel);
    }
}
