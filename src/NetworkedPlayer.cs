/*
 * Drives one networked player avatar over Photon: the owning client reads input, moves along
 * position and rotation timelines and sends timed samples to every client, while remote copies
 * follow the timelines they receive. Create instantiates the avatar, asks the master client for a
 * spawn and broadcasts its look through SetUpPlayer. SetSpawn and Spawn place the owner's copy,
 * SpawnRPC places the remote copies, and Die hides the player and can request the next spawn.
 * Damage, telefrag and pickups are decided on the owner's copy and announced by RPC. Health and
 * shield are streamed through OnPhotonSerializeView, isAlive gates Update, and nextSpawnIndex and
 * nextSpawnPosition carry a pending spawn between the spawn methods.
 */
using UnityEngine;
using System.Collections;

public class NetworkedPlayer : Photon.PunBehaviour
{
	// Public variables
	public const float maxShield = 1.0f;
	/// <summary>
	/// Health runs from 0 to 1; RegenHealth clamps it at 1 and HitCheck sets it to 0 on a killing
	/// hit.
	/// </summary>
	public float health = 1.0f;
	/// <summary>
	/// Seconds after the last hit before the first regen step; each later step waits regenWait,
	/// shortened by 20% for every step already taken (see RegenHealth).
	/// </summary>
	private float initialRegenWait = 4f;
	private float regenWait = 2.5f;
	/// <summary>
	/// Health added per regen step. A player at 0.5 goes to 0.65, 0.8, 0.95, and the fourth step
	/// passes 1 and is clamped.
	/// </summary>
	private const float healthRegenIncrement = 0.15f;

	/// <summary>
	/// While above 0 it absorbs whole hits in HitCheck; a shield pickup sets it to 1.
	/// </summary>
	public float shield;

	public WeaponType weaponType;

	private const float aimIndicatorScaleSpeed = 10f;
	/// <summary>
	/// Seconds a weapon pickup lasts; the same value is passed to the health bar's pickup display.
	/// </summary>
	private const float pickupDuration = 10f;
	/// <summary>
	/// Minimum seconds between nextFire resets in InputMovement.
	/// </summary>
	private const float firePeriod = 0.15f;

	// Private variables
	private float lastHitTime;
	/// <summary>
	/// Regen steps taken since the last hit; each one makes the wait for the next step shorter.
	/// </summary>
	private int regenCount;

	// Constant default values
	private const string prefabPath = "Prefabs/NetworkedPlayer";

	// Synchronization constants
	protected const double inputDelay = 0.2;
	/// <summary>
	/// inputDelay is the timeline offset at which the owner schedules each new position and
	/// rotation; tickRate is both the gap between movement RPC batches and the minimum gap between
	/// animation trigger changes.
	/// </summary>
	protected const double tickRate = 0.1;
	/// <summary>
	/// Window after a fire reset during which the sent rotation leans 90% toward the rotation
	/// already scheduled.
	/// </summary>
	protected const float aimSmoothTime = 0.5f;

	// Max iterations in the collision resolution
	private const int maxAttempts = 4;

	// Layers that block movement
	private const int impassableLayer = 10;
	private const int platformLayer = 16;

	/// <summary>
	/// States chosen by PosePlayer and ComputeLegDirection; AnimTransition maps each one to an
	/// Animator trigger.
	/// </summary>
	protected enum AnimationState
	{
		IDLE,
		IDLE_SHOOT,
		WALK_LEFT_SHOOT,
		WALK_RIGHT_SHOOT,
		WALK_FORWARD_SHOOT,
		WALK_BACKWARD_SHOOT,
		RUN	
	}

	// Components
	[SerializeField] private GameObject spawnEffect;
	[SerializeField] private ParticleSystem shieldParticles;
	[SerializeField] private ParticleSystem healthParticles;
	[SerializeField] private GameObject gibsObject;
	[SerializeField] private GameObject aimIndicator;

	[SerializeField] private AudioClip startSound;
	[SerializeField] private AudioClip stopSound;
	
	[SerializeField] private Animation anim;

	[SerializeField] protected float walkSpeed = 1.5f;
	[SerializeField] protected float runSpeed = 3.0f;
	[SerializeField] protected SphereCollider sphereCollider;
	[SerializeField] protected FireEffect fireEffect;
	[SerializeField] private HealthBar healthBar;

	[SerializeField] private string attackAnim = string.Empty;
	[SerializeField] private string drawAnim = string.Empty;
	[SerializeField] private string walkAnim = string.Empty;

	/// <summary>
	/// Gates Update; Spawn sets it on the owner, SpawnRPC sets it on other clients, and Die clears
	/// it.
	/// </summary>
	public bool isAlive;
	protected bool isNew = true;

	/// <summary>
	/// Scale the aim indicator grows toward while shown, and the same scale with zero depth while
	/// hidden; both are filled in only by Create.
	/// </summary>
	private Vector3 aimIndicatorFullScale;
	private Vector3 aimIndicatorHiddenScale;

	/// <summary>
	/// Time-keyed samples: the owner writes entries at offset inputDelay, and Get(0) is read as the
	/// current target for position and body rotation.
	/// </summary>
	protected Timeline<Vector3> positionTimeline;
	protected Timeline<Quaternion> rotationTimeline;

	protected Body body;
	protected Head head;

	protected Vector3 moveDirection = Vector3.zero;

	// The player that is bound to the master client
	// and represents the camera target
	public static NetworkedPlayer myPlayer;

	/// <summary>
	/// Pending spawn point index from SetSpawn, or -1 when there is none; Spawn consumes it and
	/// GuaranteeSpawn reads -1 as no spawn arriving.
	/// </summary>
	private int nextSpawnIndex = -1;
	private Vector3 nextSpawnPosition = Vector3.zero;
	private Quaternion nextSpawnRotation = Quaternion.identity;

	/// <summary>
	/// Random tag of the latest weapon pickup, compared in WaitThenResetWeapon so an older timer
	/// can't cancel a newer pickup.
	/// </summary>
	private int applyPickupId;

	/// <summary>
	/// Spawns the networked prefab at the origin and configures only the instance returned here, so
	/// remote copies keep their field defaults. The spawn request goes to the master client only
	/// when this client owns the view. SetUpPlayer is buffered, so clients that join later also
	/// build the body and head. SendOutgoingCommands pushes the RPCs right away instead of at the
	/// next send cycle.
	/// </summary>
	public static NetworkedPlayer Create()
	{
		GameObject playerObj = PhotonNetwork.Instantiate( prefabPath, new Vector3(0f, 0f, 0f), Quaternion.identity, 0);
		
		NetworkedPlayer p = playerObj.GetComponent<NetworkedPlayer>();
		p.isNew = false;
		p.isAlive = false;

		p.fireEffect.isAuthority = true; // Fire effect always sets healthbar color locally

		p.aimIndicatorFullScale = p.aimIndicator.transform.localScale;
		p.aimIndicatorHiddenScale = new Vector3(p.aimIndicatorFullScale.x, p.aimIndicatorFullScale.y, 0f);

		if(p.photonView.isMine)
		{
			// Initial spawn
			Arena.Current().photonView.RPC("RequestSpawn", PhotonTargets.MasterClient, p.photonView.viewID);
			
			myPlayer = p;
		}

		p.photonView.RPC("SetUpPlayer", PhotonTargets.AllBuffered, Body.SelectedBodyId(), Head.SelectedHeadId(), 
		                 Body.SelectedBodySwatchId(), Head.SelectedHeadSwatchId(), BodyPart.SelectedSkinSwatchId());
		PhotonNetwork.SendOutgoingCommands();
		return p;
	}

	[PunRPC]
	protected void SetUpPlayer(string bodyId, string headId, int bodySwatchId, int headSwatchId, int skinSwatchId)
	{
		// Builds body and head from the sent ids and swatches, parents the head to the body's head
		// pivot and the body to this object. A head that overrides skin recolors the body with the
		// head's swatch color and flags the body to keep that color on start.
		body = Body.Create(bodyId);
		head = Head.Create(headId);
		
		body.ChangeSwatch(bodySwatchId);
		head.ChangeSwatch(headSwatchId);
		body.ChangeSkinSwatch(skinSwatchId);
		head.ChangeSkinSwatch(skinSwatchId);
		if(head.DoesOverrideSkin())
		{
			body.ChangeSkinColor(head.GetSwatchColor(headSwatchId));
			body.dontChangeSkinOnStart = true;
		}
		
		head.transform.parent = body.headPivot;
		body.transform.position = transform.position;
		body.transform.parent = transform;

		fireEffect.transform.parent = body.bodyPivot;

		// A player not yet spawned stays hidden, including a copy built from the buffered call on
		// a late joiner.
		if(!isAlive)
			Hide();

		if(UIManager.Instance() != null)
			UIManager.Instance().RefreshPlayerList(MatchManager.Instance().ScoresList());
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		// SpawnRPC and SetWeaponType are sent unbuffered, so a new client only learns where this
		// live player stands and which weapon it holds from this direct resend.
		if(isAlive && photonView.isMine)
		{
			photonView.RPC( "SpawnRPC", newPlayer, nextSpawnPosition, nextSpawnRotation);
			photonView.RPC( "SetWeaponType", newPlayer, (int) weaponType );
			PhotonNetwork.SendOutgoingCommands();
		}
	}
	
	public static void ResetMyPlayers()
	{
		// Only players owned by this client are reset, each to full health, no shield and the
		// standard weapon on all clients.
		NetworkedPlayer[] players = GameObject.FindObjectsOfType( typeof(NetworkedPlayer) ) as NetworkedPlayer[];
		foreach( NetworkedPlayer p in players )
		{
			if( p.photonView.isMine )
			{
				p.health = 1f;
				p.shield = 0f;
				p.photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Standard );
				p.healthBar.HideAllPickups();
				PhotonNetwork.SendOutgoingCommands();
			}
		}
	}

	[PunRPC]
	protected void ApplyPickup( int pickupType )
	{
		// Each weapon pickup stamps a new random tag before starting its timer. Example: Spread at
		// t=0 gets tag 412, then Spread again at t=5 gets tag 77. At t=10 the first timer sees 77
		// instead of 412 and does nothing, so the weapon reverts only when the second timer ends
		// at t=15.
		switch((PickupType) pickupType)
		{
		case PickupType.Health:
			health = 1f;
			break;
		case PickupType.Shield:
			shield = 1f;
			break;
		case PickupType.SpreadGun:
			applyPickupId = Random.Range(0, 1000);

			photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Spread );

			StartCoroutine(WaitThenResetWeapon(pickupDuration, WeaponType.Spread, applyPickupId));
			break;
		case PickupType.LaserGun:
			applyPickupId = Random.Range(0, 1000);

			photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Laser );

			StartCoroutine(WaitThenResetWeapon(pickupDuration, WeaponType.Laser, applyPickupId));
			break;
		case PickupType.NeedleGun:
			applyPickupId = Random.Range(0, 1000);

			photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Needle );

			StartCoroutine(WaitThenResetWeapon(pickupDuration, WeaponType.Needle, applyPickupId));
			break;
		}
		SoundManager.PlaySoundAt(GameSound.Gameplay_Pickup_Pickup, transform.position);
		healthBar.ShowPickup( (PickupType) pickupType, pickupDuration );
	}
	
	private IEnumerator WaitThenResetWeapon(float waitTime, WeaponType fromType, int apID)
	{
		yield return new WaitForSeconds(waitTime);
		
		// Reverts only if the weapon is still the one this timer was started for and no later
		// pickup replaced the tag.
		if( weaponType == fromType && applyPickupId == apID )
		{
			photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Standard );
			if(isAlive)
				SoundManager.PlaySoundAt(GameSound.Gameplay_Pickup_Expire, transform.position);
		}
	}
	
	[PunRPC]
	protected void SetSpawn( int spawnIndex, Vector3 position, Quaternion rotation, double t, double timeStamp )
	{
		// Only the owner acts. t is the requested delay plus RelativeTime for the message's
		// timestamp; zero or less spawns now, otherwise the spawn waits that many seconds.
		if(!photonView.isMine)
			return;
		t +=  positionTimeline.RelativeTime(timeStamp);

		nextSpawnIndex = spawnIndex;
		// Height is pinned at 0.5 whatever the spawn point's y.
		nextSpawnPosition = new Vector3(position.x, 0.5f, position.z);
		nextSpawnRotation = rotation;
		if(t <= 0)
			Spawn();
		else
			StartCoroutine(WaitAndSpawn((float)t));
	}

	// Internal Spawn fct called by coroutine
	protected virtual void Spawn()
	{
		// The pending index is consumed before any early return, so after a refused spawn
		// GuaranteeSpawn also sees -1.
		int spawnIndex = nextSpawnIndex;
		nextSpawnIndex = -1;

		// Spawning is refused outside the Play match state when a match manager exists, and for a
		// player already alive.
		if(MatchManager.Instance() != null && MatchManager.Instance().matchState != MatchManager.MatchState.Play)
			return;
		if(isAlive) return;
		
		// Every other player touching the spawn sphere is asked to run TelefragCheck on its
		// owner's client. The list keeps a player with several colliders from being asked more
		// than once.
		Collider[] colliders = Physics.OverlapSphere(nextSpawnPosition, sphereCollider.radius );

		System.Collections.Generic.List<NetworkedPlayer> telefraggedList = new System.Collections.Generic.List<NetworkedPlayer>();
		foreach(Collider collider in colliders)
		{
			NetworkedPlayer p = collider.gameObject.GetComponent<NetworkedPlayer>();
			if(p != null && p != this
			   && !telefraggedList.Contains(p))
			{
				p.photonView.RPC("TelefragCheck", p.photonView.owner, nextSpawnPosition, photonView.viewID, 0.0, PhotonNetwork.time);
				telefraggedList.Add(p);
			}
		}
		
		// The spawn point is marked used on all clients only when it came from SetSpawn; spawns
		// through GuaranteeSpawn leave the index at -1.
		if(spawnIndex != -1)
			Arena.Current().photonView.RPC("UseSpawn", PhotonTargets.All, spawnIndex);

		transform.position = nextSpawnPosition;
				
		Transform legsPivot = body.legsPivot;
		GameObject spawnEffectObj;

		Quaternion rot = nextSpawnRotation;

		// Head, body and legs all take the spawn rotation together.
		body.headPivot.rotation = rot;
		body.bodyPivot.rotation = rot;
		legsPivot.rotation = rot;
		
		// Legs face the same way as bodyPivot
		targetLegDirection = body.legsPivot.forward; // -> rotation
		
		// Fine to do this in the sync update in Update below
		photonView.RPC( "SpawnRPC", PhotonTargets.Others, nextSpawnPosition, nextSpawnRotation);
		photonView.RPC( "SetWeaponType", PhotonTargets.All, (int) WeaponType.Standard );
		
		PhotonNetwork.SendOutgoingCommands();
		
		// isAlive is set only after the spawn RPCs are queued; Update skips this player until
		// then.
		isAlive = true;
		
		PhotonNetwork.FetchServerTimestamp();
		
		// Both timelines are cleared and given two identical entries at -1 and 0, so samples from
		// the previous life are dropped.
		positionTimeline.Clear();
		positionTimeline.Set(-1, transform.position);
		positionTimeline.Set(0, transform.position);
		
		rotationTimeline.Clear();
		rotationTimeline.Set(-1, body.legsPivot.rotation);
		rotationTimeline.Set(0, body.legsPivot.rotation);
		
		health = 1f;
		shield = 0f;

		// Camera offsets and leg smoothing start from rest, and lastPos is set so the first
		// PosePlayer call sees no movement.
		moveOffset = attackOffset = Vector3.zero;

		moveDirection = Vector3.zero;
		lastPos = transform.position;
		
		if(UIManager.Instance() != null)
			UIManager.Instance().HideSpawnMessage();
		
		Show();
		
		SoundManager.PlaySoundAt(GameSound.Gameplay_Player_Spawn, transform.position);
		
		if(spawnEffect != null)
		{
			spawnEffectObj = Instantiate(spawnEffect, transform.position, transform.rotation) as GameObject;
			spawnEffectObj.transform.parent = transform;
		}

		// AI players get no capture shot.
		if(!(this is AIPlayer))
		{
			StartCoroutine(WaitThenCapture(1f));
		}
	}

	private IEnumerator WaitThenCapture(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		// The camera sits 2.5 units along the body's facing, turned by a random yaw of up to 10
		// degrees either way, and 2 units up, aimed 0.4 above the player's position.
		KillCaptureCamera.Capture(transform.position + (Quaternion.Euler(0, Random.Range(-10f, 10f), 0) * (body.bodyPivot.forward) ) * 2.5f + Vector3.up * 2f, transform.position + 0.4f * Vector3.up );
	}
	
	[PunRPC]
	protected void SetWeaponType( int wt )
	{
		weaponType = (WeaponType) wt;
		fireEffect.weaponType = weaponType;
	}
	
	[PunRPC]
	protected void SpawnRPC(Vector3 position, Quaternion rotation)
	{
		// The owner already placed itself in Spawn, so only remote copies set position and
		// rotation and reset their state here; every receiver, the owner included, then shows the
		// model.
		if(!photonView.isMine)
		{
			transform.position = position;
			
			Transform legsPivot = body.legsPivot;
			GameObject spawnEffectObj;
			
			Quaternion rot = rotation;
			body.headPivot.rotation = rot;
			body.bodyPivot.rotation = rot;
			legsPivot.rotation = rot;
			
			// Legs face the same way as bodyPivot
			targetLegDirection = body.legsPivot.forward; // -> rotation
			
			isAlive = true;
			
			positionTimeline.Clear();
			positionTimeline.Set(-1, transform.position);
			positionTimeline.Set(0, transform.position);
			
			rotationTimeline.Clear();
			rotationTimeline.Set(-1, body.legsPivot.rotation);
			rotationTimeline.Set(0, body.legsPivot.rotation);

			moveDirection = Vector3.zero;
			lastPos = transform.position;
			
			SoundManager.PlaySoundAt(GameSound.Gameplay_Player_Spawn, transform.position);
			
			if(spawnEffect != null)
			{
				spawnEffectObj = Instantiate(spawnEffect, transform.position, transform.rotation) as GameObject;
				spawnEffectObj.transform.parent = transform;
			}
		}
		
		Show();
	}
	
	[PunRPC]
	public void Die(bool respawn)
	{
		// Called on all clients, but only calls RequestSpawn if own player
		if(isAlive)
		{
			SoundManager.PlaySoundAt(GameSound.Gameplay_Player_Die, transform.position);
			DropGibs();
			DieStuff();
		}
		
		isAlive = false;
		
		// RequestSpawn returns at once on clients that don't own this player.
		if(respawn)
			RequestSpawn();
		
		fireEffect.StopEffect();
		Hide();
	}

	protected virtual void DieStuff()
	{
		AnimTransition(AnimationState.IDLE);
	}

	public void RequestSpawn()
	{
		// Asks the master client for a spawn point and starts a 2 second fallback in case no
		// SetSpawn comes back.
		if(!photonView.isMine) return;
		
		Arena.Current().photonView.RPC("RequestSpawn", PhotonTargets.MasterClient, photonView.viewID);
		PhotonNetwork.SendOutgoingCommands();

		StartCoroutine(GuaranteeSpawn());
	}

	private IEnumerator GuaranteeSpawn()
	{
		yield return new WaitForSeconds(2.0f);
		// If there is still no pending spawn index and the player is still dead after 2 seconds,
		// this client makes itself master client and picks a random spawn point. If none is found,
		// the last nextSpawnPosition is reused.
		if(nextSpawnIndex == -1 && !isAlive)
		{
			PhotonNetwork.SetMasterClient(PhotonNetwork.player);
			SpawnPoint spawnPoint = Arena.Current().RandomSpawnPoint();
			if(spawnPoint != null)
			{
				nextSpawnPosition = new Vector3(spawnPoint.transform.position.x, 0.5f, spawnPoint.transform.position.z);
				nextSpawnRotation = spawnPoint.Rotation();
			}
			Spawn();
		}
	}
	
	[PunRPC]
	protected virtual void HitCheck(float damage, Vector3 hitPosition, int shooterId, double hitTime, double timeStamp)
	{
		// Called on all clients but only hitting the hit player
		if(!photonView.isMine || !isAlive)
			return;
		
		// A live shield takes the whole hit, however large, and health is untouched; the shield
		// value can drop below zero.
		if(shield > 0)
		{
			shield -= damage;
			
			photonView.RPC( "DoShieldHit", PhotonTargets.All, hitPosition );
			PhotonNetwork.SendOutgoingCommands();
		}
		else
		{
			// In the tutorial the local player takes a tenth of the damage and, instead of dying,
			// is refilled to full with the regen effect.
			if(this == myPlayer && TutorialManager.inTutorial)
				damage *= 0.1f;
			
			health -= damage;
			lastHitTime = Time.time;
			// Resetting the hit time and the regen count restarts the 4 second wait before regen.
			regenCount = 0;
			
			if(health <= 0 && this == myPlayer && TutorialManager.inTutorial)
			{
				DoHealthRegen(transform.position);
				health = 1f;
			}
			else if(health <= 0)
			{
				health = 0;
				
				// respawn is true only with a match manager in the Play state and outside the
				// tutorial.
				photonView.RPC( "Die", PhotonTargets.All, MatchManager.Instance() != null && MatchManager.Instance().matchState == MatchManager.MatchState.Play && !TutorialManager.inTutorial);
								
				PhotonView shooter = PhotonView.Find(shooterId);
				if(shooter != null && MatchManager.Instance() != null)
				{
					// Kills by human shooters are credited to the shooter's owner; kills by AI
					// shooters are reported with no killer, and only in offline mode. This
					// object's type decides whether the victim counts as AI or Player.
					AIPlayer aiShooter = shooter.gameObject.GetComponent<AIPlayer>();
					if(aiShooter == null)
					{
						MatchManager.Instance().photonView.RPC("ReportKill", PhotonTargets.All, shooter.owner, photonView.owner, (this is AIPlayer) ? (int)KillType.AI : (int)KillType.Player);
					}
					else if( NetworkManagerTorrinex.IsInOfflineMode() )
					{
						MatchManager.Instance().photonView.RPC("ReportKill", PhotonTargets.All, null, photonView.owner, (this is AIPlayer) ? (int)KillType.AI : (int)KillType.Player);
					}
				}
				PhotonNetwork.SendOutgoingCommands();
			}
		}
	}

	[PunRPC]
	protected void DoShieldHit( Vector3 position )
	{
		// Particle count and the sound's extra argument scale with the remaining shield: a shield
		// of 0.5 emits 100 particles and passes 0.5 to the sound call.
		if( shieldParticles != null )
			shieldParticles.Emit( (int)(shield / maxShield * 200) );
		
		SoundManager.PlaySoundAt( GameSound.Gameplay_ShieldHit, position, shield / maxShield );
	}

	[PunRPC]
	protected void DoHealthRegen( Vector3 position )
	{
		if( healthParticles != null )
			healthParticles.Play();
		SoundManager.PlaySoundAt( GameSound.Gameplay_HealthRegen, position );
	}
		
	[PunRPC]
	protected void TelefragCheck(Vector3 fragPosition, int fraggerId, double fragTime, double timeStamp)
	{
		if(!photonView.isMine || !isAlive)
			return;
		
		// Ensure you get a fair telefrag time for remote players
		PhotonView fragger = PhotonView.Find(fraggerId);
		if(fragger == null)
			return;
		
		// LockTime and UnlockTime bracket the relative-time read and the Get, here and in the
		// timeline RPCs; keep them paired on every path after this point.
		positionTimeline.LockTime();
		
		fragTime += positionTimeline.RelativeTime(timeStamp);
		
		if( (fragPosition - positionTimeline.Get(fragTime) ).magnitude <= sphereCollider.radius )
		{		
			photonView.RPC("Die", PhotonTargets.All, true);
		}
		
		positionTimeline.UnlockTime();
	}

	[PunRPC]
	protected void StartFireEffect()
	{
		fireEffect.StartEffect();
	}
	
	[PunRPC]
	protected void StopFireEffect()
	{
		fireEffect.StopEffect();
	}
	
	private IEnumerator WaitAndSpawn(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Spawn();
	}
	
	protected virtual void DropGibs()
	{
		if(gibsObject == null)
			return;
		
		// Gibs take their colors from head and body, so SetUpPlayer must have run first.
		PlayerGibs gibs = (Instantiate(gibsObject, transform.position, transform.rotation) as GameObject).GetComponent<PlayerGibs>();
		gibs.SetColors(head.GetGibsColor(), body.GetGibsColor());
	}
	
	protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Writer and reader must keep the same order: health, then shield.
		if (stream.isWriting)
		{
			stream.SendNext(health);
			stream.SendNext(shield);
		}
		else
		{
			health = (float) stream.ReceiveNext();
			shield = (float ) stream.ReceiveNext();
		}
	}
	
	protected virtual void Awake()
	{
		// The player object survives scene loads.
		DontDestroyOnLoad(gameObject);

		// Two equal entries at -1 and 0 give the timelines a value to return before any movement
		// sample arrives.
		positionTimeline = new Timeline<Vector3>();
		positionTimeline.Set(-1, transform.position);
		positionTimeline.Set(0, transform.position);

		rotationTimeline = new Timeline<Quaternion>();
		rotationTimeline.Set(-1, transform.rotation);
		rotationTimeline.Set(0, transform.rotation);

		// The camera follows this player only on the owning client.
		if(photonView.isMine)
			GameObject.Find("MainCameraTarget").GetComponent<FollowPlayer>().SetPlayer(this);
	}

	[PunRPC]
	protected void SetTimelines(double pt, Vector3 pos, double rt, Quaternion rot, double timestamp)
	{
		// The owner's own samples are already in its local time and are stored as sent; on other
		// clients both times are shifted by RelativeTime for the sender's timestamp.
		if(photonView.isMine)
		{
			positionTimeline.Set(pt, pos);
			rotationTimeline.Set(rt, rot);
			return;
		}

		positionTimeline.LockTime();
		rotationTimeline.LockTime();

		pt += positionTimeline.RelativeTime(timestamp);
		rt += rotationTimeline.RelativeTime(timestamp);

		positionTimeline.Set(pt, pos);
		rotationTimeline.Set(rt, rot);

		rotationTimeline.UnlockTime();
		positionTimeline.UnlockTime();
	}

	[PunRPC]
	protected void SetPositionTimeline(double t, Vector3 pos, double timestamp)
	{
		if(photonView.isMine)
		{
			positionTimeline.Set(t, pos);
			return;
		}
		
		positionTimeline.LockTime();
		t += positionTimeline.RelativeTime(timestamp);
		positionTimeline.Set(t, pos);
		positionTimeline.UnlockTime();
	}

	[PunRPC]
	protected void SetRotationTimeline(double t, Quaternion rot, double timestamp)
	{
		if(photonView.isMine)
		{
			rotationTimeline.Set(t, rot);
			return;
		}
		
		rotationTimeline.LockTime();
		t += rotationTimeline.RelativeTime(timestamp);
		rotationTimeline.Set(t, rot);
		rotationTimeline.UnlockTime();
	}
	
    protected virtual void Update()
	{
		// Dead players do nothing. The owner regenerates and drives movement from input, other
		// clients follow the position timeline, and every client then poses the body.
		if(!isAlive) return;
		
		// Sync position and rotation for spawning player
		if(photonView.isMine) // is spawned?
		{
			RegenHealth();
			InputMovement();
		}
		else
			SyncedMovement();
		
		PosePlayer();
	}

	/// <summary>
	/// Disabling colliders as well as renderers keeps a dead or unspawned player out of hits and
	/// overlap checks such as the telefrag sphere.
	/// </summary>
	protected void Hide()
	{
		// Hide all renderers
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in rends)
			rend.enabled = false;
		
		// Disable all colliders
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
			col.enabled = false;
	}
	
	protected void Show()
	{
		// Show all renderers
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in rends)
			rend.enabled = true;
		
		// Enable all colliders
		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
			col.enabled = true;
		
		// Show also clears the pickup icons on the health bar.
		healthBar.HideAllPickups();
	}
	
	protected void RegenHealth()
	{
		// In the tutorial only the local player regenerates.
		if( this != myPlayer && TutorialManager.inTutorial )
			return;

		if(Time.time > lastHitTime + initialRegenWait && health < 1.0f)
		{
			// Step times count from the last hit: 4 s for the first step, then 2.5 × (1 − 0.2·i)
			// more for each earlier step i. With regenCount 2 the next step is due 4 + 2.5 + 2.0 =
			// 8.5 s after the hit.
			float nextRegenTime = lastHitTime + initialRegenWait;
			for(int i = 0; i < regenCount; i++)
				nextRegenTime += regenWait * (1f - 0.2f * i);


			if( Time.time > nextRegenTime )
			{
				health += healthRegenIncrement;

				regenCount++;
				photonView.RPC( "DoHealthRegen", PhotonTargets.All, transform.position );		
				PhotonNetwork.SendOutgoingCommands();
			}
		}
		// Reaching the cap resets regenCount, so after later damage the step spacing starts over.
		if(health > 1.0f)
		{
			health = 1.0f;
			regenCount = 0;
		}
	}
	
	/// <summary>
	/// Position at the previous PosePlayer call, used to measure movement per frame.
	/// </summary>
	protected Vector3 lastPos;
	/// <summary>
	/// Direction the legs turn toward each frame.
	/// </summary>
	protected Vector3 targetLegDirection;

	private AnimationState animationState;
	/// <summary>
	/// Time of the last animation trigger, used by the tickRate throttle in AnimTransition.
	/// </summary>
	private float lastStateChange;

	protected virtual void PosePlayer()
	{
		// Movement is measured from the actual displacement on the ground plane, so the same code
		// serves the owner and remote copies. A displacement under 0.01 units counts as standing.
		Vector3 lastMoveDirection = transform.position - lastPos;
		lastMoveDirection.y = 0f;
		if(lastMoveDirection.magnitude < 0.01f)
			lastMoveDirection = Vector3.zero;

		// Moves the smoothed direction 20% of the way toward the latest displacement each frame.
		moveDirection = Vector3.Lerp(moveDirection, lastMoveDirection, 0.2f);
		
		// The body faces the rotation timeline's current value, and the head stays aligned with
		// the body.
		body.bodyPivot.rotation = rotationTimeline.Get(0);
		body.headPivot.localRotation = Quaternion.identity;

		if(lastMoveDirection != Vector3.zero)
			targetLegDirection = ComputeLegDirection(moveDirection, body.bodyPivot.forward);
		else
		{
			if(fireEffect.IsPlaying())
				AnimTransition(AnimationState.IDLE_SHOOT);
			else
				AnimTransition(AnimationState.IDLE);
			targetLegDirection = body.bodyPivot.forward;
		}
		
		// The legs turn gradually: their forward vector moves at most 40 units per second toward
		// the target.
		body.legsPivot.forward = Vector3.MoveTowards(body.legsPivot.forward, targetLegDirection, 40.0f*Time.deltaTime);
		lastPos = transform.position;
	}

	protected Vector3 ComputeLegDirection(Vector3 moveVec, Vector3 aimVec)
	{
		// Cross(up, aim) points to the aim's right, so the signed angle is positive when moving to
		// the right of where the player aims. Example: aim (0,0,1) and move (1,0,0) give +90.
		// While firing that is a right strafe, and rotating the move by −90° about Y points the
		// legs along (0,0,1), the aim.
		Vector3 forward = aimVec;
		Vector3 subtractVec = Vector3.Cross(Vector3.up, forward);
		
		Vector3 moveForward = moveVec;

		float angle = Vector3.Angle(moveForward, forward);
		float sign = Mathf.Sign(Vector3.Dot(moveForward, subtractVec));

		float signedAngle = sign * angle;

		// Within 45 degrees of the aim the legs follow the move, whether or not the player is
		// firing.
		if(signedAngle >= -45.0f && signedAngle < 45.0f)
		{
			if(fireEffect.IsPlaying())
				AnimTransition(AnimationState.WALK_FORWARD_SHOOT);
			else
				AnimTransition(AnimationState.RUN);

			return moveVec;
		}
		else
		{
			// The legs strafe or backpedal only while firing: 45 to 135 is right, beyond ±135 is
			// backward with the legs opposite the move, and −135 to −45 is left. Without firing
			// the code falls through to running with the legs along the move.
			if(fireEffect.IsPlaying())
			{
				if(signedAngle >= 45.0f && signedAngle <= 135.0f)
				{
					AnimTransition(AnimationState.WALK_RIGHT_SHOOT);
					return Quaternion.Euler( new Vector3(0f, -90f, 0f) ) * moveVec;
				}
				else if(signedAngle > 135.0f || signedAngle < -135.0f)
				{
					AnimTransition(AnimationState.WALK_BACKWARD_SHOOT);
					return -moveVec;
				}
				else if(signedAngle < -45.0f && signedAngle >= -135.0f)
				{
					AnimTransition(AnimationState.WALK_LEFT_SHOOT);
					return Quaternion.Euler( new Vector3(0f, 90f, 0f) ) * moveVec;
				}
			}
		}

		AnimTransition(AnimationState.RUN);
		return moveVec;
	}

	protected void AnimTransition(AnimationState state)
	{
		// A request for the current state, or one made within tickRate of the last change, is
		// dropped rather than queued. PosePlayer asks again every frame, so the change lands once
		// the gap has passed.
		if(animationState == state)
			return;
		
		if(Time.time - lastStateChange < tickRate)
		{
			return;
		}

		// Triggers are set on the body's Animator; forward and backward shooting both use the walk
		// trigger.
		var animator = body.GetComponent<Animator>();
		switch(state)
		{
		case AnimationState.IDLE:
			animator.SetTrigger("idle");
			break;
		case AnimationState.IDLE_SHOOT:
			animator.SetTrigger("idleShoot");
			break;
		case AnimationState.WALK_FORWARD_SHOOT:
			animator.SetTrigger("walk");
			break;
		case AnimationState.WALK_BACKWARD_SHOOT:
			animator.SetTrigger("walk");
			break;
		case AnimationState.WALK_LEFT_SHOOT:
			animator.SetTrigger("walkLeft");
			break;
		case AnimationState.WALK_RIGHT_SHOOT:
			animator.SetTrigger("walkRight");
			break;
		case AnimationState.RUN:
			animator.SetTrigger("run");
			break;
		}

		animationState = state;
		lastStateChange = Time.time;
	}
	
	/// <summary>
	/// Remote copies snap straight to the timeline's current position, with no extra smoothing.
	/// </summary>
	protected void SyncedMovement()
	{
		// Hack because Unity initializes NetworkedPlayer
		// before GameManage updates lobbyObjects
		if(positionTimeline != null)
			transform.position = positionTimeline.Get(0);
	}

	/// <summary>
	/// nextFire is when aiming next resets the fire timer, lastUpdate is when the last movement RPC
	/// batch went out, and lastAim is when the last fire reset happened, used in rotation
	/// smoothing.
	/// </summary>
	protected float nextFire;
	protected float lastUpdate;
	protected float lastAim;
	private Vector3 delayedFire = Vector3.zero;
	
	private void InputMovement()
	{
		// X kills this player with respawn on all clients; Z sends the master client a kill report
		// with this player as killer and no victim. Both return before the timelines are locked.
		if(Input.GetKeyDown( KeyCode.X ) )
		{
			photonView.RPC( "Die", PhotonTargets.All, true );
			return;
		}

		if(Input.GetKeyDown( KeyCode.Z ) )
		{
			MatchManager.Instance().photonView.RPC("ReportKill", PhotonTargets.MasterClient, photonView.owner, null, (int)KillType.Player);
			PhotonNetwork.SendOutgoingCommands();
			return;
		}

		// Both timelines stay locked until the end of this method.
		positionTimeline.LockTime();
		rotationTimeline.LockTime();
		
		Vector2 aimInput = InputManager.AttackInput();
		if(aimInput != Vector2.zero)
		{
			if( !fireEffect.IsPlaying() )
				photonView.RPC( "StartFireEffect", PhotonTargets.All );

			// Aiming overrides any scheduled rotation: later entries are cleared and the aim
			// direction becomes the current facing.
			rotationTimeline.ClearFutures();
			rotationTimeline.Set(0, Quaternion.LookRotation(new Vector3(aimInput.x, 0f, aimInput.y), Vector3.up));

			if(Time.time > nextFire)
			{
				nextFire = Time.time + firePeriod;

				delayedFire = Vector3.zero;
				lastAim = Time.time;
			}

			// attackOffset is the unit aim direction that CameraOffset reads.
			attackOffset = new Vector3(aimInput.x, 0f, aimInput.y).normalized;
		}
		else if( fireEffect.IsPlaying() )
		{
			photonView.RPC( "StopFireEffect", PhotonTargets.All );
			attackOffset = Vector3.zero;
		}
		
		// The keyboard direction is normalized on its own and the analog input's unit vector is
		// then added, so using both at once can give a vector up to length 2.
		Vector3 moveVec = Vector3.zero;
		if(Input.GetKey(KeyCode.W))
			moveVec += Vector3.forward;
		if(Input.GetKey(KeyCode.S))
			moveVec += Vector3.back;
		if(Input.GetKey(KeyCode.D))
			moveVec += Vector3.right;
		if(Input.GetKey(KeyCode.A))
			moveVec += Vector3.left;

		moveVec.Normalize();

		Quaternion rotationQuat = Quaternion.identity;
		bool hasZeroMove = false;
		
 		if(InputManager.MoveInput() != Vector2.zero)
		{
			Vector3 inputMoveVec = new Vector3(InputManager.MoveInput().x , 0f , InputManager.MoveInput().y);
			inputMoveVec.Normalize();
			moveVec += inputMoveVec;
		}

		if(moveVec != Vector3.zero)
			moveOffset = moveVec;
		else
			moveOffset = Vector3.zero;
		
		// The indicator is hidden when not aiming or within the fire period. Otherwise it is
		// shown, plays the draw animation when it first appears, and grows toward full scale at 10
		// units per second.
		if( aimInput == Vector2.zero || Time.time <= nextFire)
		{
			aimIndicator.SetActive(false);
			aimIndicator.transform.localScale = aimIndicatorHiddenScale;
		}
		else
		{
			if( !aimIndicator.activeSelf )
			{
				anim.Play(drawAnim);
			}

			rotationQuat = Quaternion.LookRotation(new Vector3(aimInput.x, 0f, aimInput.y), Vector3.up);
			// hasZeroMove marks that the rotation came from the aim. Below, that rotation is then
			// sent on its own and only to other clients, while the owner keeps the one set here.
			hasZeroMove = true;

			rotationTimeline.ClearFutures();
			rotationTimeline.Set(0, rotationQuat);

			aimIndicator.SetActive(true);

			aimIndicator.transform.localScale = Vector3.MoveTowards( aimIndicator.transform.localScale, aimIndicatorFullScale, aimIndicatorScaleSpeed * Time.deltaTime );
		}

		// Every tickRate seconds the owner schedules its next position and rotation at inputDelay
		// on all clients.
		if(Time.time >= lastUpdate + tickRate)
		{
			// Firing slows movement to walkSpeed. Example: running forward at 3 puts moveTo 0.6
			// ahead; if the entry at inputDelay was 0.4 ahead, the average sends 0.5, which
			// smooths changes of direction.
			float moveSpeed = fireEffect.IsPlaying() ? walkSpeed : runSpeed;

			lastUpdate = Time.time;

			Vector3 lastMoveTo = positionTimeline.Get(inputDelay);
			Vector3 moveFrom = transform.position;
			Vector3 moveTo = moveFrom + moveVec * moveSpeed * 0.2f;

			Vector3 avgMoveTo = (lastMoveTo + moveTo) * 0.5f;



			Vector3 finalDiff = avgMoveTo - moveFrom;

			Quaternion lastRotation = rotationTimeline.Get(inputDelay);

			// Quaternion.Lerp leans toward the rotation already scheduled by 0.9 within
			// aimSmoothTime of a fire reset, by 0.7 when standing and by 0.3 when moving. When
			// standing the other end is the body's own rotation; when moving it is the direction
			// of travel.
			Quaternion modifiedEndRotation = Quaternion.Lerp( (moveVec == Vector3.zero) ? body.bodyPivot.rotation : Quaternion.LookRotation(finalDiff.normalized, Vector3.up), lastRotation, (Time.time < lastAim + aimSmoothTime) ? 0.9f : ((moveVec == Vector3.zero) ? 0.7f : 0.3f));

			bool collided = false;
			// Only hits on the two blocking layers count. When any lies on the path, the slide
			// position from ResolveCollision is sent, or the start position if it failed.
			RaycastHit[] hits = Physics.SphereCastAll(moveFrom, sphereCollider.radius, finalDiff.normalized, finalDiff.magnitude);

			var impassableHit = new System.Collections.Generic.List<RaycastHit>();
			foreach(RaycastHit hit in hits)
			{
				if(hit.collider.gameObject.layer == impassableLayer
				   || hit.collider.gameObject.layer == platformLayer)
				{
					impassableHit.Add(hit);
				}
			}
			if(impassableHit.Count>0)
			{
				collided = true;

				Vector3 newPos;
				bool resolved = ResolveCollision(moveFrom, avgMoveTo, new int[] {impassableLayer, platformLayer}, 0, out newPos);

				if(!hasZeroMove)
				{													
					if(resolved)
						photonView.RPC( "SetTimelines", PhotonTargets.All, inputDelay, newPos, inputDelay, modifiedEndRotation, PhotonNetwork.time);
					else
						photonView.RPC( "SetTimelines", PhotonTargets.All, inputDelay, moveFrom, inputDelay, modifiedEndRotation, PhotonNetwork.time);
				}
				else
				{
					if(resolved)
					{
						photonView.RPC( "SetPositionTimeline", PhotonTargets.All, inputDelay, newPos, PhotonNetwork.time);
						photonView.RPC( "SetRotationTimeline", PhotonTargets.Others, inputDelay, rotationQuat, PhotonNetwork.time);
					}
					else
					{
						photonView.RPC( "SetPositionTimeline", PhotonTargets.All, inputDelay, moveFrom, PhotonNetwork.time);
						photonView.RPC( "SetRotationTimeline", PhotonTargets.Others, inputDelay, rotationQuat, PhotonNetwork.time);
					}
				}
			}

			if(!collided)
			{
				if(!hasZeroMove)
					photonView.RPC( "SetTimelines", PhotonTargets.All, inputDelay, avgMoveTo, inputDelay, modifiedEndRotation, PhotonNetwork.time);
				else
				{
					photonView.RPC( "SetPositionTimeline", PhotonTargets.All, inputDelay, avgMoveTo, PhotonNetwork.time);
					photonView.RPC( "SetRotationTimeline", PhotonTargets.Others, inputDelay, rotationQuat, PhotonNetwork.time);
				}
			}

			PhotonNetwork.SendOutgoingCommands();
		}
		
		// The transform chases the timeline's current position at runSpeed, so the owner moves
		// smoothly between ticks.
		transform.position = Vector3.MoveTowards(transform.position, positionTimeline.Get(0), Time.deltaTime*runSpeed);
		
		NavMeshHit navHit;
		// With no NavMesh point within 3 units, the player dies and respawns.
		if(!NavMesh.SamplePosition(transform.position, out navHit, 3f, NavMesh.AllAreas))
		{
			photonView.RPC( "Die", PhotonTargets.All, true );
		}

		rotationTimeline.UnlockTime();
		positionTimeline.UnlockTime();
	}

	/// <summary>
	/// Slides a blocked move along the obstacle. One random blocking hit is taken, its point moved
	/// to the player's height and its normal flattened. The candidate lies 1.25 radii out from the
	/// hit along the normal, plus the remaining move length along the wall's tangent. If the
	/// candidate overlaps a blocking layer, the method retries toward it from the same start, and
	/// after maxAttempts tries it gives up with fromPos and false.
	/// </summary>
	protected bool ResolveCollision(Vector3 fromPos, Vector3 toPos, int[] layerMask, int attempt, out Vector3 newPos)
	{
		if(attempt >= maxAttempts)
		{
			newPos = fromPos;
			return false;
		}

		Vector3 moveVec = toPos - fromPos;
		RaycastHit[] hits = Physics.SphereCastAll(fromPos, sphereCollider.radius, moveVec.normalized, moveVec.magnitude);

		System.Collections.Generic.List<RaycastHit> newHits = new System.Collections.Generic.List<RaycastHit>();
		foreach(RaycastHit hit in hits)
		{
			foreach(int layerID in layerMask)
			{
				if(hit.collider.gameObject.layer == layerID)
				{
					newHits.Add(hit);
					break;
				}
			}
		}

		RaycastHit point = newHits[Random.Range(0, newHits.Count)];

		Vector3 hitPoint = new Vector3(point.point.x, transform.position.y, point.point.z);
		Vector3 hitNormal = new Vector3(point.normal.x, 0f, point.normal.z).normalized;		
		
		// Tangent perpendicular to the normal in the ground plane, scaled by how much of the move
		// runs along it. Example: normal (0,0,−1) and move (1,0,1)/√2 give the tangent (1,0,0)
		// scaled by about 0.71.
		Vector3 slidePlaneNormal = new Vector3(-hitNormal.z, 0f, hitNormal.x);
		float impactAngle = Vector3.Dot(moveVec.normalized, slidePlaneNormal);
		slidePlaneNormal *= impactAngle;
		
		Vector3 centerAtImpact = hitPoint + hitNormal * 1.25f * sphereCollider.radius;

		// Length of the move left after reaching the impact point, never negative.
		float slideDistance = Mathf.Max(0f, moveVec.magnitude - (centerAtImpact - fromPos).magnitude);

		bool isValid = true;
		newPos = centerAtImpact + slidePlaneNormal * slideDistance;
		foreach(Collider collider in Physics.OverlapSphere( centerAtImpact + slidePlaneNormal * slideDistance, sphereCollider.radius))
		{
			foreach(int layerID in layerMask)
			{
				if(collider.gameObject.layer == layerID)
				{
					isValid = false;
					break;
				}
			}
		}

		if(isValid)
		{
			return true;
		}
		
		// newPos is read as the next target before the recursive call writes it.
		return ResolveCollision(fromPos, newPos, layerMask, attempt + 1, out newPos);
	}

	/// <summary>
	/// With maxCameraOffset 5, aim alone gives a length of 5 along attackOffset, movement alone
	/// gives moveOffset × 2.5, and both together blend 85% toward the aim. Example: move (1,0,0)
	/// and aim (0,0,1) give (0.375, 0, 4.25).
	/// </summary>
	public Vector3 CameraOffset()
	{
		if(moveOffset == Vector3.zero)
			return attackOffset * maxCameraOffset;
		else if(attackOffset == Vector3.zero)
			return moveOffset * maxCameraOffset * 0.5f;
		else
		{
			return Vector3.Lerp(moveOffset * maxCameraOffset * 0.5f, attackOffset * maxCameraOffset, 0.85f);
		}
	}

	public Vector3 AttackOffset()
	{
		return attackOffset;
	}

	/// <summary>
	/// Set by InputMovement and read by CameraOffset and AttackOffset.
	/// </summary>
	Vector3 moveOffset = Vector3.zero;
	Vector3 attackOffset = Vector3.zero;

	[SerializeField] private float maxCameraOffset = 5.0f;
}
