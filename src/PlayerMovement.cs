/*
 * Walks the chapter's player over the NavMesh. A floor tap walks to the tapped point; a hotspot
 * tap walks to the hotspot (or moves there at once when it can teleport) and, on arrival, fires
 * the PlayerArrived level event and calls the hotspot's Interact. Level.InitPlayer calls Init
 * with the agent switched off.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class PlayerMovement : MonoBehaviour {
	public static PlayerMovement instance;
	/// <summary>
	/// The player's current speed; GameCamera pulls back while the player walks fast.
	/// </summary>
	public static float playerSpeed;

	/// <summary>
	/// The player has arrived once the path left is shorter than this.
	/// </summary>
	static float ARRIVAL_DISTANCE = 0.1f;

	NavMeshAgent agent;
	Interactable targetInteractable;

	void Awake () {
		agent = GetComponent<NavMeshAgent>();
	}

	public void Init (Vector3 position, Quaternion rotation) {
		instance = this;
		targetInteractable = null;
		playerSpeed = 0f;
		transform.position = position;
		transform.rotation = rotation;
	}

	/// <summary>
	/// Walks to the floor point under the pointer; it drops any hotspot the player was heading for.
	/// </summary>
	public void OnGroundClick (BaseEventData data) {
		if (!enabled) {
			return;
		}

		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
			targetInteractable = null;
			WalkTo(hit.point);
		}
	}

	/// <summary>
	/// The level may refuse the walk (Level1's tutorial, a view, a zoom or a cut scene).
	/// </summary>
	public void OnInteractableClick (Interactable interactable) {
		if (!enabled || !Level.instance.CanWalk(interactable)) {
			return;
		}

		targetInteractable = interactable;
		Transform location = interactable.interactionLocation != null ? interactable.interactionLocation : interactable.transform;

		if (interactable.canTeleport) {
			agent.Warp(location.position);
			Arrive();
		} else {
			WalkTo(location.position);
		}
	}

	void WalkTo (Vector3 point) {
		agent.isStopped = false;
		agent.SetDestination(point);
	}

	void Update () {
		if (!agent.enabled) {
			playerSpeed = 0f;
			return;
		}

		playerSpeed = agent.velocity.magnitude;

		if (targetInteractable != null && !agent.pathPending && agent.remainingDistance < ARRIVAL_DISTANCE) {
			Arrive();
		}
	}

	void Arrive () {
		Interactable interactable = targetInteractable;
		targetInteractable = null;
		EventManager.FireLevelEvent(EventManager.LevelEventType.PlayerArrived, Level.instance, interactable);
		interactable.Interact();
	}
}
