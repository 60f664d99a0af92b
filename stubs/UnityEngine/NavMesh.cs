// Stand-in for Unity's NavMesh and NavMeshAgent: the floor is one unbounded flat walkable plane at y = 0, paths are straight (plain engine stand-in, not the real engine).
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
		public NavMeshPathStatus status { get; internal set; }
		public void ClearCorners() { m_Corners = new Vector3[0]; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		static Vector3 Floor(Vector3 p) { return new Vector3(p.x, 0f, p.z); }

		// Projects onto the floor; false when the floor is farther than maxDistance.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			float d = Mathf.Abs(sourcePosition.y);
			bool ok = d <= maxDistance;
			hit = new NavMeshHit { position = ok ? Floor(sourcePosition) : new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity), normal = Vector3.up, distance = ok ? d : Mathf.Infinity, mask = ok ? 1 : 0, hit = ok };
			return ok;
		}
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.m_Corners = new[] { Floor(sourcePosition), Floor(targetPosition) };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		// Nothing blocks a line on the plane.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = (targetPosition - sourcePosition).magnitude, mask = 1 };
			return false;
		}
	}

	// Moves its simulated position (nextPosition) across the plane toward destination at speed each frame;
	// the height of nextPosition is kept.
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f, m_AngularSpeed = 120f, m_Acceleration = 8f, m_StoppingDistance = 0f;
		Vector3 next, dest, vel;
		bool stopped;
		public bool updatePosition = true, updateRotation = true;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public Vector3 destination { get { return dest; } set { dest = value; } }
		public bool SetDestination(Vector3 target) { dest = target; return true; }
		public Vector3 nextPosition { get { return next; } set { next = value; } }
		public bool isStopped { get { return stopped; } set { stopped = value; } }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public void ResetPath() { dest = next; }
		public bool Warp(Vector3 newPosition) { next = dest = newPosition; if (updatePosition) transform.position = newPosition; return true; }
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public bool hasPath { get { return remainingDistance > m_StoppingDistance; } }
		public bool pathPending { get { return false; } }
		public Vector3 velocity { get { return vel; } }
		public float remainingDistance { get { return Flat(dest - next).magnitude; } }
		public Vector3 desiredVelocity
		{
			get { return !m_Live || stopped || remainingDistance <= Mathf.Max(m_StoppingDistance, 1e-4f) ? Vector3.zero : Flat(dest - next).normalized * m_Speed; }
		}
		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

		internal override void OnLive() { next = dest = transform.position; vel = Vector3.zero; }
		internal override void Tick()
		{
			Vector3 v = desiredVelocity, from = next;
			vel = Vector3.zero;
			if (v == Vector3.zero) return;
			next = Vector3.MoveTowards(next, new Vector3(dest.x, next.y, dest.z), m_Speed * Time.deltaTime);
			vel = (next - from) / Time.deltaTime;
			if (updatePosition) transform.position = next;
			if (updateRotation) transform.rotation = Quaternion.LookRotation(v);
		}
	}
}
