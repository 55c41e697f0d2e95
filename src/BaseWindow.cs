/*
 * Base for animated menu windows driven by a WindowManager. Init scales the window by
 * ScaleManager.uiScale, wires the back button to the manager, and registers the window as its
 * BoxEffect's parent. That lets the effect call EffectShown and EffectHidden back when it
 * finishes, and those callbacks tell the manager that opening or closing is done. Close therefore
 * only starts the hide.
 */
using UnityEngine;
using UnityEngine.UI;

	public class BaseWindow : MonoBehaviour, IEffectParent {
	public WindowManager manager;
    public Button backButton;
	public BoxEffect boxEffect;

	public float targetPosition;


	static float SPEED = 0.3f;
	static float DELAY = 0.2f;

	public virtual void Init() {
		// ScaleManager.Init must run first for this to match the screen; otherwise the scale stays
		// 1.
		float uiScale = ScaleManager.uiScale;
		transform.localScale = new Vector3 (uiScale, uiScale, uiScale);
		if(backButton != null) {
			backButton.onClick.AddListener(() => {
				GoBack();
			});
		}
		print (gameObject.name);
		boxEffect.Init ();
		boxEffect.parent = this;
	}

	/// <summary>
	/// Does nothing when no manager is assigned.
	/// </summary>
	internal void GoBack() {
        if(manager != null) {
            manager.GoBack();
        }
    }

	public virtual void Open(){
		// The window opens at x 0, y targetPosition.
		transform.localPosition = new Vector3 (0, targetPosition, 0);
		gameObject.SetActive (true);
		boxEffect.Show (0, 1);

		// The woosh plays half a second after the show starts, so Sounds.instance must be set by
		// then.
		Invoke ("PlayOpenSound", 0.5f);
	}

	void PlayOpenSound() {
		Sounds.instance.Play("SnapWoosh", 0.5f, true, false);
	}

	public void Close(bool wait = true) {
		boxEffect.Hide (wait);
	}
	public void EffectShown(){
		manager.WindowOpened ();
	}

	public void EffectHidden(){
		manager.WindowClosed ();
	}

}
