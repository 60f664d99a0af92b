/*
 * Drives a computer-controlled player over Photon: the owning client runs the decision loop and
 * nav-mesh steering each frame, while other clients only replay synced movement. Create spawns the
 * networked prefab, turns off the NavMeshAgent's own position and rotation updates so the script
 * moves the transform itself, and asks the master client for a spawn. Behave picks a target,
 * nearby cover and a destination from the current AIState, then the movement method sets facing,
 * firing through RPCs, and the position taken from the agent. HitCheck and the HesitateLoop
 * coroutine switch AIState, and PosePlayer turns the stored bodyRotation and frame movement into
 * body and leg pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer : NetworkedPlayer
{
	/// <summary>
	/// Seconds a clear shot must be held before StartFireEffect is sent.
	/// </summary>
	[SerializeField]
	private float fireDelay = 2f;

	/// <summary>
	/// Degrees of aim wobble: Perlin noise near the 0..1 range is mapped to roughly
	/// -maxAimOffset..+maxAimOffset.
	/// </summary>
	[SerializeField]
	private float maxAimOffset = 30f;

	[SerializeField]
	private float aimOffsetChangeSpeed = 1f;

	[SerializeField]
	private float behaviour = 0.5f;

	/// <summary>
	/// Seconds between the target and cover scans in Behave.
	/// </summary>
	[SerializeField]
	private float thinkPeriod = 1;

	[SerializeField]
	private LineRenderer destLR;

	private NavMeshAgent navAgent;

	/// <summary>
	/// Time aiming at a clear target began; -1 means no current intent to fire.
	/// </summary>
	private float fireIntentStart = -1;

	private float nextMoveTime;

	private bool isStopped;

	/// <summary>
	/// Last roaming destination, compared with the agent's destination to tell when a new one must
	/// be chosen.
	/// </summary>
	private Vector3 roamTarget;

	/// <summary>
	/// Facing the body turns toward gradually; PosePlayer copies it onto the body pivot.
	/// </summary>
	private Quaternion bodyRotation = Quaternion.identity;


	/// <summary>
	/// Aggressive walks at the target, Timid seeks the far side of cover, Hesitant stands still.
	/// </summary>
	enum AIState
	{
		Aggressive,
		Timid,
		Hesitant
	}

	private AIState aiState;

	private float nextThink;
	private NetworkedPlayer target;
	private Collider nearestCover;

	private float timidEndTime;

	private float lastTargetSwitchTime;
	
	private const string prefabPath = "Prefabs/AIPlayer";

	/// <summary>
	/// Samples the nav mesh nearest the world origin with unlimited radius and all areas (-1),
	/// falling back to the origin if sampling fails. The instance starts dead until the master
	/// client answers RequestSpawn. SetUpPlayer is buffered so later joiners also receive it, and
	/// SendOutgoingCommands flushes both RPCs at once.
	/// </summary>
	public static NetworkedPlayer Create()
	{
		Vector3 pos = Vector3.zero;
		NavMeshHit navHit;
		if(NavMesh.SamplePosition(pos, out navHit, Mathf.Infinity, -1))
		{
			pos = navHit.position;
		}
	
		var go = PhotonNetwork.Instantiate(prefabPath, pos, Quaternion.identity, 0);
		var ai = go.GetComponent<AIPlayer>();
		ai.isNew = false;
		ai.isAlive = false;
		ai.fireEffect.isAuthority = true;
		ai.navAgent = go.GetComponent<NavMeshAgent>();
		ai.navAgent.updatePosition = ai.navAgent.updateRotation = false;
		NetworkedPlayer np = go.GetComponent<NetworkedPlayer>();
		if(np.photonView.isMine)
			Arena.Current().photonView.RPC("RequestSpawn", PhotonTargets.MasterClient, np.photonView.viewID);
		np.photonView.RPC("SetUpPlayer", PhotonTargets.AllBuffered, "aiBody", "aiHead", 0, 0, 0);
		PhotonNetwork.SendOutgoingCommands();
		return np;
	}

	public void WaitThenDestroy(float waitTime)
	{
		StartCoroutine(WaitThenDestroyCR(waitTime));
	}

	private IEnumerator WaitThenDestroyCR(float waitTime)
	{
	    yield return new WaitForSeconds(waitTime);
	    PhotonNetwork.Destroy(gameObject);  // destroy this object after x seconds
	}

	[PunRPC]
	override protected void HitCheck(float damage, Vector3 hitPosition, int shooterId, double hitTime, double timeStamp)
	{
		// Only the owning client applies hits, and never to a dead player.
		if (!photonView.isMine || !isAlive)
			return;

		base.HitCheck(damage, hitPosition, shooterId, hitTime, timeStamp);
		
		// A hit forces Timid for 4 seconds and turns on the shooter, subject to the same
		// one-second switch limit Behave uses.
		aiState = AIState.Timid;
		timidEndTime = Time.time + 4;

		PhotonView attackerView = PhotonView.Find(shooterId);
		if(attackerView != null && Time.time > lastTargetSwitchTime + 1)
		{
			target = attackerView.gameObject.GetComponent<NetworkedPlayer>();
			lastTargetSwitchTime = Time.time;
		}
	}

	#region overrides

	/// <summary>
	/// Sets up the timelines and hides the player until it spawns; HesitateLoop keeps running for
	/// the object's whole life.
	/// </summary>
	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		positionTimeline = new Timeline<Vector3>();
		rotationTimeline = new Timeline<Quaternion>();
 		Hide();

 		StartCoroutine(HesitateLoop());
	}

	void Start()
	{
	 	DieStuff();
	}

	/// <summary>
	/// Every 1 to 5 seconds the AI freezes as Hesitant for 0.5 to 1.5 seconds, then resumes as
	/// Timid; Behave raises Timid back to Aggressive once timidEndTime has passed.
	/// </summary>
	IEnumerator HesitateLoop()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(1f, 5f));
			aiState = AIState.Hesitant;
			yield return new WaitForSeconds(Random.Range(.5f, 1.5f));
			aiState = AIState.Timid;
		}
	}

	protected override void Update()
	{
		if (!isAlive)
			return;

		// Regen Health
		RegenHealth();	
		if (photonView.isMine)
		{
			AIMovement_NavAgentOnly();
		}
		else
		{
			SyncedMovement();
		}
		PosePlayer();
	}

	/// <summary>
	/// The agent's internal position is warped to the spawn point and its destination cleared to
	/// it, so it doesn't head back toward where it was before dying.
	/// </summary>
	protected override void Spawn()
	{
		base.Spawn();

		navAgent.enabled = true;
		navAgent.nextPosition = transform.position;
		navAgent.destination = transform.position;
	}

	protected override void DieStuff()
	{
		base.DieStuff();

		// navAgent is only assigned in Create, so instances made on other clients have none.
		if(navAgent != null)
			navAgent.enabled = false;
	}

	#endregion

	/// <summary>
	/// Chooses the destination for this frame from the target, the nearest cover, the health and
	/// the AIState; scans run only once per thinkPeriod.
	/// </summary>
	private void Behave()
	{
		if(target != null && !target.isAlive)
		{
			target = null;
		}

		List<NetworkedPlayer> targets = new List<NetworkedPlayer>();
		if(Time.time > nextThink)
		{
			foreach(var player in FindObjectsOfType(typeof(NetworkedPlayer)) as NetworkedPlayer[])
			{
				if(player == null || player == this || !player.isAlive)
					continue;
				// Only live players within 15 units are candidates.
				if((player.transform.position - transform.position).magnitude < 15)
					targets.Add(player);
			}
			if(targets.Count > 0)
			{
				NetworkedPlayer bestTarget = targets[0];
				float targetDist = (transform.position-bestTarget.transform.position).magnitude;
				// find closest player
				for(int i=1; i<targets.Count; i++)
				{
					float thisDist = (transform.position-targets[i].transform.position).magnitude;
					if(thisDist < targetDist)
					{
						bestTarget = targets[i];
						targetDist = thisDist;
					}
				}

				// check whether closest player is (significantly) closer than current target
				if(target == null || (transform.position - target.transform.position).magnitude > 2*targetDist)
				{
					if(Time.time > lastTargetSwitchTime + 1)
					{
						target = bestTarget;
						lastTargetSwitchTime = Time.time;
					}
				}
			}
			// nearestCover survives between scans, so a new collider with the Cover tag replaces
			// it only when closer, even if the old one is now outside the 10-unit radius.
			Collider[] covers = Physics.OverlapSphere(transform.position, 10f, 1<<10);
			foreach(Collider col in covers)
			{
				if(col.tag != "Cover")
					continue;

				if(nearestCover == null || (transform.position - col.transform.position).sqrMagnitude < (transform.position - nearestCover.transform.position).sqrMagnitude)
					nearestCover = col;
			}
			nextThink = Time.time + thinkPeriod;
		}

		if(aiState != AIState.Hesitant && aiState != AIState.Aggressive && Time.time > timidEndTime)
		{
			aiState = AIState.Aggressive;
		}

		// Health under 0.3 overrides every other state to Timid each frame.
		if(health < 0.3f)
			aiState = AIState.Timid;

		switch(aiState)
		{
			case AIState.Timid:
				if(target != null && nearestCover != null)
				{
					// Takes cover when the line to the target isn't blocked by the masked layer,
					// or at low health. The spot is 3 units past the cover on the side away from
					// the target: cover at (0,0,0) and target at (10,0,0) gives (-3,0,0).
					if(!Physics.Raycast(transform.position, (target.transform.position-transform.position).normalized, (transform.position-target.transform.position).magnitude, 1<<10) || health < 0.3f)
					{
						navAgent.destination = nearestCover.transform.position + (nearestCover.transform.position-target.transform.position).normalized*3;
						return;
					}
				}
				break;
			case AIState.Aggressive:
				if(target != null)
				{
					navAgent.destination = target.transform.position;
					return;
				}
				break;
			case AIState.Hesitant:
				navAgent.destination = transform.position;
				return;
		}

		// With no target, a new roam goal is chosen once the destination no longer matches
		// roamTarget or the agent has nothing left to step. Any pickup found comes first, at the
		// AI's own height. Otherwise a random offset from the int overload (-5..4 on each axis) is
		// snapped to the nav mesh.
		if(target == null)
		{
			if(roamTarget != navAgent.destination || transform.position == navAgent.nextPosition)
			{
				Pickup pickup = FindObjectOfType<Pickup>();
				if(pickup != null)
				{
					navAgent.destination = new Vector3(pickup.transform.position.x, transform.position.y, pickup.transform.position.z);
					roamTarget = navAgent.destination;
				}
				else
				{
					Vector3 candidate = transform.position + new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5));
					NavMeshHit navHit;
					if(NavMesh.SamplePosition(candidate, out navHit, Mathf.Infinity, -1))
					{
						navAgent.destination = new Vector3(navHit.position.x, candidate.y, navHit.position.z);
						roamTarget = navAgent.destination;
					}
				}
			}
		}
	}

	private void AIMovement()
	{
		// Does nothing until the tutorial has been done, except while the tutorial runs.
		if(!TutorialScreen.hasDoneTutorial && !TutorialManager.inTutorial)
			return;
		float offsetAngle = (Mathf.PerlinNoise(0, Time.time * aimOffsetChangeSpeed) * 2 - 1) * maxAimOffset; 

		// fix this things position according to NavAgent
		navAgent.nextPosition = transform.position;

		Behave();

		// lock timelines, we're going to record these for sending to other clients
		positionTimeline.LockTime();
		rotationTimeline.LockTime();

		// where we want to go
		Vector3 dir = navAgent.desiredVelocity.normalized;

		// slow down as we come close to our destination
		float dist = (navAgent.destination - transform.position).sqrMagnitude;
		// dist is squared; inside the threshold the direction is scaled down, e.g. a squared
		// distance of 1.5 against 3 halves it.
		float slowdownDist = (aiState == AIState.Aggressive) ? 8 : 3;
		if(dist < slowdownDist)
		{
			dist /= slowdownDist;
			dir *= dist;
		}

		// where we want to face (overrides body facing)
		Vector3 faceVector = new Vector3(dir.x, 0, dir.z);
		Quaternion faceRot = Quaternion.identity;
		bool hasFaceRot = false;

		Vector2 moveDir = Vector2.zero;
		if(target != null)
		{
			Vector3 toTarget = target.transform.position-transform.position;
			float dist2 = toTarget.magnitude;
			toTarget.y = 0;
			if(!Physics.Raycast(transform.position, toTarget.normalized, dist2, 1<<10) && dist2 < 10)
			{
				toTarget = Quaternion.Euler(0, offsetAngle, 0) * toTarget;
				moveDir = new Vector2(toTarget.x, toTarget.z).normalized;
			}

			faceRot = Quaternion.LookRotation(toTarget == Vector3.zero ? Vector3.forward : toTarget.normalized, Vector3.up);
			hasFaceRot = true;
		}


		if(moveDir != Vector2.zero)
		{
			if(fireIntentStart == -1)
			{
				fireIntentStart = Time.time;
			}
			if(Time.time > fireIntentStart + fireDelay && !fireEffect.IsPlaying())
			{
				photonView.RPC("StartFireEffect", PhotonTargets.All);
			}
			lastAim = Time.time;
		}
		else if(fireEffect.IsPlaying())
		{
			fireIntentStart = -1;
			photonView.RPC("StopFireEffect", PhotonTargets.All);
		}
		else if(fireIntentStart != -1)
		{
			fireIntentStart = -1;
		}

		// send update to other clients
		if( Time.time >= lastUpdate + tickRate )
		{
			// Moves at walk speed while firing or about to fire.
			float moveSpeed = fireEffect.IsPlaying() || fireIntentStart != -1 ? walkSpeed : runSpeed;
			lastUpdate = Time.time;

			// do things ourselves, drawing slightly behind so that we smooth a bit
			Vector3 p1 = positionTimeline.Get(inputDelay);
			Vector3 p2 = transform.position;
			Vector3 predictedP2 = p2+faceVector*moveSpeed*0.2f;
			// Sends the midpoint between the delayed timeline position and a 0.2-second
			// prediction, which smooths the path seen by other clients.
			Vector3 midP = (p1+predictedP2)*.5f;
			Vector3 movementVector = midP-p2;

			Quaternion r1 = rotationTimeline.Get(inputDelay);
			Quaternion r = Quaternion.Lerp(
				faceVector == Vector3.zero ?
					body.bodyPivot.rotation :
					Quaternion.LookRotation(movementVector.normalized, Vector3.up),
				r1,
				Time.time < lastAim + 0.5f ? 0.9f : (faceVector == Vector3.zero ? 0.7f : 0.3f));

			bool noClip = false;
			
			NavMeshHit navHit;
			if(NavMesh.Raycast(p1, midP, out navHit, -1))
				midP = new Vector3(navHit.position.x, midP.y, navHit.position.z);

			if(!noClip)
			{
				if(!hasFaceRot)
					photonView.RPC("SetTimelines", PhotonTargets.All, inputDelay, midP, inputDelay, r, PhotonNetwork.time);
				else
				{
					photonView.RPC("SetPositionTimeline", PhotonTargets.All, inputDelay, midP, PhotonNetwork.time);
					photonView.RPC("SetRotationTimeline", PhotonTargets.All, inputDelay, faceRot, PhotonNetwork.time);
				}
			}
			PhotonNetwork.SendOutgoingCommands();
		}

		// now we locally propagate forwards wrt latency
		transform.position = positionTimeline.Get(0);

		// done with timelines, reset
		rotationTimeline.UnlockTime();
		positionTimeline.UnlockTime();
	}


	/// <summary>
	/// Main owner-side movement: the agent steps toward its destination and its nextPosition is
	/// copied onto the transform. The body turns toward travel at 240 degrees a second, toward an
	/// aimed target at 180, and at 90 while firing.
	/// </summary>
	private void AIMovement_NavAgentOnly()
	{
		if(!TutorialScreen.hasDoneTutorial && !TutorialManager.inTutorial)
			return;

		float offsetAngle = (Mathf.PerlinNoise(0, Time.time * aimOffsetChangeSpeed) * 2 - 1) * maxAimOffset; 

		Behave();

		// where we want to go
		Vector3 dirRaw = navAgent.nextPosition-transform.position;
		float turnSpeed = 240;
		// A zero direction keeps the current facing, as LookRotation has no answer for it.
		Quaternion bodyRot = dirRaw == Vector3.zero ? bodyRotation : Quaternion.LookRotation(dirRaw.normalized, Vector3.up);

		navAgent.speed = runSpeed;
		if(target == null)
		{
			navAgent.speed = (walkSpeed+runSpeed)/2;
		}

		Vector2 moveDir = Vector2.zero;
		// if face target set facing
		if(target != null)
		{
			Vector3 toTarget = target.transform.position-transform.position;
			float dist2 = toTarget.magnitude;
			toTarget.y = 0;
			// A shot is clear when the target is within 10 units and no collider on the masked
			// layer blocks the line; the AI then walks and faces the noise-offset aim.
			if(!Physics.Raycast(transform.position, toTarget.normalized, dist2, 1<<10) && dist2 < 10)
			{
				toTarget = Quaternion.Euler(0, offsetAngle, 0) * toTarget;
				moveDir = new Vector2(toTarget.x, toTarget.z).normalized;
				navAgent.speed = walkSpeed;
				bodyRot = toTarget == Vector3.zero ? bodyRotation : Quaternion.LookRotation(toTarget.normalized, Vector3.up);
				turnSpeed = 180;
			}
			else if(dirRaw == Vector3.zero && toTarget != Vector3.zero)
			{
				bodyRot = Quaternion.LookRotation(toTarget.normalized, Vector3.up);
			}
		}

		// move and rotate body
		if(moveDir != Vector2.zero)
		{
			if(fireIntentStart == -1)
			{
				fireIntentStart = Time.time;
			}
			if(Time.time > fireIntentStart + fireDelay && !fireEffect.IsPlaying())
			{
				photonView.RPC("StartFireEffect", PhotonTargets.All);
			}
			lastAim = Time.time;
		}
		else if(fireEffect.IsPlaying())
		{
			fireIntentStart = -1;
			photonView.RPC("StopFireEffect", PhotonTargets.All);
		}
		else if(fireIntentStart != -1)
		{
			fireIntentStart = -1;
		}
		if(fireEffect.IsPlaying())
			turnSpeed = 90;

		transform.position = navAgent.nextPosition;
		// RotateTowards caps the turn per frame: 240 degrees a second at 60 frames a second is 4
		// degrees.
		bodyRotation = Quaternion.RotateTowards(bodyRotation, bodyRot, Time.deltaTime*turnSpeed);
	}

	/// <summary>
	/// Movement comes from the flat displacement since last frame; under 0.01 units counts as
	/// standing, and moveDirection eases 20% of the way to it each frame.
	/// </summary>
	protected override void PosePlayer()
	{
		// position body
		Vector3 newV = transform.position-lastPos;
		newV.y = 0;
		if(newV.magnitude < 0.01f)
			newV = Vector3.zero;
		moveDirection = Vector3.Lerp(moveDirection, newV, 0.2f);
		body.bodyPivot.rotation = bodyRotation;
		body.headPivot.localRotation = Quaternion.identity;

		// assign animation
		if(newV != Vector3.zero)
		{
			targetLegDirection = ComputeLegDirection(moveDirection, body.bodyPivot.forward);
		}
		else
		{
			if(fireEffect.IsPlaying()) AnimTransition(AnimationState.IDLE_SHOOT);
			else AnimTransition(AnimationState.IDLE);
			targetLegDirection = body.bodyPivot.forward;
		}

		body.legsPivot.forward = Vector3.MoveTowards(body.legsPivot.forward, targetLegDirection, 40*Time.deltaTime);

		lastPos = transform.position;
	}

	/// <summary>
	/// Resets the cover's renderers to white and clears cover and target so the next life rescans
	/// from scratch.
	/// </summary>
	protected override void DropGibs()
	{
		base.DropGibs();

		if(nearestCover != null)
		{
			Renderer[] renderers = nearestCover.gameObject.GetComponentsInChildren<Renderer>();
			foreach(var r in renderers)
			{
				r.material.color = Color.white;
			}
		}
		nearestCover = null;

		target = null;
	}
}
