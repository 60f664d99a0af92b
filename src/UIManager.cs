/*
 * Drives the in-match HUD as a scene singleton set in Awake. It shows objective, waiting, ping,
 * spawn and place messages, heart indicators in offline mode, the player list, and kill and join
 * or leave reports that destroy themselves after killReportDuration. Button handlers end the
 * match, send invites, or force a respawn by having the local human player die through Photon
 * RPCs. Several methods check optional references for null and return without effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : Photon.PunBehaviour
{
    /// <summary>
    /// Seconds each kill or join/leave report stays before it is destroyed.
    /// </summary>
    private const float killReportDuration = 2.0f;
    private const float killReportSpacing = 40;
    private const float killReportSpeed = 10.0f;
    /// <summary>
    /// Minimum seconds between accepted respawn clicks.
    /// </summary>
    private const float minRespawnButtonPeriod = 3.0f;

    [SerializeField]
    private GameObject gameplayUI;
    [SerializeField]
    private KillReport killReportProto;
    [SerializeField]
    private LeaveJoinReport joinReportProto;
    [SerializeField]
    private LeaveJoinReport leaveReportProto;
    [SerializeField]
    private GameObject playerListScroll;
    [SerializeField]
    private PlayerList playerList;
    [SerializeField]
    private GameObject[] placeGraphics;
    [SerializeField]
    private GameObject waitingForPlayersObj;
    [SerializeField]
    private GameObject killReportList;
    [SerializeField]
    private GameObject connectionFailureObj;
    [SerializeField]
    private GameObject badPingObj;
    [SerializeField]
    private GameObject spawningMessageObj;
    [SerializeField]
    private ObjectiveMessage objectiveMessage;
    [SerializeField]
    private GameObject heartIndicators;


    List<KillReport> killReports;
    List<KillReport> killReportsToRemove;

    /// <summary>
    /// Set in Awake, so the most recently awakened UIManager is the one returned.
    /// </summary>
    static UIManager instance = null;

    float lastRespawnButtonTime = 0.0f;

    public static UIManager Instance()
    {
        return instance;
    }

    public void ShowObjectiveMessage(int targetKills)
    {
        objectiveMessage.gameObject.SetActive(true);
        // Offline matches are against the AI, so they get a fixed objective instead of a kill
        // target.
        if (NetworkManagerTorrinex.IsInOfflineMode())
        {
            objectiveMessage.SetText("Kill the enemy AI!");
        }
        else
        {
            objectiveMessage.SetText("First to " + targetKills.ToString() + " wins!");
        }
    }

    public void ShowGameplayUI()
    {
        gameplayUI.SetActive(true);
    }

	public void OnConnectionFail () {
        connectionFailureObj.SetActive(true);
        // Gives the failure message five seconds on screen before ending the match locally.
        StartCoroutine(WaitThenQuit(5.0f));

	}

    IEnumerator WaitThenQuit(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        MatchManager.Instance().LocalEndMatch(true);
    }

    public void ShowHidePingWarning(int ping)
    {
        if (badPingObj == null)
        {
            return;
        }

        // A ping of 251 or more shows the warning; 250 and below hides it.
        if (ping > 250)
        {
            badPingObj.gameObject.SetActive(true);
        }
        else
        {
            badPingObj.gameObject.SetActive(false);
        }
    }

    public void HideSpawnMessage()
    {
        spawningMessageObj.SetActive(false);
    }
    
	private void Awake ()
    {
        instance = this;
        killReports = new List<KillReport>();
		killReportsToRemove = new List<KillReport>();
	}
	
	private void Start ()
    {
        //Sort out which ui camera to use
        Camera uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponentInChildren<Camera>();
        Canvas canvas = GetComponentInChildren<Canvas>();
        canvas.worldCamera = uiCamera;

        // Hearts are kept only offline; online they are destroyed, which is why the heart methods
        // check for null.
        if (!NetworkManagerTorrinex.IsInOfflineMode() && heartIndicators != null)
        {
            Destroy(heartIndicators);
        }
	}

    /// <summary>
    /// Turns every heart child back on.
    /// </summary>
    public void ResetHeartIndicator()
    {
        if (heartIndicators == null)
        {
            return;
        }

        foreach (Transform child in heartIndicators.transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    public void SetHeartIndicator(int hearts)
    {
        if (heartIndicators == null)
        {
            return;
        }

        //Deactivate hearts
        foreach (Transform child in heartIndicators.transform)
        {
            if (child == heartIndicators.transform)
            {
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        //Reactivate based on number of hearts
        int i = 0;
        foreach (Transform child in heartIndicators.transform)
        {
            if (child == heartIndicators.transform)
            {
            }
            else
            {
                if (i < hearts)
                {
                    child.gameObject.SetActive(true);
                    i++;
                }
                else
                {
                    break;
                }
            }
        }

        return;
    }

    public void ShowWaitingForPlayers()
    {
        if (waitingForPlayersObj == null)
        {
            return;
        }

        waitingForPlayersObj.SetActive(true);
    }

    public void HideWaitingForPlayers()
    {
        if (waitingForPlayersObj == null)
        {
            return;
        }

        waitingForPlayersObj.SetActive(false);
    }

    public void ClosePlayerList()
    {
        playerListScroll.SetActive(false);
    }

    public void RefreshPlayerList(List<ScoreboardEntry> scores)
    {
        if (playerList.isActiveAndEnabled)
        {
            playerList.Populate(scores);
        }   
    }

    public void RefreshPlayerList(ScoreboardEntry score)
    {
        if (playerList.isActiveAndEnabled)
        {
            playerList.Refresh(score);
        }
    }

    void OnEnable()
    {
        // Copies any current kill reports into the removal list, then hides all place graphics.
        if (killReports != null && killReportsToRemove != null)
        {
            killReportsToRemove.Clear();
            foreach (KillReport report in killReports)
            {
                killReportsToRemove.Add(report);
            }
        }
        foreach (GameObject g in placeGraphics)
        {
            g.SetActive(false);
        }
    }

    [PunRPC]
    public void ReportKill(PhotonPlayer killer, PhotonPlayer killee, int killType)
    {
        // Incoming kill RPCs are ignored while this UI is inactive.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        //Create report
        KillReport report = Instantiate(killReportProto) as KillReport;
        report.transform.SetParent(killReportList.transform, false);
        // A missing player on either side is shown as "?", and the int is cast back to KillType.
        report.SetContents(killer != null ? killer.name : "?", killee != null ? killee.name : "?", (KillType)killType);

        //Destroy it after it's finished
        Destroy(report.gameObject, killReportDuration);
    }

    public void ReportLeaveJoin(PhotonPlayer player, bool join)
    {
        LeaveJoinReport report = Instantiate(join ? joinReportProto : leaveReportProto) as LeaveJoinReport;
        report.transform.SetParent(killReportList.transform, false);

        // Join and leave share the kill report list and lifetime.
        report.SetContents(player.name);

        Destroy(report.gameObject, killReportDuration);
    }

    public void ShowPlace(int place)
    {
        // Place is 1-based, so first place shows placeGraphics[0]; values outside the array show
        // nothing.
        place--;
        if (place >= 0 && place < placeGraphics.Length)
        {
            placeGraphics[place].SetActive(true);
        }
    }

    public void RespawnButtonClicked()
    {
        // Clicks within three seconds of the last accepted one are ignored; because the stamp
        // starts at 0, clicks in the first three seconds of play are ignored too.
        if (Time.time < lastRespawnButtonTime + minRespawnButtonPeriod)
        {
            return;
        }

        lastRespawnButtonTime = Time.time;

        SoundManager.PlaySound2D(GameSound.Menu_Forward);

        NetworkedPlayer[] players = FindObjectsOfType<NetworkedPlayer>();
        for (int i = 0; i < players.Length; i++)
        {
            // Only the first player owned by this client that is not an AI is respawned.
            if (players[i].photonView.owner == PhotonNetwork.player && !(players[i] is AIPlayer))
            {
                if (players[i].isAlive)
                {
                 // Death is reported to the master client only if the player was alive, so dead
                 // players are not counted twice.
                 MatchManager.Instance().photonView.RPC("ReportDeath", PhotonTargets.MasterClient, players[i].photonView.owner);
                }
                players[i].photonView.RPC("Die", PhotonTargets.All, true);
                // Sends the queued RPCs now instead of waiting for the next network update.
                PhotonNetwork.SendOutgoingCommands();
                break;
            }
        }
    }

    public void EndGameButtonClicked()
    {
        SoundManager.PlaySound2D(GameSound.Menu_Back);
        playerListScroll.SetActive(false);

        MatchManager.Instance().LocalEndMatch(true);
    }

    public void InviteButtonClicked()
    {
        // With no room there is nothing to invite to, so the click does nothing.
        if (PhotonNetwork.room != null)
        {
            InviteManager.Instance().SendInvites(PhotonNetwork.room.name);
        }
    }
}
