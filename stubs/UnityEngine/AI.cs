// Stand-in for the Unity engine's UnityEngine.AI and the NavMeshSurface component. There is no navigation mesh:
// an agent walks straight toward its destination at its speed, one step per frame.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 target;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool isStopped { get; set; }
		public bool updateRotation { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public int areaMask { get; set; } = NavMesh.AllAreas;
		public bool hasPath { get; private set; }
		public bool pathPending => false;
		public Vector3 velocity { get; set; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			// Any target is accepted and the path exists at once; Unity returns false when the
			// point cannot be mapped onto a NavMesh.
			return true;
		}

		public void ResetPath()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		internal override void EngineUpdate()
		{
			if (!hasPath || isStopped || !updatePosition)
			{
				velocity = Vector3.zero;
				return;
			}
			Vector3 pos = transform.position, to = target - pos;
			float dist = to.magnitude, step = speed * Time.deltaTime;
			if (dist <= stoppingDistance || dist <= 1e-4f)
			{
				ResetPath();
				return;
			}
			Vector3 dir = to / dist;
			float move = System.Math.Min(step, dist - stoppingDistance);
			transform.position = pos + dir * move;
			velocity = Time.deltaTime > 0f ? dir * (move / Time.deltaTime) : Vector3.zero;
			var flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
			if (dist - move <= System.Math.Max(stoppingDistance, 1e-4f)) hasPath = false;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static int removeCount { get; private set; }
		/// <summary>
		/// Only counts calls; there is no mesh data to drop.
		/// </summary>
		public static void RemoveAllNavMeshData() => removeCount++;
	}

	// Records that it was built; there is no mesh to bake.
	public class NavMeshSurface : MonoBehaviour
	{
		public int buildCount { get; private set; }
		public void BuildNavMesh() => buildCount++;
	}
}
