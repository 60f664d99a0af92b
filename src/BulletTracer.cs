using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A visual tracer. Cast decides the hit instantly by raycast. Update then only flies the tracer to
/// that point.
/// </summary>
public class BulletTracer : MonoBehaviour {

	[SerializeField]
	private LayerMask layerMask;
	[SerializeField]
	protected float speed = 1f;
	[SerializeField]
	protected float timeToLive = 3f; //the length of time the bullet should be in the scene
	[SerializeField]
	protected float damage = 0.1f; //the amount the bullet does
	[SerializeField]
	protected GameObject destroyEffect; //the effect for when the bullet 'destroys'
	[SerializeField]
	protected GameSound hitSound = GameSound.Gameplay_Player_Hurt;
	[SerializeField]
	private TrailRenderer trailRenderer;
	protected Job[] destroyJobs = new Job[3];
	protected float adjustedSpeed;
	public NetworkedPlayer shooter;
	private bool inUse;
	private Vector3 explosionPoint = Vector3.zero;
	private bool hitPlayer = false;
	private Plane endPlane;

	protected virtual void Start(){
		adjustedSpeed = speed;
		// Start a timer which will destroy the bullet after a set amount of
		// time.
		destroyJobs[0] = new Job( WaitThenDestroy( Mathf.Max( 3f, timeToLive ) ) );
		inUse = true;
		if(trailRenderer != null) {
			trailRenderer.enabled = true;
		}
	}

	protected virtual void Update(){
		Vector3 displacement = new Vector3(transform.forward.x * Time.deltaTime * adjustedSpeed, transform.forward.y  * Time.deltaTime * adjustedSpeed, transform.forward.z   * Time.deltaTime * adjustedSpeed);
		// endPlane faces along the flight direction through the hit point. GetSide turns true once
		// the next step would pass it. If Cast found no hit, endPlane is the default plane, so the
		// result depends on that default plane.
		if(adjustedSpeed != 0 && endPlane.GetSide(transform.position + displacement)) { //if our next displacement is hitting the ground or something, we stop there and explode
			ObjectPoolManager.CreatePooled( destroyEffect, explosionPoint, transform.rotation );
			transform.position = explosionPoint;
			destroyJobs[1] = new Job( WaitThenDestroy( timeToLive ) );
			// Zero speed stops the effect and sound from repeating on later frames.
			adjustedSpeed = 0f;
			if(hitPlayer) {
				SoundManager.PlaySoundAt(hitSound, explosionPoint, 0.5f);
			}
		} else{ // normal move
			transform.position += displacement;
		}
	}

	/// <summary>
	/// The ray length is speed * timeToLive, the farthest the tracer could travel. For example, 1 *
	/// 3 gives 3 units.
	/// </summary>
	public virtual void Cast(bool doesHit) {
		RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.forward, speed * timeToLive, layerMask);
		List<RaycastHit> sorted = new List<RaycastHit>();
		foreach(RaycastHit h in hits) { //Sort by distance, the hard way
			bool didInsert = false;
			for(int i = 0; i < sorted.Count; i++) {
				if(h.distance <= sorted[i].distance) {
					sorted.Insert(i, h);
					didInsert = true;
					break;
				}
			}
			if(!didInsert) {
				sorted.Add(h);
			}
		}
		if(sorted.Count > 0) { //return the closest one
			RaycastHit ray = sorted[0];
			if(doesHit) { //We only want actual bullets to damage, not moves like the CE
				NetworkedPlayer np = ray.collider.gameObject.GetComponent<NetworkedPlayer>();
				if(np != null && np != shooter) { //If our bullet collided with a different NetworkedPlayer, we check if it hit
					hitPlayer = true;
					// Damage is resolved by the victim's owner, who receives the shooter's view id
					// and the send time. The message is flushed at once to cut delay.
					np.photonView.RPC("HitCheck", np.photonView.owner, new object[] { damage, transform.position, shooter.photonView.viewID, 0.0, PhotonNetwork.time });
					PhotonNetwork.SendOutgoingCommands();
				} else { //block training shenanigans
					HologramEnemy he = ray.collider.gameObject.GetComponentInParent<HologramEnemy>();
					if(he != null) {
						he.Hit();
					}
				}
			}
			explosionPoint = ray.point;
			endPlane = new Plane(transform.forward, ray.point); //future enter checks will be doing a GetSide() on this plane to check for bounds
		} else { //used only for the CE
			// With no hit, the tracer flies on until timeToLive ends.
			destroyJobs[2] = new Job( WaitThenDestroy( timeToLive ) );
		}
	}

	protected IEnumerator WaitThenDestroy( float waitTime ){
		yield return new WaitForSeconds( waitTime );
		// The three jobs can all end here. inUse makes sure the pooled object is returned only
		// once.
		if(inUse)
		{
			if(trailRenderer != null) {
				trailRenderer.enabled = false;
			}
			ObjectPoolManager.DestroyPooled( gameObject );
			inUse = false;
			for(int i = 0; i < destroyJobs.Length; ++i ) {
				if(destroyJobs[i] != null) {
					destroyJobs[i].Kill();
				}
				destroyJobs[i] = null;
			}
		} 
		else
		{
			Debug.Log("Prevented possible null reference exception");
		}
	}
}
