using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules carried by the game's own classes: the timeline, the pool's reuse, the game name's mask.
[Collection("World")]
public class OwnClassesTests
{
	[Fact]
	public void TimelineInterpolatesHoldsEndsAndFollowsNow()
	{
		EngineHost.Reset(Path.GetTempFileName());
		EngineHost.Wait(1f);
		Timeline<Vector3> line = new Timeline<Vector3>();

		line.LockTime();
		line.Set(-1, Vector3.zero);
		line.Set(0, new Vector3(10f, 0f, 0f));
		line.Set(1, new Vector3(20f, 0f, 0f));
		Assert.Equal(5f, line.Get(-0.5).x, 3);
		Assert.Equal(15f, line.Get(0.5).x, 3);
		Assert.Equal(0f, line.Get(-3).x, 3);
		Assert.Equal(20f, line.Get(4).x, 3);
		Assert.Equal(0.25, line.RelativeTime(PhotonNetwork.time + 0.25), 6);
		line.UnlockTime();

		// Keys stay where they were set in time: half a second later "now" reads 15
		EngineHost.Wait(0.5f);
		Assert.Equal(15f, line.Get(0).x, 1);

		// The key still ahead goes; the last one before now is held
		line.ClearFutures();
		Assert.Equal(10f, line.Get(1).x, 3);
	}

	[Fact]
	public void TimelineTurnsQuaternionsHalfway()
	{
		EngineHost.Reset(Path.GetTempFileName());
		Timeline<Quaternion> line = new Timeline<Quaternion>();
		line.LockTime();
		line.Set(0, Quaternion.identity);
		line.Set(1, Quaternion.Euler(0f, 90f, 0f));
		Vector3 half = line.Get(0.5) * Vector3.forward;
		Assert.Equal(half.x, half.z, 3);
		Assert.True(half.x > 0.5f);
	}

	[Fact]
	public void ReturnedTracerIsReusedAndFliesAndHitsLikeANewOne()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject prefab = EngineHost.Prefab("Tracer", go =>
		{
			go.AddComponent<BulletTracer>().Set("speed", 10f).Set("timeToLive", 1f).Set("layerMask", (LayerMask)(-1));
		});
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(5f, 0f, 0f);
		wall.AddComponent<BoxCollider>();
		Quaternion right = Quaternion.LookRotation(Vector3.right);

		GameObject first = Shoot(prefab, Vector3.zero, right);
		EngineHost.Wait(1f);
		Assert.Equal(4.5f, first.transform.position.x, 1);	// stopped at the wall's face
		EngineHost.Wait(1.5f);
		Assert.False(first.activeSelf);						// back in the pool

		// Reused: it flies again and, with nothing in the way this time, past the old hit
		GameObject second = Shoot(prefab, new Vector3(0f, 0f, 10f), right);
		Assert.Same(first, second);
		Assert.True(second.activeSelf);
		EngineHost.Wait(0.8f);
		Assert.True(second.transform.position.x > 6f);
		EngineHost.Wait(1f);
		Assert.False(second.activeSelf);

		// And it hits again
		GameObject third = Shoot(prefab, new Vector3(-2f, 0f, 0f), right);
		Assert.Same(first, third);
		EngineHost.Wait(1f);
		Assert.Equal(4.5f, third.transform.position.x, 1);
	}

	private static GameObject Shoot(GameObject prefab, Vector3 from, Quaternion rotation)
	{
		GameObject go = ObjectPoolManager.CreatePooled(prefab, from, rotation);
		go.GetComponent<BulletTracer>().Cast(false);
		return go;
	}

	[Fact]
	public void GameNameHasItsBadWordsMasked()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject obj = SceneKit.Obj("CreateGamePrompt", null, false);
		CreateGamePrompt prompt = obj.AddComponent<CreateGamePrompt>();
		Text text = SceneKit.Label("PromptText", obj);
		prompt.Set("promptText", text)
			.Set("publicPrivateToggle", SceneKit.Add<Toggle>("PublicToggle", obj))
			.Set("privateGameMessage", SceneKit.Obj("PrivateMessage", obj))
			.Set("capacityDropDown", SceneKit.Add<Dropdown>("Capacity", obj))
			.Set("killsDropDown", SceneKit.Add<Dropdown>("Kills", obj));
		obj.SetActive(true);

		prompt.SetGameName("Stupid cats and a NOOB");
		string shown = System.Uri.UnescapeDataString(text.text);
		Assert.Contains("******_cats_and_a_****", shown);
		Assert.DoesNotContain("tupid", shown);
	}
}
