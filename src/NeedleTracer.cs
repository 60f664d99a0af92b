/*
 * Homing projectile that steers toward the nearest visible living player other than its shooter.
 * Update re-picks a target every 0.1 s, turns toward it at up to 360 degrees per second and moves
 * forward at adjustedSpeed. After a hit, Update does nothing. OnCollisionEnter handles hitting
 * layer 10 or another player, and sends a HitCheck RPC to the victim's owner only when Cast set
 * doesHit. Cast needs shooter already set, since it disables collisions with the shooter's
 * collider.
 */
using UnityEngine;

public class NeedleTracer : BulletTracer
{
    private const float targetAcquirePeriod = 0.1f;
    private bool didHit = false;
    private bool doesHit = false;
    private NetworkedPlayer target = null;
    private float nextHitTargetAcquire = 0.0f;
    Vector3 lastPos = Vector3.zero;
    /// <summary>
    /// While true, candidates up to 85 degrees off the horizontal heading qualify. Once a target is
    /// found the cone narrows to 60 degrees.
    /// </summary>
    private bool firstTarget = true;

    /// <summary>
    /// Resets the flight state so each run starts untargeted and acquires at once.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        didHit = false;
        firstTarget = true;
        lastPos = Vector3.zero;
        nextHitTargetAcquire = 0.0f;
    }

    void OnCollisionEnter(Collision c)
    {
        if (didHit)
        {
            return;
        }

        // Hitting layer 10 stops the needle and schedules its destruction. The same layer blocks
        // line of sight in Update.
        if (c.collider.gameObject.layer == 10)
        {
            ObjectPoolManager.CreatePooled(destroyEffect, transform.position, transform.rotation);
            adjustedSpeed = 0.0f;
            destroyJobs[1] = new Job(WaitThenDestroy(timeToLive), true);
            didHit = true;
            SoundManager.PlaySoundAt(hitSound, transform.position, 0.5f);
            return;
        }

        NetworkedPlayer otherPlayer = c.collider.gameObject.GetComponent<NetworkedPlayer>();

        // Colliding with the shooter or with anything that isn't a player does nothing.
        if (otherPlayer != null && otherPlayer != shooter)
        {
            if (doesHit)
            {
                // Sends damage, hit position and the shooter's view id to the owner of the
                // victim's view. SendOutgoingCommands flushes the message immediately.
                otherPlayer.photonView.RPC("HitCheck", otherPlayer.photonView.owner, damage, gameObject.transform.position, shooter.photonView.viewID, 0.0, PhotonNetwork.time);
                PhotonNetwork.SendOutgoingCommands();
            }

            ObjectPoolManager.CreatePooled(destroyEffect, transform.position, transform.rotation);
            adjustedSpeed = 0.0f;
            destroyJobs[2] = new Job(WaitThenDestroy(timeToLive), true);
            didHit = true;
            SoundManager.PlaySoundAt(hitSound, transform.position, 0.5f);
        }
    }

    protected override void Update()
    {
        if (didHit)
        {
            return;
        }

        if (Time.time >= nextHitTargetAcquire)
        {
            target = null;
            NetworkedPlayer[] players = GameObject.FindObjectsOfType<NetworkedPlayer>();

            foreach (NetworkedPlayer p in players)
            {
                if (!p.isAlive || p == shooter)
                {
                    continue;
                }

                Vector3 nextTargetDir = p.transform.position + Vector3.up * 0.5f - transform.position;
                // The angle is measured on the horizontal plane only, toward a point 0.5 above the
                // player's position.
                float angle = Vector3.Angle(new Vector3(transform.forward.x, 0.0f, transform.forward.z), new Vector3(nextTargetDir.x, 0.0f, nextTargetDir.z));

                if(angle > (firstTarget ? 85 : 60))
                {
                    continue;
                }

                // Mask 1 << 10 tests layer 10 only; anything on it between the needle and the
                // player rules that player out.
                if (Physics.Raycast(transform.position, nextTargetDir.normalized, nextTargetDir.magnitude, 1 << 10))
                {
                    continue;
                }

                // Among the remaining candidates, the one with the smallest squared distance wins.
                if (target == null || nextTargetDir.sqrMagnitude < (target.transform.position + Vector3.up * 0.5f - transform.position).sqrMagnitude)
                {
                    target = p;
                }
            }
            if (target != null)
            {
                firstTarget = false;
            }
            nextHitTargetAcquire = Time.time + targetAcquirePeriod;
        }

        // A target that dies between acquisitions is dropped immediately instead of waiting for
        // the next pass.
        if (target != null && !target.isAlive)
        {
            target = null;
        }

        if (target != null)
        {
            Vector3 targetDir = target.transform.position + Vector3.up * 0.5f - transform.position;
            // A zero direction is skipped, since LookRotation can't use it.
            if (targetDir != Vector3.zero)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetDir, Vector3.up), Time.deltaTime * 360.0f);
            }
        }

        // Without a target, the needle keeps flying straight ahead.
        transform.position += transform.forward * Time.deltaTime * adjustedSpeed;
    }

    public override void Cast(bool doesHit)
    {
        this.doesHit = doesHit;

        Physics.IgnoreCollision(GetComponent<Collider>(), shooter.GetComponent<Collider>());
    }
}
