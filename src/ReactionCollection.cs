/*
 * The reactions a ConditionCollection or an Interactable runs together. The first React runs each
 * reaction's Init once; DelayedReaction hides Init and React rather than overriding them, so a
 * delayed reaction is called through its own type and waits on this object's coroutine.
 */
using UnityEngine;

public class ReactionCollection : MonoBehaviour {
	public Reaction[] reactions = new Reaction[0];

	bool inited;

	void Init () {
		foreach (Reaction reaction in reactions) {
			DelayedReaction delayed = reaction as DelayedReaction;
			if (delayed != null) {
				delayed.Init();
			} else {
				reaction.Init();
			}
		}
		inited = true;
	}

	public void React () {
		if (!inited) {
			Init();
		}
		foreach (Reaction reaction in reactions) {
			DelayedReaction delayed = reaction as DelayedReaction;
			if (delayed != null) {
				delayed.React(this);
			} else {
				reaction.React(this);
			}
		}
	}
}
