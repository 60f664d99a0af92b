using UnityEngine;
using static SceneKit;

/// <summary>
/// The heads and bodies under "Prefabs/BodyParts": the default parts, the AI's (unlisted) and the
/// unlockable ones. Their art is blank placeholders: a renderer for each tinted piece.
/// </summary>
public static class BodyPartPrefabs
{
	static readonly ColorSwatch[] plain = { ColorSwatch.WHITE, ColorSwatch.CHARCOAL, ColorSwatch.BLUE, ColorSwatch.RED };
	static readonly ColorSwatch[] bright = { ColorSwatch.HOTPINK, ColorSwatch.HOTBLUE, ColorSwatch.GREEN, ColorSwatch.YELLOW };

	public static void Register()
	{
		HeadPrefab("mchead", plain, false, false);
		// The AI's parts are unlisted and have a single swatch.
		HeadPrefab("aiHead", new[] { ColorSwatch.A_RED }, true, false);
		HeadPrefab("knightHead", plain, false, false);
		HeadPrefab("robotHead", bright, false, false);
		HeadPrefab("catHead", bright, false, false);
		// The alien head is the only one that sets skinOverride.
		HeadPrefab("alienHead", new[] { ColorSwatch.GREEN, ColorSwatch.AQUA, ColorSwatch.A_PURPLE }, false, true);

		BodyPrefab("mcbody", plain, false);
		BodyPrefab("aiBody", new[] { ColorSwatch.A_RED }, true);
		BodyPrefab("knightBody", plain, false);
		BodyPrefab("robotBody", bright, false);
		BodyPrefab("ninjaBody", new[] { ColorSwatch.BLACK, ColorSwatch.A_BLUE }, false);
		BodyPrefab("spaceBody", bright, false);
	}

	/// <summary>
	/// Heads and bodies share this setup: one "Colored" and one "Skin" renderer under the root, the
	/// swatch list and an Animator.
	/// </summary>
	static void Part(BodyPart part, string id, ColorSwatch[] swatches, bool unlisted, GameObject root)
	{
		part.Set("id", id).Set("swatch", swatches)
			.Set("colorObjs", new Renderer[] { Mesh("Colored", root) })
			.Set("skinObjs", new Renderer[] { Mesh("Skin", root) });
		part.unlisted = unlisted;
		root.AddComponent<Animator>();
	}

	static void HeadPrefab(string id, ColorSwatch[] swatches, bool unlisted, bool skinOverride)
	{
		GameObject prefab = EngineHost.Prefab(id, root => {
			Head head = root.AddComponent<Head>();
			Part(head, id, swatches, unlisted, root);
			head.Set("skinOverride", skinOverride);
		});
		// The id is the prefab's name, the part's id and the last segment of its resource path, so
		// those three always match.
		EngineHost.RegisterResource("Prefabs/BodyParts/Heads/" + id, prefab);
	}

	static void BodyPrefab(string id, ColorSwatch[] swatches, bool unlisted)
	{
		GameObject prefab = EngineHost.Prefab(id, root => {
			Body body = root.AddComponent<Body>();
			Part(body, id, swatches, unlisted, root);
			body.legsPivot = Obj("Legs", root).transform;
			body.bodyPivot = Obj("Torso", root, new Vector3(0f, 0.5f, 0f)).transform;
			// The neck is a child of the torso, so the head follows it. It sits 1 unit above the
			// root (0.5 + 0.5).
			body.headPivot = Obj("Neck", body.bodyPivot.gameObject, new Vector3(0f, 0.5f, 0f)).transform;
		});
		EngineHost.RegisterResource("Prefabs/BodyParts/Bodies/" + id, prefab);
	}
}
