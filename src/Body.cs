using UnityEngine;

public class Body : BodyPart {

	private const string defaultBodyId = "mcbody";

	// The head sits on headPivot; the aim turns bodyPivot, the walk turns legsPivot.
	public Transform headPivot;
	public Transform bodyPivot;
	public Transform legsPivot;

	/// <summary>
	/// A locked body is refused and the stored selection stays as it was.
	/// </summary>
	public override bool Select() {
		if (!unlocked)
			return false;

		PlayerPrefs.SetString("selectedBody", id);

		return true;
	}

	public static string SelectedBodyId() {
		if (PlayerPrefs.HasKey("selectedBody"))
			return PlayerPrefs.GetString("selectedBody");

		return defaultBodyId;
	}

	public static int SelectedBodySwatchId() {
		if (PlayerPrefs.HasKey("bodySwatch"))
			return PlayerPrefs.GetInt("bodySwatch");
		return 0;
	}

	public static void SetSelectedBodySwatch(int i) {
		PlayerPrefs.SetInt("bodySwatch", i);
	}

	public static Body Create(string id) {
		Body body = null;
		Object[] allBodies = Resources.LoadAll("Prefabs/BodyParts/Bodies", typeof(Body));

		foreach (Body objectBody in allBodies) {
			if (objectBody.id == id) {
				// Null if no body prefab has this id.
				body = GameObject.Instantiate(objectBody) as Body;
				break;
			}
		}

		Resources.UnloadUnusedAssets();

		return body;
	}

	public static void PopulateScrollView(Carousel c) {
		Object[] allBodies = Resources.LoadAll("Prefabs/BodyParts/Bodies", typeof(Body));

		foreach (Body objectBody in allBodies) {
			if (!objectBody.unlisted) {
				Body body = Body.Instantiate(objectBody) as Body;
				c.AddEntry(body);
			}
		}
	}
}
