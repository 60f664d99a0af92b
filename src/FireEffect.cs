/*
 * Spawns pooled bullet tracers from this object's position at a fixed rate while firing is on, and
 * picks the prefab, spread, period and gunshot sound by weaponType. StartEffect and StopEffect
 * only toggle isPlaying, and Update does the firing. The nextTracer time, shared by Update and
 * StopEffect, gates each shot. Every tracer gets the shooter and isAuthority before Cast is
 * called.
 */
using System;
using UnityEngine;

public class FireEffect : MonoBehaviour {
	[SerializeField]
	private GameObject standardTracerObject;
	
	[SerializeField]
	private float standardTracerPeriod = 0.2f;
	
	[SerializeField]
	private float standardSpreadAngle = 2;

	[SerializeField]
	private GameObject spreadTracerObject;
	
	[SerializeField]
	private float spreadTracerPeriod = 0.2f;
	
	/// <summary>
	/// Total yaw width in degrees of the spread fan, which is divided evenly across numSpreadShots.
	/// </summary>
	[SerializeField]
	private float speadOverallSpreadAngle = 2;
	
	[SerializeField]
	private int numSpreadShots = 6;
	
	[SerializeField]
	private float spreadIndividualSpreadAngle = 0.5f;

	
	[SerializeField]
	private GameObject laserTracerObject;
	
	[SerializeField]
	private float laserTracerPeriod = 0.2f;
	
	[SerializeField]
	private float laserSpreadAngle = 2;

	
	[SerializeField]
	private GameObject needleTracerObject;
	
	[SerializeField]
	private float needleTracerPeriod = 0.2f;
	
	[SerializeField]
	private float needleSpreadAngle = 2;
	
	[SerializeField]
	private NetworkedPlayer shooter;
	
	private bool isPlaying;

	public bool isAuthority;

	public WeaponType weaponType;


	public bool IsPlaying() {
		return isPlaying;
	}


	public void StartEffect() {
		isPlaying = true;
	}

	public void StopEffect() {
		isPlaying = false;
		// Clears any cooldown that is left, so a later StartEffect fires on the first frame whose
		// time passes the stop time.
		nextTracer = Time.time;
	}

	private float nextTracer;
	
	void Update() {
		if (isPlaying && Time.time > nextTracer) {
			// These defaults also apply when weaponType matches no case: no tracer spawns, but the
			// standard period and sound are still used.
			float tracerPeriod = standardTracerPeriod;

			GameSound sound = GameSound.Gameplay_GunShot_Standard;

			switch (weaponType) {
				case WeaponType.Standard:
					// The float overload of Random.Range includes both ends, so each Euler axis
					// jitters within plus or minus standardSpreadAngle degrees on top of the
					// muzzle rotation.
					GameObject instance = ObjectPoolManager.CreatePooled(standardTracerObject, transform.position, transform.rotation * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-standardSpreadAngle, standardSpreadAngle), UnityEngine.Random.Range(-standardSpreadAngle, standardSpreadAngle), UnityEngine.Random.Range(-standardSpreadAngle, standardSpreadAngle))));

					BulletTracer tracer = instance.GetComponent<BulletTracer>();
					tracer.shooter = shooter;
					tracer.Cast(isAuthority);
					break;
				case WeaponType.Spread:
					for (int i = 0; i < numSpreadShots; i ++) {
						// Shot i gets a yaw of (i/(n-1) - 0.5) * overall. With 6 shots and 2
						// degrees this gives -1, -0.6, -0.2, 0.2, 0.6 and 1. The yaw is applied
						// after the per-shot jitter, in the jittered frame, and needs at least two
						// shots to keep the divisor nonzero.
						GameObject spreadInstance = ObjectPoolManager.CreatePooled(spreadTracerObject, transform.position, transform.rotation * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-spreadIndividualSpreadAngle, spreadIndividualSpreadAngle), UnityEngine.Random.Range(-spreadIndividualSpreadAngle, spreadIndividualSpreadAngle), UnityEngine.Random.Range(-spreadIndividualSpreadAngle, spreadIndividualSpreadAngle))) * Quaternion.Euler(0, ((float)i / (numSpreadShots - 1) - 0.5f) * speadOverallSpreadAngle, 0));

						BulletTracer spreadTracer = spreadInstance.GetComponent<BulletTracer>();
						spreadTracer.shooter = shooter;
						spreadTracer.Cast(isAuthority);
					}
					tracerPeriod = spreadTracerPeriod;

					sound = GameSound.Gameplay_Gunshot_Spread;
					break;
				case WeaponType.Laser:
					GameObject laserInstance = ObjectPoolManager.CreatePooled(laserTracerObject, transform.position, transform.rotation * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-laserSpreadAngle, laserSpreadAngle), UnityEngine.Random.Range(-laserSpreadAngle, laserSpreadAngle), UnityEngine.Random.Range(-laserSpreadAngle, laserSpreadAngle))));

					BulletTracer laserTracer = laserInstance.GetComponent<BulletTracer>();
					laserTracer.shooter = shooter;
					laserTracer.Cast(isAuthority);

					tracerPeriod = laserTracerPeriod;

					sound = GameSound.Gameplay_Gunshot_Laser;
					break;
				case WeaponType.Needle:

					GameObject needleInstance = ObjectPoolManager.CreatePooled(needleTracerObject, transform.position, transform.rotation * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-needleSpreadAngle, needleSpreadAngle), UnityEngine.Random.Range(-needleSpreadAngle, needleSpreadAngle), UnityEngine.Random.Range(-needleSpreadAngle, needleSpreadAngle))));

					BulletTracer needleTracer = needleInstance.GetComponent<BulletTracer>();
					needleTracer.shooter = shooter;
					needleTracer.Cast(isAuthority);

					tracerPeriod = needleTracerPeriod;

					sound = GameSound.Gameplay_Gunshot_Needle;
					break;
			}
			
			// The next shot is timed from the current time, not from the previous deadline, so the
			// time since that deadline adds to each period.
			nextTracer = Time.time + tracerPeriod;

			// The sound plays once per volley, even when the spread weapon spawns several tracers.
			SoundManager.PlaySoundAt(sound, transform.position, 1f);
		}
		
	}
}
