/*
 * A hotspot of the level (Level.interactables). A tap on its collider, which is on only while the
 * hotspot is enabled, activated and not in its own open view, goes to Level.InteractableClicked,
 * which sends the player there; on arrival PlayerMovement calls Interact. Interact runs the
 * reactions of the first condition collection whose conditions all hold, or else the default
 * reactions and the view named by reactionId. An Exit hotspot is one that leaves the level: Level
 * latches the click. On arrival ExitInteractable calls Level.InteractPreExit, where a level may end
 * itself (Level2), and ends the level (PreExit) only when its reaction type is Default.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

	public enum ReactionType { Default, Exit }

	public ReactionType reactionType;
	/// <summary>
	/// The id of the view this hotspot opens (its index in Level.views); empty opens none.
	/// </summary>
	public string reactionId = string.Empty;
	/// <summary>
	/// The player is moved here at once instead of walking.
	/// </summary>
	public bool canTeleport;
	/// <summary>
	/// Where the player walks to; none is the hotspot itself.
	/// </summary>
	public Transform interactionLocation;
	public ConditionCollection[] conditionCollections = new ConditionCollection[0];
	public ReactionCollection defaultReactionCollection;

	[HideInInspector]
	public new Collider collider;
	public bool isEnabled = true;
	public bool isActivated = true;
	bool inView;

	void Awake () {
		UpdateCollider();
	}

	public void Enable (bool flag = true) {
		isEnabled = flag;
		UpdateCollider();
	}

	public void Activate (bool flag = true) {
		isActivated = flag;
		UpdateCollider();
	}

	/// <summary>
	/// The view this hotspot leads to is open (View.Open / Close): its collider is off meanwhile.
	/// </summary>
	internal void InView (bool flag) {
		inView = flag;
		UpdateCollider();
	}

	void UpdateCollider () {
		if (collider == null) {
			collider = GetComponent<Collider>();
		}
		if (collider != null) {
			collider.enabled = isEnabled && isActivated && !inView;
		}
	}

	void OnMouseUp () {
		Level.instance.InteractableClicked(this);
	}

	public virtual void Interact () {
		foreach (ConditionCollection conditionCollection in conditionCollections) {
			if (conditionCollection.CheckAndReact()) {
				return;
			}
		}

		if (defaultReactionCollection != null) {
			defaultReactionCollection.React();
		}

		// A level script may have opened the view itself while the player walked (Level5, Level6).
		int viewId;
		View current = Level.instance.currentView;
		if (int.TryParse(reactionId, out viewId) && (current == null || current.id != viewId)) {
			Level.instance.OpenView(viewId);
		}
	}
}
