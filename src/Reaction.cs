/*
 * Base for scripted reactions: Init runs the subclass setup hook, and React runs the effect at
 * once.
 */
using UnityEngine;

public abstract class Reaction : ScriptableObject {

	public void Init() {
		SpecificInit();
	}

	/// <summary>
	/// The MonoBehaviour argument is unused here; it matches the signature DelayedReaction needs
	/// for its coroutine.
	/// </summary>
	public void React(MonoBehaviour monoBehaviour) {
		ImmediateReaction();
	}

	protected virtual void SpecificInit() {
	}

	//Add in the reaction
	//ie this can be a animatior reaction, or a conditionally reaction etc
	protected abstract void ImmediateReaction();
}
