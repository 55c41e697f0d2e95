/*
 * A close-up of the level: the pose its camera flies to, the hotspot that leads to it and the
 * components inside it. Level.Init sets level and calls Init once per level start (BaseComponent's
 * Start leaves views to their level); Level.OpenView calls Open, then Shown once the zoom is done,
 * and Close when the view is left. While a view is open its hotspot's collider is off, so taps
 * reach the objects inside it.
 */
using UnityEngine;

public class View : BaseComponent, IComponentEventReceiver {
	[Space(10)][Header("View Settings")][Space(10)]
	public int id;
	/// <summary>
	/// GoBack returns here; none returns to the main camera.
	/// </summary>
	public View parent;
	/// <summary>
	/// The view a cut scene view continues to when its duration ends.
	/// </summary>
	public View targetView;
	/// <summary>
	/// Only its pose and field of view are used: GameCamera zooms to them.
	/// </summary>
	public new Camera camera;
	public float tabletDistance = 1f;
	public Interactable interactable;
	public BaseComponent[] components = new BaseComponent[0];

	public bool isCutScene;
	public bool isFinal;
	public float duration;

	public bool isPopup;
	public string inventoryItemId;
	public GameObject popUpItem, popupItemBackgroundObj;

	public bool walkOnFloorTap;
	public bool hidePlayerOnOpen;
	public bool isZoomEasingCustom;
	public LeanTweenType customEasingType;

	internal Level level;
	internal bool wasOpened;

	internal override void Init () {
		base.Init();
		wasOpened = false;
	}

	internal virtual void Open () {
		wasOpened = true;
		if (interactable != null) {
			interactable.InView(true);
		}
	}

	/// <summary>
	/// Also runs for every view when the chapter disables its levels, before any Init.
	/// </summary>
	internal virtual void Close () {
		if (interactable != null) {
			interactable.InView(false);
		}
		if (popUpItem != null) {
			popUpItem.SetActive(false);
		}
		if (popupItemBackgroundObj != null) {
			popupItemBackgroundObj.SetActive(false);
		}
	}

	/// <summary>
	/// The camera has reached the view; a popup now shows its item.
	/// </summary>
	public virtual void Shown () {
		if (isPopup) {
			ActivatePopupItemBG();
		}
	}

	public void ActivatePopupItemBG () {
		if (popUpItem != null) {
			popUpItem.SetActive(true);
		}
		if (popupItemBackgroundObj != null) {
			popupItemBackgroundObj.SetActive(true);
		}
	}

	/// <summary>
	/// Events of the components that list this view; each view handles its own.
	/// </summary>
	public virtual void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
		return;
	}
}
