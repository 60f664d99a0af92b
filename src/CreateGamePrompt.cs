using System;
using UnityEngine;
using UnityEngine.UI;

public class CreateGamePrompt : MonoBehaviour {

	[SerializeField]
	private Text promptText;
	[SerializeField]
	private Toggle publicPrivateToggle;
	[SerializeField]
	private GameObject privateGameMessage;
	[SerializeField]
	private Dropdown capacityDropDown;
	[SerializeField]
	private Dropdown killsDropDown;
	private string gameName;
	private bool isPublic;
	private int[] levelCapacities;

	private static char[] nameChars = new char[]{
		'A','B','C','D','E','F','G','H','J','K','L','M','N','P','Q','R','S','T','U','V','W','X','Y','Z','2','3','4','5','6','7','8','9'
	};

	public void SetGameName(string name) {
		if(name == string.Empty) {
			SetRandomName();
		} else {
			// The filter is applied three times in a row.
			name = Crosstales.BadWord.MultiManager.ReplaceAll(name, Crosstales.BadWord.ManagerMask.BadWord, new string[] { "english", "_global", "iana" });
			name = Crosstales.BadWord.MultiManager.ReplaceAll(name, Crosstales.BadWord.ManagerMask.BadWord, new string[] { "english", "_global", "iana" });
			name = Crosstales.BadWord.MultiManager.ReplaceAll(name, Crosstales.BadWord.ManagerMask.BadWord, new string[] { "english", "_global", "iana" });
			// Spaces become underscores, and a 3-digit suffix from 100 to 999 is added before URL
			// escaping.
			gameName = name.Replace(" ", "_") + UnityEngine.Random.Range(100, 1000).ToString();
			gameName = WWW.EscapeURL(gameName);
		}
		SetText();
	}

	public void SetPublicPrivate(bool isPublic) {
		this.isPublic = isPublic;
		privateGameMessage.SetActive(!isPublic);
	}

	void OnEnable() {
		SetRandomName();
		publicPrivateToggle.isOn = true;
		SetPublicPrivate(true);
		levelCapacities = LevelManager.GetCapacities(LevelButton.selectedLevel);
		capacityDropDown.options.Clear();
		foreach(int i in levelCapacities) {
			capacityDropDown.options.Add(new Dropdown.OptionData(i + " Players"));
		}
		if(levelCapacities.Length > 1) {
			// With more than one capacity, the second is the default choice.
			capacityDropDown.value = 1;
		} else {
			capacityDropDown.value = 0;
		}
		killsDropDown.value = 0;
	}

	private void SetRandomName() {
		gameName = RandomName();
		SetText();
	}

	public static string RandomName() {
		string gName = string.Empty;
		for(int i = 0; i < 3; i++) {
			gName += nameChars[UnityEngine.Random.Range(0, nameChars.Length)];
		}
		gName += "-";
		for(int i = 0; i < 3; i++) {
			gName += nameChars[UnityEngine.Random.Range(0, nameChars.Length)];
		}
		return gName;
	}

	private void SetText() {
		promptText.text = "Launch game \"<color=#35FAD8FF>" + gameName + "</color>\"?";
	}

	public void Launch() {
		if(!PhotonNetwork.connectedAndReady || !PhotonNetwork.insideLobby) {
			ConnectivityPrompt.Show();
		} else {
			ConnectingPrompt.Show();
			//We want to have a kill limit for an actual game so we dont keep going forever, however, on devices with lower amounts of app memory
			//(Ahem iphone 5) this number can be detremental when dealing with the necessity to break out bricks and such
			//Each new kill increases memory usage in itself so we want to balance this according to how we plan on configuring levels
			//Given this, we are at 256 bricks on our larger levels, and doing 6 kills, at ~3 horizontal tiles each, is a viable primary setting.
			//We will create these kill limits to also supply the possibility of playing more kills, either on lower amounts of large (33+) players, or higher amounts of players
			//However, smaller levels will never support high kill counts, and the max counts to be supported are documented as such in Level.cs
			int killLimit = 6;
			switch(killsDropDown.value) {
				case 1: killLimit = 8; break;
				case 2: killLimit = 10; break;
				default: killLimit = 6; break;
			}
			// A capacity index past the list sends 0.
			NetworkManagerTorrinex.Instance().CreateAndJoinServer(gameName, isPublic, capacityDropDown.value < levelCapacities.Length ? levelCapacities[capacityDropDown.value] : 0, killLimit); 
		}
		// The dialog closes whether or not the launch went ahead.
		gameObject.SetActive(false);
	}
}
