/*
 * Runs one level of the scene. Init sets up the views, the player, the camera, the props and the
 * EventManager subscriptions. Taps on the floor or on interactables then go to player movement,
 * while views, popups and cut scenes open over the main camera. Only one view is current at a
 * time: OpenView closes the previous one, and GoBack climbs the parent chain until OpenMainCamera
 * clears it. Timed steps run through Invoke with method names as strings, so those names must
 * match the methods. One active hint drives the hint arrow, and completion sets a flag that blocks
 * further input.
 */
using UnityEngine; 
using UnityEngine.UI; 
using System.Linq;
using UnityEngine.AI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Level : MonoBehaviour, IComponentEventReceiver {
	/// <summary>
	/// Init sets this to the last level it ran on; nothing here clears it.
	/// </summary>
	public static Level instance;

	/// <summary>
	/// Init enables these and Disable disables them; null entries are skipped both times.
	/// </summary>
	public BaseComponent[] components = new BaseComponent[0];

	public Interactable[] interactables;
	public View[] views;
	public View[] popupViews;
	public CutScene[] cutScenes;
	public GameObject[] objectsToShow;
	/// <summary>
	/// Init switches objectsToHide off; itemsToHide is switched off only by SetCompleteState.
	/// </summary>
	public GameObject[] objectsToHide, itemsToHide;
	public GameObject[] floor;
	public float ambineceMusicVolume = 0.075f;
	public float ambineceEffectsVolume = 0.075f;
	public string[] ambientSounds;
	public string ambienceMusic;

	/// <summary>
	/// Non-null while a static cut scene from cutScenes plays. While set, it blocks floor taps,
	/// interactable clicks, OpenView and a second ShowCutScene.
	/// </summary>
	internal CutScene currentCutScene;
	internal View currentView;

	GameObject ui;
	public GameObject player, playerModel;
	public GameCamera gameCamera;
	public Camera mainCamera;
	public Vector3 cameraOffset;
	public GameObject playerStart;
	public GameObject levelCenter;
	public NavMeshAgent playerAgent;

	public int id, chapterId, startNavigationMask;

	public bool active = true;
	public bool shouldIgnoreExitClickedCondition;
	/// <summary>
	/// Set once an exit interactable is clicked while the camera is not zooming. From then on,
	/// floor taps and interactable clicks are ignored, and nothing here resets it.
	/// </summary>
	protected bool isExitClicked;
	private bool complete;

	public bool canSkipLevelPuzzle;

	public bool gestureInput;
	public bool isInCutScene;

	public Transform levelLocation;

	/// <summary>
	/// True only after an inventory selection opened its popup view, so only that popup is closed
	/// again when the item is deselected.
	/// </summary>
	bool isPopupViewOpened;

	public int outroId;

	/// <summary>
	/// Holds the view id for the delayed OpenCutSceneView, because Invoke cannot pass an argument.
	/// </summary>
	int cutSceneToOpen;
	public Hint hint;

	public virtual void Init () {
		instance = this;
		active = true;

		foreach (View view in views) {
			if (view == null){
				continue;
			}
			view.level = this;
			view.Init();
		}

		// Removes any earlier handlers first, so running Init again does not subscribe twice;
		// removing an absent handler does nothing.
		Unsubscribe();
		EventManager.OnPuzzleEvent += HandlePuzzleEvent;
		EventManager.OnInventoryEvent += HandleInventoryEvent;
		EventManager.OnGestureEvent += HandleGestureEvent;
		EventManager.OnSystemEvent += HandleSystemEvent;

	 	InitPlayer();
		
		ToggleObjectsToHide(false);
		ToggleObjectsToShow(true);

		for (int i = 0; i < interactables.Length; i++) {
			EnableInteractable(i, true);
		}

		for (int i = 0; i < components.Length; i++) {
			if (components[i]) {
				components[i].Enable(true, true);
			}
		}

		// The level id indexes settings.levelFollowOffset, and that entry picks a preset from
		// followCameraOffsetPresets, so both tables must cover this id.
		int cameraOffsetPresetId = Main.instance.settings.levelFollowOffset[id];
		Vector3 cameraDefaultOffset = Main.instance.settings.followCameraOffsetPresets[cameraOffsetPresetId];
		gameCamera.StartLevel(cameraDefaultOffset);
		HideBackButton();
		LevelUI.instance.PauseHelpButton(false);

		if (id != 14) {
			PlayAmbientSounds();
		}

		LevelUI.instance.ShowHelpButton();
	}

	public virtual void HandleSystemEvent (EventManager.SystemEventType type, object data){
		if (this.gameObject == null) {
			return;
		}

		// The data of a FlashIn event is unboxed to Flash.FlashType, so it must carry that type;
		// only the outro flash is acted on.
		if (type == EventManager.SystemEventType.FlashIn && (Flash.FlashType)data == Flash.FlashType.Outro) {
			OutroFadeInComplete();
		}
	}

	public virtual void OutroFadeInComplete() {
		// An outroId of 0 builds the key from the chapter id, so chapter 3 gives "chapterEnding3";
		// any other outroId uses the fixed key.
		string text = (outroId == 0) ? Language.GetText("chapterEnding" + Chapter.instance.id) : Language.GetText("amyText1");
		LevelUI.instance.ShowIntro(text, true, 10);
		HidePlayer();
	}

	public virtual bool CanShowOptions(){
		return true;
	}

	public virtual bool CanShowHint(){
		if (currentView != null && currentView.isCutScene){
			return false;
		}
		return true;
	}

	void PlayAmbientSounds () {
		Sounds.instance.PlayAmbienceMusic(ambienceMusic,  ambineceMusicVolume);
		Sounds.instance.PlayAmbienceEffects(ambientSounds, ambineceEffectsVolume);
	}

	void HandleGestureEvent (EventManager.GestureEventType type, object data) {
		// A long press works as the back button, but only while the level is active and the back
		// button is visible.
		if (type == EventManager.GestureEventType.LongPress && active) {
			if (LevelUI.instance.backButton.activeSelf) {
				GoBack();
			}
		}
	}

	/// <summary>
	/// Runs only when a player is assigned; it then takes the chapter's player and its agent. The
	/// area mask is set first, and the agent is off while PlayerMovement.Init places the player at
	/// playerStart.
	/// </summary>
	void InitPlayer () {
		if (player != null) {
			player = Chapter.instance.player;
			playerAgent = player.GetComponent<NavMeshAgent>();
			SetWalkableAreas(startNavigationMask);
			playerAgent.enabled = false;
			player.GetComponent<PlayerMovement>().Init(playerStart.transform.position, playerStart.transform.localRotation);
			playerAgent.enabled = true;
		}
	}

	internal void ToggleObjectsToShow (bool flag = true) {
		foreach (GameObject go in objectsToShow) {
			if (go != null) {
				go.SetActive(flag);
			}
		}
	}
	
	internal void ToggleObjectsToHide (bool flag = false) {
		foreach (GameObject go in objectsToHide) {
			if (go != null) {
				go.SetActive(flag);
			}
		}
	}

	/// <summary>
	/// True returns from the menu: the current view is restored at once with its back button, or
	/// the camera flies through when there is none. False hides any popup item and the UI and
	/// switches to the menu camera. The help button is paused whenever direction is false.
	/// </summary>
	public virtual void Zoom (bool direction = true) {
		if (gameCamera == null) {
			return;
		}

		if (direction) {
			PlayAmbientSounds();
			if (currentView != null) {
				gameCamera.JumpToView(currentView);
				
				if (currentView.isPopup) {
					currentView.ActivatePopupItemBG();
					// Clearing the parent makes GoBack from this popup return to the main camera.
					currentView.parent = null;
				}

				ShowBackButton();
			} else {
				gameCamera.SetMode(GameCamera.CameraMode.Flythrough);
			}
		} else {
			if (currentView != null) {
				if (currentView.isPopup) {
					currentView.popUpItem.SetActive(false);
					currentView.popupItemBackgroundObj.SetActive(false);
				}
			}
			
			gameCamera.SetMode(GameCamera.CameraMode.Menu);
			LevelUI.instance.Hide();
		}
		LevelUI.instance.PauseHelpButton(!direction);
	}

	internal void IntroComplete () {
		OpenMainCamera(true);
	}

	/// <summary>
	/// Sets a NavMesh area bitmask; for example, 1 | 4 allows walking on areas 0 and 2 only.
	/// </summary>
	public void SetWalkableAreas  (int mask) {
		playerAgent.areaMask = mask;
	}

	/// <summary>
	/// A call with one int argument binds here rather than to the view-based overload below,
	/// because C# prefers the candidate that needs no default values filled in. The current view is
	/// closed but stays current, and EndStaticCutScene runs after the scene's duration.
	/// </summary>
	public virtual void ShowCutScene (int sceneId = 0) {
		if (currentCutScene != null) {
			print("Can't open cut scene, already in cut scene " + currentCutScene.id);
			return;
		}

		if (currentView) {
			currentView.Close();
		}
		currentCutScene = cutScenes[sceneId];
		gameCamera.StartCutScene(currentCutScene);
		LevelUI.instance.Hide();

		Invoke("EndStaticCutScene", currentCutScene.duration);
	}
	
	/// <summary>
	/// Does nothing once the level is complete, so the UI does not come back during the outro.
	/// Otherwise it frees the cut scene slot and jumps straight to the main camera.
	/// </summary>
	internal virtual void EndStaticCutScene() {
		if (complete) {
			return;
		}

		currentCutScene = null;
		LevelUI.instance.Show();

		OpenMainCamera(true);
	}

	internal virtual void HandlePuzzleEvent (EventManager.PuzzleEventType type, Puzzle puzzle, object data) {

	}

	/// <summary>
	/// The guards run in order: level inactive, gesture, cut scene or completion, CanWalk, then a
	/// pointer over UI or an exit already clicked.
	/// </summary>
	public virtual void FloorClicked (BaseEventData data){
		if (!active){
			return;
		}

		if(Gestures.inGesture || currentCutScene != null || complete){
			return;
		}

		if(!CanWalk()){
			return;
		}
		if(IsPointerOverUIObject() || isExitClicked){
			return;
		}

		if (PlayerMovement.instance != null) {
			if (currentView != null) {
				if (!currentView.walkOnFloorTap) {
					return;
				}

				var ia = currentView.interactable;

				// The view's own collider is switched on only for this raycast and then off again.
				// A tap on it keeps the view open; a tap anywhere else walks there and leaves the
				// view.
				if (ia != null && ia.collider != null) {
					ia.collider.enabled = true;
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					
					var wasHit = ia.collider.Raycast(ray, out var rayHit, Mathf.Infinity);
					ia.collider.enabled = false;
					if (wasHit) {
						return;
					}

					PlayerMovement.instance.OnGroundClick(data);
					GoBack();
					return;
				}
			}

			PlayerMovement.instance.OnGroundClick(data);
		}

		// In this mode, every accepted floor tap that reaches this point finishes the level after
		// one second.
		if (Main.oneTapLevelFinish) {
			Invoke("LevelComplete", 1);
		}
	}

	internal void InteractableClicked (Interactable interactable) {
		if (!active){
			return;
		}

		if(Gestures.inGesture || currentCutScene != null || complete){
			return;
		}

		if ((currentView != null && currentView.isCutScene) || (isInCutScene || isExitClicked)){
			return;
		}

		if(IsPointerOverUIObject()){
			return;
		}

		// An exit click outside a zoom latches isExitClicked, unless
		// shouldIgnoreExitClickedCondition is set.
		if(interactable.reactionType == Interactable.ReactionType.Exit && gameCamera.mode != GameCamera.CameraMode.Zooming && !shouldIgnoreExitClickedCondition){
			isExitClicked = true;
		}

		if (PlayerMovement.instance != null) {
			PlayerMovement.instance.OnInteractableClick(interactable);
			if (currentView != null) {
				if (currentView.walkOnFloorTap) {
					GoBack();
				}
			}
		}
	}

	/// <summary>
	/// LevelComplete runs first, so the complete flag already blocks input while the hint is
	/// cleared and the level is disabled.
	/// </summary>
	internal virtual void PreExit() {
		LevelComplete();
		DeactivateHint();
		Disable();
	}

	/// <summary>
	/// Hides the UI and disables every interactable. It then pulls the camera back 40 units with
	/// damping 0.2 and starts the outro with the given id.
	/// </summary>
	internal virtual void EndLevel(int id = 0){
		DeactivateHint();

		LevelUI.instance.Hide(true);

		foreach (Interactable interactable in interactables) {
			if (interactable) {
				interactable.Enable(false);
			}
		}

		gameCamera.damping = 0.2f;
		gameCamera.Distance += 40;

		StartOutro(id);
	}
	
	internal virtual void InteractPreExit() {

	}

	internal virtual void HidePlayer() {
	}

	/// <summary>
	/// Gestures are turned off. The outro flash's FlashIn comes back through HandleSystemEvent,
	/// which calls OutroFadeInComplete.
	/// </summary>
	internal virtual void StartOutro(int id = 0){
		outroId = id;
		Gestures.Enable(false);
		Flash.instance.StartFlash(Flash.FlashType.Outro, 2);
	}

	/// <summary>
	/// isInCutScene is set at once, so interactable clicks are blocked during the delay. A delay of
	/// exactly 0 opens the view immediately, without hiding the UI or closing the window.
	/// </summary>
	public void ShowCutScene (int viewId, float delay = 0, bool hideUI = true) {
		isInCutScene = true;
		cutSceneToOpen = viewId;
		if(delay == 0){
			OpenView(viewId);
		}else{
			Invoke("OpenCutSceneView", delay);

			if (hideUI) {
				LevelUI.instance.Hide(true);
			}

			WindowManager.instance.CloseWindow(true);
		}
	}

	void OpenCutSceneView () {
		OpenView(cutSceneToOpen);
	}

	/// <summary>
	/// Ignores ids past the end of views, null or disabled views, a running static cut scene, an
	/// inactive level, and a current cut scene view unless cutSceneEnd is passed. Otherwise it
	/// closes the old view, deselects its popup item, and moves the camera from the old view id (-1
	/// from the main camera).
	/// </summary>
	public void OpenView (int id = 1, bool cutSceneEnd = false) {
		if (id > views.Length - 1) {
			return;
		}

		if (views[id] == null) {
			return;
		}

		if (!views [id].isEnabled) {
			return;
		}

		if (currentCutScene != null) {
			return;
		}

		if (!active) {
			return;
		}

		if (currentView != null && currentView.isCutScene && !cutSceneEnd) {
			return;
		}

		int lastId = -1;

		if (currentView != null) {
			lastId = currentView.id;
			currentView.Close();
			CloseCurrentPopup();
			EventManager.FireLevelEvent(EventManager.LevelEventType.CloseView, this, lastId);
		}

		currentView = views[id];
		currentView.Open ();

		if (views [id].hidePlayerOnOpen) {
			HidePlayerModel(true);
		}

		if (active) {
			if (currentView.isZoomEasingCustom) {
				gameCamera.GoToView (currentView, lastId, currentView.customEasingType);
			} else {
				gameCamera.GoToView (currentView, lastId);
			}
			
			LevelUI.instance.HideMessage ();
			EventManager.FireLevelEvent (EventManager.LevelEventType.OpenView, this, id);
		}
		
		HintEvent();

		// There are three endings. A non-final cut scene calls EndCutScene after its duration. A
		// final one only hides the UI and stays. Any other view finishes through OpenViewComplete
		// after the zoom time, and a popup almost at once.
		if (currentView.isCutScene && !currentView.isFinal) {
			LevelUI.instance.Hide(true);
			Invoke("EndCutScene", currentView.duration);

			WindowManager.instance.CloseWindow(true);
		} else if(currentView.isCutScene && currentView.isFinal){
			LevelUI.instance.Hide (true);
		} else {
			Invoke("OpenViewComplete", currentView.isPopup ? 0.0001f : Config.viewZoomTime);
		}
	}

	internal virtual void HidePlayerModel (bool state) {
		if (playerModel) {
			playerModel.SetActive(!state);
		}
	}

	/// <summary>
	/// Returns early if the view was left before the delay ran out. Otherwise it shows the back
	/// button and calls Shown, which for a Puzzle enables its colliders.
	/// </summary>
	internal virtual void OpenViewComplete () {
		if (currentView == null) {
			return;
		}

		ShowBackButton();

		currentView.Shown();
		EventManager.FireLevelEvent(EventManager.LevelEventType.OpenViewComplete, this, currentView.id);
	}

	/// <summary>
	/// Continues to targetView with cutSceneEnd set to true, which passes the cut scene guard in
	/// OpenView. With no target, it steps back to the parent view or the main camera.
	/// </summary>
	internal void EndCutScene () {
		if (currentView == null) {
			return;
		}

		LevelUI.instance.Show(hint == null);
		isInCutScene = false;
		if(currentView.targetView == null){
			GoBack();
		}else{
			OpenView(currentView.targetView.id, true);
		}
	}

	/// <summary>
	/// Walking is refused inside a view without floor walking, and while the camera is zooming or
	/// playing a cut scene.
	/// </summary>
	public virtual bool CanWalk (Interactable interactable = null) {
		if (currentView != null && !currentView.walkOnFloorTap) {
			return false;
		}

		return !(gameCamera.mode == GameCamera.CameraMode.Zooming || gameCamera.mode == GameCamera.CameraMode.CutScene);
	}

	/// <summary>
	/// Closes any current view and clears it. It then restores the player model and the floor,
	/// moves the camera to the main view and hides the back button.
	/// </summary>
	public void OpenMainCamera (bool instant = false) {
		if (currentView != null) {
			if (currentView.isCutScene) {
				LevelUI.instance.Show(hint == null);
			}

			currentView.Close();
			CloseCurrentPopup();
			EventManager.FireLevelEvent(EventManager.LevelEventType.CloseView, this, currentView.id);
			currentView = null;
		}

		HidePlayerModel(false);
		EnableFloor(true);

		gameCamera.GotoMainCamera(instant);
		HideBackButton();

		LevelUI.instance.HideMessage();
	}

 	/// <summary>
 	/// Raycasts every EventSystem raycaster at the mouse position and returns true if any hit is on
 	/// layer 5.
 	/// </summary>
 	public bool IsPointerOverUIObject() {
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		foreach(RaycastResult r in results){
			if(r.gameObject.layer == 5){
				return true;
			}
		}
		return false;
     } 

	/// <summary>
	/// Ignored during a zoom so the transition is not cut short. It returns to the parent view if
	/// there is one, otherwise to the main camera.
	/// </summary>
	internal void GoBack (bool instant = false) {
		if (currentView == null || gameCamera.mode == GameCamera.CameraMode.Zooming) {
			return;
		}
		
		CloseCurrentPopup();

		if (currentView.parent == null) {
			OpenMainCamera(instant);
		} else {
			OpenView(currentView.parent.id);
		}
	}

	/// <summary>
	/// Leaving a popup view deselects the inventory item it belongs to.
	/// </summary>
	void CloseCurrentPopup () {
		if (currentView != null) {
			if (currentView.isPopup) {
				InventoryItem item = Inventory.instance.GetItemOfType(currentView.inventoryItemId);
				if (item != null) {
					item.DeSelect(false);
				}
			}
		}
	}

	internal virtual void OutroHideClicked() {
	}

	/// <summary>
	/// Runs only once; later calls return early because of complete.
	/// </summary>
	internal virtual void LevelComplete () {
		if (complete) {
			return;
		}
		
		complete = true;
		Game.instance.LevelComplete ();
	}

	public void ShowBackButton () {
		LevelUI.instance.ShowBackButton();
	}

	public void HideBackButton () {
		if (LevelUI.instance != null) {
			LevelUI.instance.HideBackButton();
		}
	}

	/// <summary>
	/// On Select, opens the first popup view for the item's type unless it is already current. Its
	/// parent is the current view, or none when the current view is in popupViews. On Deselect,
	/// closes the popup only if the selection opened it and no zoom is running. On Combine, checks
	/// the hint again.
	/// </summary>
	internal virtual void HandleInventoryEvent(EventManager.InventoryEventType type, InventoryItem item) {
		if(type == EventManager.InventoryEventType.Select){
			
			for (int i = 0; i < views.Length; i++) {
				if (views[i] != null && (views[i].isPopup && views[i].inventoryItemId == item.type) && views [i] != currentView) {
					views[i].parent = (currentView != null && !popupViews.Contains(currentView)) ? currentView : null;
					OpenView(views[i].id);
					isPopupViewOpened = true;
					break;
				}
			}
			
		} else if(type == EventManager.InventoryEventType.Deselect) {
			if (currentView != null && currentView.isPopup && item.type == currentView.inventoryItemId && 
				isPopupViewOpened && gameCamera.mode != GameCamera.CameraMode.Zooming) {

				isPopupViewOpened = false;
				GoBack();
			}
			
		}else if (type == EventManager.InventoryEventType.Combine){
			HintEvent();
		}
	}

	public void ResetIsPopupViewOpened () {
		isPopupViewOpened = false;
	}

	/// <summary>
	/// The id must be a valid index into views.
	/// </summary>
	public void EnableView (int id, bool flag) {
		if (views == null || views[id] == null) {
			return;
		}

		views[id].isEnabled = flag;
	}

	public void EnableInteractable (int id, bool flag = true) {
		if (interactables == null || interactables[id] == null) {
			return;
		}
		interactables[id].Enable(flag);
	}
	
	/// <summary>
	/// Switches off the floor, every view, interactable and component, and then unsubscribes, so
	/// the level ignores later events.
	/// </summary>
	internal virtual void Disable () {
		EnableFloor(false);

		foreach (View view in views) {
			if (view != null) {
				view.Close();
			}
		}

		for (int i = 0; i < interactables.Length; i++) {
			EnableInteractable(i, false);
		}

		for (int i = 0; i < components.Length; i++) {
			if (components[i]) {
				components[i].Enable(false, true);
			}
		}

		Unsubscribe();
	}

	void Unsubscribe () {
		EventManager.OnPuzzleEvent -= HandlePuzzleEvent;
		EventManager.OnInventoryEvent -= HandleInventoryEvent;
		EventManager.OnGestureEvent -= HandleGestureEvent;
		EventManager.OnSystemEvent -= HandleSystemEvent;
	}

	internal virtual void EnableFloor (bool flag = true) {
		foreach (GameObject floorGO in floor) {
			floorGO.SetActive(flag);
		}
	}

	public GameObject levelUi {
		get{ return ui; }
		set{ ui = value; }
	}

	public virtual void ReceiveComponentEvent (BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
		return;
	}

	public virtual void OnDestroy () {
		Unsubscribe();
	}

	public virtual void Activate(bool flag = true){
		print("Activate " + flag);
		active = flag;
	}

	internal void EnableHint(BaseComponent component, bool state = true){
		if (component) {
			component.hintEnabled = state;
		}
	}

	internal void EnableHint(View view, bool state = true){
		view.hintEnabled = state;
	}

	/// <summary>
	/// Keeps only one hint; a second one is ignored while one is active. For item hints, it
	/// deselects the selected item when that item is the hint's item1.
	/// </summary>
	internal void ActivateHint (Hint h) {
		if (hint != null) {
			print("There already is an active hint: "+ hint);
			return;
		}

		print("Activate Hint: " + h);

		hint = h;

		if (hint.hintType == Hint.HintType.InventoryReaction || hint.hintType == Hint.HintType.UseItem) {
			if (Inventory.instance.selectedItem != null) {
				if (Inventory.instance.selectedItem.type == hint.item1) {
					Inventory.instance.DeselectItem();
				}
			}
		}

		// For a view hint, the view's inventory item is activated and wasOpened is reset, so
		// HintEvent can tell when the player visits the view. It goes back to the main camera when
		// the player sits in another non-cut-scene view.
		if(hint.hintType == Hint.HintType.OpenView){
            Inventory.instance.ActivateItem(views[hint.viewId].inventoryItemId, true);
            views[hint.viewId].wasOpened = false;
			if((currentView != null && !currentView.isCutScene)|| (views[hint.viewId] != null && views[hint.viewId].parent != null && currentView != null && currentView.id != views[hint.viewId].parent.id)){
                OpenMainCamera();
			}else{
				UpdateHint();
			}
        }
        
        // If the hint targets a view and the player is in a different view that is not its parent,
        // the camera goes back to the main view first.
        if(hint.viewId > -1 && currentView != null && currentView.id != hint.viewId && !currentView.isCutScene){
            if(!(views[hint.viewId].parent != null && currentView.id == views[hint.viewId].parent.id)){
                OpenMainCamera();
            }
        }

		if(hint == null){
			return;
		}

		// Hides the help button while a hint is active, activates both hint items and places the
		// arrow.
		LevelUI.instance.HideHelpButton();

		Inventory.instance.ActivateItem(hint.item1, true);
		Inventory.instance.ActivateItem(hint.item2, true);

		UpdateHint();
	}

	/// <summary>
	/// Undoes ActivateHint: it deactivates the hint items, clears the hint and its arrow, and shows
	/// the help button if allowed.
	/// </summary>
	public void DeactivateHint (){
		if (hint == null) {
			return;
		}

		if(hint.item1 != null){
			Inventory.instance.ActivateItem(hint.item1, false);
		}
		if(hint.item2 != null){
			Inventory.instance.ActivateItem(hint.item2, false);
		}

		hint = null;
		LevelUI.instance.HideHintArrow();

		if (CanShowHelpButton()){
			LevelUI.instance.ShowHelpButton();
		}
	}

	public virtual bool CanShowHelpButton(){
		return true;
	}

	public void UpdateHint () {
		Transform loc = GetHintLocation(hint);

		LevelUI.instance.ShowHintArrow(loc);
	}

	/// <summary>
	/// Returns null for Combined and InventoryReaction hints and for popup view targets. A child
	/// named "HintLocation" is preferred, otherwise the object's own transform is used.
	/// </summary>
	internal Transform GetHintLocation (Hint hint) {
		Transform loc = null;
		GameObject obj = null;

		if (hint == null || hint.hintType == Hint.HintType.CombineItems || hint.hintType == Hint.HintType.InventoryReaction) {
			return loc;
		}

		if (hint.hintType == Hint.HintType.OpenView) {
			if (views[hint.viewId] != null && !views[hint.viewId].isPopup) {
				if (views[hint.viewId].interactable != null) {
					obj = views[hint.viewId].interactable.gameObject;
				} else {
					obj = views[hint.viewId].gameObject;
				}
			}
		} else {
			obj = hint.component.gameObject;
		} 

		if (obj != null) {
			loc = obj.transform.Find("HintLocation");
			loc = (loc == null) ? obj.transform : loc;
		}
		return loc;
	}

	/// <summary>
	/// Returns whether a hint is active, and refreshes its arrow when it is.
	/// </summary>
	public bool ManageHints () {
		if (hint == null) {
			return false;
		}

		UpdateHint();
		return true;
	}

	/// <summary>
	/// Clears the hint when its view was opened, when the matching component reports it, or, for
	/// Combined hints, when either item has no inventory slot (-1).
	/// </summary>
	public void HintEvent (BaseComponent component = null) {
		LevelUI.instance.ResetHelpButton();

		if(hint == null){
			return;
		}

		if (hint.hintType == Hint.HintType.OpenView && views[hint.viewId].wasOpened) {
			DeactivateHint();
		} else if(hint.component != null && component != null && component == hint.component){
			DeactivateHint();
		} else if(hint.hintType == Hint.HintType.CombineItems){
			if((Inventory.instance.GetSlotPositionOfType(hint.item1) == -1 || Inventory.instance.GetSlotPositionOfType(hint.item2) == -1)){
				DeactivateHint();
			}
		}
	}

	/// <summary>
	/// Returns true only when the current view is a Puzzle that is not yet complete, after asking
	/// it to skip.
	/// </summary>
	public bool SkipPuzzle(){
		if(currentView != null && currentView is Puzzle && !((Puzzle)currentView).isComplete){
			((Puzzle)currentView).SkipPuzzle();
			return true;
		}else{
			return false;
		}
	}

	public virtual void SetCompleteState () {
		foreach (GameObject item in itemsToHide) {
			if (item) {
				item.SetActive(false);
			}
		}
	}
}
