/*
 * Shows a hold-both-buttons screen that counts down while both TutorialButtons are pressed and, on
 * finishing, marks the tutorial done, hides itself and shows the gameplay UI. Start calls
 * DidTutorial at once, so the screen deactivates on its first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreen : MonoBehaviour {

	[SerializeField]
	private TutorialButton leftButton;
	[SerializeField]
	private TutorialButton rightButton;
	[SerializeField]
	private Text countdownText;

    public static bool hasDoneTutorial = false;
    float timeToHold = 4.0f;

	void Start () {
        DidTutorial();
	}

    void DidTutorial()
    {
        TutorialScreen.hasDoneTutorial = true;
        gameObject.SetActive(false);
        UIManager.Instance().ShowGameplayUI();
    }

    void Update()
    {
        bool holding = leftButton.isPressed && rightButton.isPressed;
        if (holding)
        {
            // Counting from 4.0, the whole part drops to 3 on the first held frame and then to 2,
            // giving a short beep at each drop; at 1.0 or below the long beep plays and the screen
            // closes, so it takes about three seconds of holding.
            int oldTime = (int)timeToHold;
            timeToHold -= Time.deltaTime;
            int newTime = (int)timeToHold;
            if (timeToHold <= 1.0f)
            {
                SoundManager.PlaySound2D(GameSound.Tutorial_LongBeep);
                DidTutorial();
                return;
            }
            if (newTime != oldTime)
            {
                SoundManager.PlaySound2D(GameSound.Tutorial_ShortBeep);
            }
            countdownText.text = ((int)timeToHold).ToString();
        }
        else
        {
            // Releasing either button restarts the countdown from the full time.
            timeToHold = 4.0f;
            countdownText.text = string.Empty;
        }
    }
}
