// Stand-in for the Unity engine: the world the map is drawn in: the camera, renderers that keep what is set,
// navigation agents that drive in a straight line (there is no navigation mesh), and pointer events.
using System;

namespace UnityEngine
{
	// an orthographic camera over the x-y plane: the viewport (0..1 each way) spans 2 orthographicSize around it
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// the camera tagged MainCamera (a placeholder camera when the scene holds none)
		public static Camera main
		{
			get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); }
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Here x is scaled by orthographicSize as for a square screen, whereas Unity also
			// scales x by the aspect ratio.
			return new Vector3((p.x - c.x) / (2f * orthographicSize) + .5f, (p.y - c.y) / (2f * orthographicSize) + .5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3((v.x - .5f) * 2f * orthographicSize + c.x, (v.y - .5f) * 2f * orthographicSize + c.y, v.z + c.z);
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
	}

	public class MeshRenderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public class LineRenderer : Component
	{
	}
}

namespace UnityEngine.AI
{
	// drives its object in a straight line towards its destination, speed units a second, each frame
	public class NavMeshAgent : MonoBehaviour
	{
		Vector3 target;
		bool hasTarget;
		bool stopped;

		public float speed { get; set; } = 3.5f;
		public Vector3 velocity { get; private set; }

		public Vector3 destination
		{
			get { return hasTarget ? target : transform.position; }
			set
			{
				target = value;
				hasTarget = true;
			}
		}

		// the straight line needs no path to be worked out
		public bool pathPending
		{
			get { return false; }
		}

		public float remainingDistance
		{
			get { return Vector3.Distance(transform.position, destination); }
		}

		public void Stop()
		{
			stopped = true;
			velocity = new Vector3();
		}

		void Update()
		{
			float left = remainingDistance;
			if (stopped || left == 0f) {
				velocity = new Vector3();
				return;
			}
			Vector3 p = transform.position;
			float k = speed / left;
			velocity = new Vector3((target.x - p.x) * k, (target.y - p.y) * k, (target.z - p.z) * k);
			transform.position = Vector3.Lerp(p, target, speed * Time.deltaTime / left);
		}
	}

	public class NavMeshPath
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
