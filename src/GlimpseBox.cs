/*
 * Pop-up for a collected memory. Show sets the image, item and text, puts the glimpse image back
 * under the effect mask and opens the BoxEffect. Hide closes the effect and passes the glimpse
 * object to LevelUI.CompleteCollection, and the effect's close callback deactivates the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlimpseBox : MonoBehaviour, IEffectParent {

	public Image glimpse;
	public Image memoryObject;
	public Text textfield;
	public BoxEffect effect;

	Vector3 glimpseInitialPos;
	bool shown;

	public void Init() {
		glimpseInitialPos = glimpse.transform.localPosition;

		effect.parent = this;
		effect.Init();
	}

	public void Show(Sprite img, Sprite obj, string t, float delay = 0) {
		if (shown) {
			return;
		}

		shown = true;
		glimpse.gameObject.SetActive(true);
		// Parent, position and scale are restored on every Show, using the values recorded in
		// Init.
		glimpse.transform.parent = effect.mask;
		glimpse.transform.localPosition = glimpseInitialPos;
		glimpse.transform.localScale = new Vector3(1,1,1);
		textfield.text = t;

		glimpse.sprite = img;
		memoryObject.sprite = obj;

		gameObject.SetActive(true);

		effect.Show(delay);
	}
	
	public void Hide() {
		// Ignored until both the effect and this box are shown; Hide(true) also waits on the
		// effect.
		if (effect.shown == false || shown == false) {
			return;
		}

		effect.Hide(true);
		shown = false;

		LevelUI.instance.CompleteCollection(glimpse.gameObject);
	}

	public void EffectShown() {

	}

	public void EffectHidden() {
		shown = false;
		gameObject.SetActive(false);
	}
}
