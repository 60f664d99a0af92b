/*
 * Runs the single-player tutorial as one coroutine. Start closes menus, switches networking to
 * offline mode and creates a one-player room, and when Photon reports the room joined, the local
 * player is created and TutorialLoop starts as a Job. The loop advances by polling each frame on
 * whether prompt objects, the waypoint or spawned holograms are still active, so other UI ends
 * each step by deactivating them. The static inTutorial flag is true from Awake until OnDestroy,
 * and Quit kills the job, returns to the start menu, leaves the room and removes players before
 * loading an empty scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : Photon.PunBehaviour
{
    [SerializeField]
    private Text promptText;
    [SerializeField]
    private GameObject prompt1;
    [SerializeField]
    private GameObject prompt2;
    [SerializeField]
    private GameObject prompt3;
    [SerializeField]
    private GameObject prompt4;
    [SerializeField]
    private GameObject waypoint1;
    [SerializeField]
    private LineRenderer pathRenderer;
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private GameObject hologramEnemyPrefab;
    [SerializeField]
    private Transform hologramSpawn1;
    [SerializeField]
    private Transform hologramSpawn2;
    [SerializeField]
    private Transform hologramSpawn3;

    public static bool inTutorial = false;
    Job tutorialJob = null;
    /// <summary>
    /// Set only when the loop reaches its final prompt.
    /// </summary>
    public static bool hasDoneTutorial = false;

    void Awake()
    {
        inTutorial = true;
    }

    void Start()
    {
        MenusManager.Instance().CloseAllMenus();
        NetworkManagerTorrinex.Instance().EnterOfflineMode();

        // The rest of the setup waits for OnJoinedRoom; the flags ask for a hidden, closed room
        // with at most one player.
        PhotonNetwork.CreateRoom("Tutorial", false, false, 1);

        InputManager.Instance().Reset();

        Camera uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponentInChildren<Camera>();
        canvas.worldCamera = uiCam;
    }

    void OnDestroy()
    {
        inTutorial = false;
    }

    void Update()
    {
    }

    public override void OnJoinedRoom()
    {
        NetworkedPlayer.Create();
        // The reference is kept so Quit can stop the loop part way through.
        tutorialJob = new Job(TutorialLoop(), true);
    }

    IEnumerator TutorialLoop()
    {
        //Wait till first prompt hides
        prompt1.SetActive(true);
        while (prompt1.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        // Waits for the local player to be alive before reading its position for the path below.
        while (!NetworkedPlayer.myPlayer.isAlive)
        {
            yield return new WaitForEndOfFrame();
        }

        waypoint1.SetActive(true);
        promptText.text = "Move to waypoint";

        //Draw path to waypoint
        NavMeshPath path = new NavMeshPath();
        // Area mask -1 allows every NavMesh area; if no path is found the corner array is empty
        // and the renderer gets zero vertices.
        NavMesh.CalculatePath(NetworkedPlayer.myPlayer.transform.position, waypoint1.transform.position, -1, path);
        pathRenderer.SetVertexCount(path.corners.Length);
        for (int i = 0; i < path.corners.Length; i++)
        {
            // Each corner is raised one unit so the line is drawn above the ground.
            pathRenderer.SetPosition(i, path.corners[i] + Vector3.up);
        }
        pathRenderer.enabled = true;

        Vector3 lastPathStart = NetworkedPlayer.myPlayer.transform.position;

        while (waypoint1.activeSelf)
        {
            yield return new WaitForEndOfFrame();

            //Redraw path if we've moved far enough
            if (Vector3.SqrMagnitude(NetworkedPlayer.myPlayer.transform.position - lastPathStart) > 1.0f)
            {
                NavMesh.CalculatePath(NetworkedPlayer.myPlayer.transform.position, waypoint1.transform.position, -1, path);
                pathRenderer.SetVertexCount(path.corners.Length);
                for (int i = 0; i < path.corners.Length; i++)
                {
                    pathRenderer.SetPosition(i, path.corners[i] + Vector3.up);
                }
                lastPathStart = NetworkedPlayer.myPlayer.transform.position;
            }
        }

        //Remove path
        pathRenderer.SetVertexCount(0);
        pathRenderer.enabled = false;

        promptText.text = string.Empty;
        yield return new WaitForSeconds(0.1f);
        prompt2.SetActive(true);

        while (prompt2.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        promptText.text = "Shoot each practice enemy";

        //Spawn and wait to destroy holograms
        GameObject holo1 = Instantiate(hologramEnemyPrefab, hologramSpawn1.position, hologramSpawn1.rotation) as GameObject;
        GameObject holo2 = Instantiate(hologramEnemyPrefab, hologramSpawn2.position, hologramSpawn2.rotation) as GameObject;
        GameObject holo3 = Instantiate(hologramEnemyPrefab, hologramSpawn3.position, hologramSpawn3.rotation) as GameObject;

        // Continues only once all three holograms are inactive.
        while (holo1.activeSelf || holo2.activeSelf || holo3.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        promptText.text = string.Empty;
        yield return new WaitForSeconds(1.0f);

        prompt3.SetActive(true);
        while (prompt3.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        // Waits first for the AI to come alive and then for it to die, so the step does not end
        // before the AI has spawned.
        AIPlayer player = AIPlayer.Create() as AIPlayer;
        while (!player.isAlive)
        {
            yield return new WaitForEndOfFrame();
        }

        while (player.isAlive)
        {
            yield return new WaitForEndOfFrame();
        }

        SoundManager.PlaySound2D(GameSound.Gameplay_MatchEnd);
        yield return new WaitForSeconds(2.0f);

        hasDoneTutorial = true;

        // Persists completion as 1 under this key so it survives restarts.
        PlayerPrefs.SetInt("hasDoneTutorial2", 1);

        prompt4.SetActive(true);
        while (prompt4.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public void Quit()
    {
        // Null if the room was never joined, so the loop never started.
        if (tutorialJob != null)
        {
            tutorialJob.Kill();
        }

        MenusManager.Instance().OpenMenu(MenuType.START);
        PhotonNetwork.LeaveRoom();

        // Removes every NetworkedPlayer in the scene, the AI opponent included.
        NetworkedPlayer[] players = FindObjectsOfType<NetworkedPlayer>();
        for (int i = 0; i < players.Length; i++)
        {
            Destroy(players[i].gameObject);
        }

        Application.LoadLevel("Empty");
    }
}
