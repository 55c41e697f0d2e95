/*
 * Sets an Animator integer parameter to a random entry of states, then reschedules itself after a
 * random delay between minDelay and maxDelay.
 */
using UnityEngine;

public class RandomAnimationPlay : MonoBehaviour {

	public int[] states;
	public float minDelay, maxDelay;
	public string animParameter;

	Animator animator;

	// Use this for initialization
	void Start () {
		animator = gameObject.GetComponent<Animator>();
		ChangeState();
	}

	void ChangeState () {
		animator.SetInteger(animParameter, states[Random.Range(0,states.Length)]);
		Invoke("ChangeState",Random.Range(minDelay,maxDelay));
	}
	
}
