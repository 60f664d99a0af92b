using UnityEngine;
using static SceneKit;

/// <summary>
/// The match's prefabs: "Prefabs/NetworkedPlayer" and "Prefabs/AIPlayer", the tracers of the four
/// guns, their effects, the gibs and a pickup for each PickupType. Art is blank placeholders.
/// </summary>
public static class MatchPrefabs
{
	// Players are on a layer the tracers hit, as is the cover
	public const int PlayerLayer = 8, CoverLayer = 10;

	// One per PickupType, in its order: what an Arena spawns
	public static Pickup[] Pickups;

	public static void Register()
	{
		// The hit effect is pooled and lasts 0.5 s. The spawn effect below is not pooled and lasts
		// 1 s.
		GameObject hit = Effect("TracerHit", true, 0.5f);
		// FireEffect picks tracers by index in Player, so this order matters: standard, spread,
		// laser, needle. Their reaches are 20·0.75 = 15, 20·0.5 = 10, 40·0.5 = 20 and 8·0.5 = 4
		// units.
		GameObject[] tracers = {
			Tracer<BulletTracer>("StandardTracer", hit, 20f, 0.75f, 0.1f),
			Tracer<BulletTracer>("SpreadTracer", hit, 20f, 0.5f, 0.05f),
			Tracer<BulletTracer>("LaserTracer", hit, 40f, 0.5f, 0.15f),
			Tracer<NeedleTracer>("NeedleTracer", hit, 8f, 0.5f, 0.2f)
		};
		GameObject spawn = Effect("SpawnEffect", false, 1f);
		GameObject gibs = EngineHost.Prefab("PlayerGibs", go => go.AddComponent<PlayerGibs>()
			.Set("topGibs", new[] { Gib("HeadGib", go, 1.2f), Gib("TorsoGib", go, 0.8f) })
			.Set("bottomGibs", new[] { Gib("LeftLegGib", go, -0.3f), Gib("RightLegGib", go, 0.3f) }));

		System.Array types = System.Enum.GetValues(typeof(PickupType));
		// The array is filled by (int)type, so PickupType values must stay 0..n-1 with no gaps.
		Pickups = new Pickup[types.Length];
		foreach(PickupType type in types)
			Pickups[(int)type] = EngineHost.Prefab(type + "Pickup", go => {
				go.AddComponent<Pickup>().type = type;
				GameObject icon = Obj("Icon", go);
				Mesh("Mesh", icon);
				icon.AddComponent<HealEffect>().Set("speed", 3f);
			}).GetComponent<Pickup>();

		// Players are built after Pickups because the health bar makes one icon per entry of
		// Pickups.
		EngineHost.RegisterResource("Prefabs/NetworkedPlayer", Player<NetworkedPlayer>("NetworkedPlayer", tracers, gibs, spawn));
		EngineHost.RegisterResource("Prefabs/AIPlayer", Player<AIPlayer>("AIPlayer", tracers, gibs, spawn));
	}

	static GameObject Effect(string name, bool pooled, float after)
	{
		return EngineHost.Prefab(name, go => {
			go.AddComponent<ParticleSystem>();
			go.AddComponent<DestroyAfter>().Set("pooled", pooled).Set("after", after);
		});
	}

	// The ray of a BulletTracer reaches speed * life
	static GameObject Tracer<T>(string name, GameObject hit, float speed, float life, float damage) where T : BulletTracer
	{
		return EngineHost.Prefab(name, go => {
			// With layers 8 and 10 the mask is 256 | 1024 = 1280.
			go.AddComponent<T>().Set("layerMask", (LayerMask)((1 << PlayerLayer) | (1 << CoverLayer))).Set("speed", speed)
				.Set("timeToLive", life).Set("damage", damage).Set("destroyEffect", hit).Set("trailRenderer", go.AddComponent<TrailRenderer>());
			// Only the needle gets a Rigidbody (gravity off) and a 0.15 sphere collider.
			if(typeof(T) == typeof(NeedleTracer))
			{
				go.AddComponent<Rigidbody>().useGravity = false;
				go.AddComponent<SphereCollider>().radius = 0.15f;
			}
		});
	}

	static GameObject Gib(string name, GameObject parent, float offset)
	{
		// Offset moves a gib sideways and up together. The head gib at 1.2 sits at (1.2, 1.7,
		// 0.2), the left leg at -0.3 sits at (-0.3, 0.2, 0.2).
		GameObject gib = Obj(name, parent, new Vector3(offset, 0.5f + offset, 0.2f));
		gib.AddComponent<Rigidbody>();
		Mesh("Mesh", gib);
		return gib;
	}

	static GameObject Player<T>(string name, GameObject[] tracers, GameObject gibs, GameObject spawn) where T : NetworkedPlayer
	{
		return EngineHost.Prefab(name, go => {
			go.layer = PlayerLayer;
			go.AddComponent<PhotonView>();
			T player = go.AddComponent<T>();
			// At the collider's height: the guns' rays meet the other players and the cover
			FireEffect gun = Add<FireEffect>("Gun", go);
			gun.transform.localPosition = new Vector3(0f, 0f, 0.4f);
			gun.Set("standardTracerObject", tracers[0]).Set("spreadTracerObject", tracers[1]).Set("laserTracerObject", tracers[2])
				.Set("needleTracerObject", tracers[3]).Set("shooter", player);
			GameObject aim = Obj("AimIndicator", gun.gameObject, new Vector3(0f, -0.4f, 1.5f));
			aim.transform.localScale = new Vector3(0.3f, 1f, 3f);
			Mesh("Mesh", aim);
			aim.SetActive(false);

			HealthBar bar = Add<HealthBar>("HealthBar", go);
			bar.transform.localPosition = new Vector3(0f, 2f, 0f);
			GameObject[] icons = new GameObject[Pickups.Length];
			for(int i = 0; i < icons.Length; i++)
			{
				// Icon names follow PickupType, for example "IconHealth".
				icons[i] = Obj("Icon" + (PickupType)i, bar.gameObject, false);
				Mesh("Mesh", icons[i]);
			}
			bar.Set("player", (NetworkedPlayer)player).Set("healthBar", Mesh("Health", bar.gameObject).transform)
				.Set("shieldBar", Mesh("Shield", bar.gameObject).transform).Set("pickupIcons", icons);

			Animation anim = go.AddComponent<Animation>();
			anim.playAutomatically = false;
			// An empty 0.25 s clip, found through drawAnim by its name "Draw".
			anim.AddClip(new AnimationClip { length = 0.25f }, "Draw");
			player.Set("sphereCollider", go.AddComponent<SphereCollider>()).Set("fireEffect", gun).Set("healthBar", bar)
				.Set("aimIndicator", aim).Set("anim", anim).Set("drawAnim", "Draw").Set("gibsObject", gibs).Set("spawnEffect", spawn)
				.Set("shieldParticles", Add<ParticleSystem>("ShieldParticles", go)).Set("healthParticles", Add<ParticleSystem>("HealthParticles", go));
			if(player is AIPlayer)
			{
				// The AI stops at a fighting distance, inside its 10-unit aim range
				go.AddComponent<NavMeshAgent>().stoppingDistance = 4f;
				player.Set("destLR", Add<LineRenderer>("Destination", go));
			}
		});
	}
}
