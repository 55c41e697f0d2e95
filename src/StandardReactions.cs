/*
 * Concrete reactions, each doing its one effect in ImmediateReaction. They trigger animators,
 * enable behaviours, activate objects, collect items, play audio, set conditions, show text, open
 * views and complete the level. The DelayedReaction subclasses wait their delay before acting,
 * while the others act as soon as React is called. Lookups such as the trigger hash happen in
 * SpecificInit, so Init must run before React.
 */
using UnityEngine;

public class AnimationReaction : DelayedReaction {

	public Animator animator;
	public string trigger;
	int triggerHash;

	protected override void SpecificInit() {
		// Hashing once here saves a string lookup on every trigger.
		triggerHash = Animator.StringToHash(trigger);
	}

	protected override void ImmediateReaction() {
		animator.SetTrigger(triggerHash);
	}
}

public class BehaviourReaction : DelayedReaction {

	public Behaviour behaviour;
	public bool enabledState;

	protected override void ImmediateReaction() {
		behaviour.enabled = enabledState;
	}
}

public class GameObjectReaction : DelayedReaction {

	public GameObject gameObject;
	public bool activeState;

	protected override void ImmediateReaction() {
		gameObject.SetActive(activeState);
	}
}

public class LostItemReaction : DelayedReaction {
	public Item item;

	Inventory inventory;

	protected override void SpecificInit() {
		inventory = FindObjectOfType<Inventory>();
	}

	protected override void ImmediateReaction() {

	}
}

public class PickedUpItemReaction : DelayedReaction {

	public string itemId;

	public GameObject startObject;

	protected override void SpecificInit() {
	}

	protected override void ImmediateReaction() {
		// With no startObject, the item starts from the zero vector.
		Vector3 canvasItemPosition = new Vector3 ();
		if (startObject != null) {
			canvasItemPosition = Utils.WorldToCanvasPosition (startObject.transform.position, null);
		}
		Inventory.instance.CollectItem (itemId, canvasItemPosition, false, false);
	}
}

public class AudioReaction : Reaction {
	public AudioSource audioSource;
	public AudioClip audioClip;
	public float delay;

	protected override void ImmediateReaction() {
		audioSource.clip = audioClip;
		// The delay is handled by AudioSource.PlayDelayed in seconds, since this class is not a
		// DelayedReaction.
		audioSource.PlayDelayed (delay);
	}
}

public class ConditionReaction : Reaction {
	public Condition condition;	
	public bool satisfied;

	protected override void ImmediateReaction() {
		// Writes the flag on the shared Condition asset, so every collection that requires that
		// condition sees the change.
		condition.satisfied = satisfied;
	}
}

public class ExitReaction : Reaction {
	public int viewId;	

	protected override void ImmediateReaction() {
		Level.instance.LevelComplete ();
	}
}

public class TextReaction : Reaction {
	public string message;
	public Color textColor = Color.white;
	public float delay = 1;

	TextManager textManager;

	protected override void SpecificInit() {
		textManager = FindObjectOfType<TextManager>();
	}

	protected override void ImmediateReaction() {
		// message is used as a key for Language.GetText, and delay is passed on to DisplayMessage.
		LevelUI.instance.DisplayMessage(Language.GetText(message),delay);
	}
}

public class ViewReaction : Reaction {
	public int viewId;	

	protected override void ImmediateReaction() {
		Level.instance.OpenView (viewId, false);
	}
}
