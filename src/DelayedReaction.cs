/*
 * Reaction base that runs its effect after a fixed delay, on a coroutine hosted by the
 * MonoBehaviour the caller passes in.
 */
using UnityEngine;
using System.Collections;

public abstract class DelayedReaction : Reaction {

	public float delay;
	protected WaitForSeconds wait;

	/// <summary>
	/// Must run before React: the wait object is built here once from delay and reused on every
	/// reaction.
	/// </summary>
	public void Init() {
		wait = new WaitForSeconds(delay);
		SpecificInit();
	}

	public void React(MonoBehaviour monoBehaviour) {
		monoBehaviour.StartCoroutine(ReactCoroutine());
	}

	protected IEnumerator ReactCoroutine() {
		yield return wait;
		ImmediateReaction();
	}
}
