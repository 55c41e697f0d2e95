/*
 * Shows or hides the object by scaling it between its start scale and nearly zero with an
 * overshooting ease.
 */
using UnityEngine;

public class ButtonScale : MonoBehaviour {
	Vector3 startScale;
	
	// Use this for initialization
	void Start () {
		startScale = transform.localScale;
	}

	public void Enable(bool flag) {
		LeanTween.scale(gameObject, flag == true ? startScale : new Vector3(0.01f, 0.01f, 0.01f), 0.4f).setEase(flag == true ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack);
	}
}
