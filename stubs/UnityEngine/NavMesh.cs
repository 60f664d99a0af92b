// Stand-in for Unity's NavMesh and NavMeshAgent: the floor is one unbounded flat walkable plane at y = 0, paths are straight (plain engine stand-in, not the real engine).
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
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
			hit = new NavMeshHit { position = ok ? Floor(sourcePosition) : new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity) };
			return ok;
		}
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.m_Corners = new[] { Floor(sourcePosition), Floor(targetPosition) };
			return true;
		}
		// Nothing blocks a line on the plane.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}
	}

	// Each frame nextPosition moves across the plane toward destination at speed, keeping its height,
	// until it is within stoppingDistance of it.
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_StoppingDistance = 0f;
		Vector3 next, dest;
		public bool updatePosition = true, updateRotation = true;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public Vector3 destination { get { return dest; } set { dest = value; } }
		public Vector3 nextPosition { get { return next; } set { next = value; } }
		public float remainingDistance { get { return Flat(dest - next).magnitude; } }
		public Vector3 desiredVelocity
		{
			get { return !m_Live || remainingDistance <= Mathf.Max(m_StoppingDistance, 1e-4f) ? Vector3.zero : Flat(dest - next).normalized * m_Speed; }
		}
		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

		internal override void OnLive() { next = dest = transform.position; }
		internal override void Tick()
		{
			Vector3 v = desiredVelocity;
			if (v == Vector3.zero) return;
			next = Vector3.MoveTowards(next, new Vector3(dest.x, next.y, dest.z), m_Speed * Time.deltaTime);
			if (updatePosition) transform.position = next;
			if (updateRotation) transform.rotation = Quaternion.LookRotation(v);
		}
	}
}
