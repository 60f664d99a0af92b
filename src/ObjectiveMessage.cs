/*
 * Shows an objective message that hides itself three seconds after each activation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ObjectiveMessage : MonoBehaviour 
{
    [SerializeField]
    private Text text;

    public void SetText(string msg)
    {
        text.text = msg;
    }

    void OnEnable()
    {
        StartCoroutine(WaitThenDisable());
    }

    IEnumerator WaitThenDisable()
    {
        yield return new WaitForSeconds(3);
        // Hiding the object lets the next activation restart the timer.
        gameObject.SetActive(false);
    }
}
