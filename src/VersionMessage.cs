/*
 * Fetches a remote version text at Start and compares it with the local game version as floats,
 * keeping this message only when the remote version is higher and destroying it otherwise. The
 * object hides itself right after launching the check.
 */
using UnityEngine;
using System.Collections;

public class VersionMessage : MonoBehaviour
{
    void Start()
    {
        string checkURL = "http://www.studio.example/bbsg/version_and.txt";
        new Job(CheckVersion(checkURL));
        gameObject.SetActive(false);
    }

    IEnumerator CheckVersion(string checkURL)
    {
        WWW www = new WWW(checkURL);
        yield return www;

        float myVersion = 0.0f;
        float theirVersion = 0.0f;

        bool didParse = float.TryParse(NetworkManagerTorrinex.Instance().GameVersion(), out myVersion);
        // A text that fails to parse stays 0.0, so an unparsable remote value never exceeds a
        // non-negative local version and the message is destroyed.
        didParse &= float.TryParse(www.text, out theirVersion);

        Debug.Log(myVersion.ToString());
        Debug.Log(theirVersion.ToString());

        if (myVersion < theirVersion)
        {
            gameObject.SetActive(true);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
