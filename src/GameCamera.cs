/*
 * Moves the gameplay camera rig through a small state machine. Menu restores the initial pose,
 * Flythrough waits briefly and then runs the intro zoom, Follow chases the player on a spherical
 * offset each LateUpdate, and Zooming animates toward a view or back to following. A zoom is a
 * LeanTween value from 0 to 1. Its updates move the main camera and recompute the field of view so
 * the look-at target keeps a steady on-screen size; ZoomComplete then switches to targetMode. Init
 * stores the main camera that most methods rely on.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

	public enum CameraMode {Init, Flythrough, Follow, View, Zooming, CutScene, Menu, LevelSelect};
	public CameraMode mode = CameraMode.Follow;
	public CameraMode targetMode = CameraMode.Follow;
	public GameObject player;
	/// <summary>
	/// Fraction of the remaining gap closed per second in FollowPlayer. At 60 fps, 1.01 moves about
	/// 1.7% of the way each frame.
	/// </summary>
	public float damping = 1.01f;
	public float distanceToTarget = 10f;
	public float speed = .1f;
	public float playerSpeedToDistance = 5.6f;
	Vector3 velocity = Vector3.zero;
	public GameObject lookAtTarget;
	public Vector3 zoomStartPosition;
	public Vector3 lookAtStartPosition;
	public Vector3 zoomOutPosition;
	public Vector3	zoomOutRotation	;

	Camera targetCamera;
	Transform targetTransform;
	public float cameraNormaDistance;
	public float slerpValue=0.0000f;
	/// <summary>
	/// Pi/360. It turns a field of view in degrees into half that angle in radians, which the
	/// tangent formulas below need.
	/// </summary>
	const float DEG2RAD_HALF = 0.008726646f;
	public float zoomValue=0;
	float fromFov=0, toFov=0;
	float mainCameraFov;	
	Vector3 from, to;
	Vector3 followTargetFrom;

	Vector3	initPosition;
	Quaternion initRotation;
	Vector3	followCameraTargetPosition;
	public float	lookH=0f;
	public float	lookHLimit=40f;
	public float	lookHMin;
	public float	lookHMax;
	public float	H=0f;
	public float	V=0f;
	[HideInInspector]public float	Distance;
	Vector3	followPreset;
	float 	playerSpeed=0;
	int pinchId = -1;
	/// <summary>
	/// The tablet distances and menuCameraAdjust stay 0 unless Init detects a matching screen
	/// ratio, so they add nothing on other devices.
	/// </summary>
	float tabletFollowDistance;
	float tabletViewDistance;
	float tabletMenuDistance;
	float menuCameraAdjust;
	Camera mainCamera;
	int lookAtTweenId, zoomValueTweenId;


	public void Init(Camera cam)
	{
		mainCamera = cam;

		if (ScaleManager.screenRatio == ScaleManager.RatioType.Ipad || ScaleManager.screenRatio == ScaleManager.RatioType.AndroidTablet) 
		{
			tabletFollowDistance = Main.instance.settings.tabletFollowDistance;
			tabletViewDistance = Main.instance.settings.tabletViewDistance;
			tabletMenuDistance = Main.instance.settings.tabletMenuDistance;
		}

		if (ScaleManager.screenRatio == ScaleManager.RatioType.Wide)
			menuCameraAdjust = ScaleManager.menuCameraAdjust;

		mainCameraFov = Main.instance.settings.followCameraFOV;
		initPosition = gameObject.transform.position;
		initRotation = gameObject.transform.rotation;
		SetMode (CameraMode.Menu);
	}

	internal void StartLevel(Vector3 preset)
	{
		followPreset = preset;
		H = followPreset.x;
		V = followPreset.y;
		Distance = followPreset.z;
		lookH = 0f;
		// Look yaw is limited to ±lookHLimit around zero, which is -40 to 40 with the default.
		lookHMin = lookH - lookHLimit;
		lookHMax = lookH + lookHLimit;
		// Reset look at target
		lookAtTarget.transform.position = GetFollowTargetPosition ();
		SetMode (CameraMode.Flythrough);
	}

	void HandleGestureEvent (EventManager.GestureEventType type, object data)
	{
		if (mode == CameraMode.Follow) {
			// While following, a PinchZoomOut gesture widens the FOV by 5 degrees and EndGesture
			// eases it back. Moved data must be a boxed float, or the cast throws.
			if (type == EventManager.GestureEventType.PinchZoomOut)
				PinchZoomIn ();
			else if (type == EventManager.GestureEventType.EndGesture)
				PinchZoomOut ();
			else if (type == EventManager.GestureEventType.Moved)
			{
				lookH += (float)data;
				lookH = Mathf.Clamp (lookH, lookHMin, lookHMax);
			}
		}
	}
		
	void PinchZoomIn()
	{
		CancelPinch ();
		lookH = 0f;
		pinchId = LeanTween.value (mainCameraFov, mainCameraFov + 5, 1f).setEaseOutExpo().setOnUpdate(UpdatePinchZoom).uniqueId;
	}

	void CancelPinch()
	{
		if (pinchId > -1)
		{
			LeanTween.cancel (pinchId);
			pinchId = -1;
		}
	}

	void UpdatePinchZoom(float value)
	{
		lookH = 0f;
		mainCamera.fieldOfView = value;
	}

	void PinchZoomOut()
	{
		lookH = 0f;
		CancelPinch ();
		pinchId =  LeanTween.value (mainCamera.fieldOfView, mainCameraFov, 1f).setEaseOutExpo().setOnUpdate(UpdatePinchZoom).uniqueId;
	}
		
	Vector3 GetFolloCameraTargetPosition()
	{
		// Eases the cached speed 1/20 of the way toward the player's speed on each call. Moving
		// from 0 toward 1, it reads 0.05 and then 0.0975.
		playerSpeed += (PlayerMovement.playerSpeed - playerSpeed)/20f;
		float playerSpeedDistance = playerSpeedToDistance * playerSpeed + tabletFollowDistance;
		float distance = Distance + playerSpeedDistance;

		// Rotating the backward unit vector by pitch V and yaw H+lookH gives a direction. Scaling
		// it by distance places the camera that far from the point 0.7 above the player.
		Vector3 sourcePosition	=	Quaternion.Euler (V, H+lookH, 0) * -Vector3.forward;	//  Spherical position of the camera in units.
		Vector3 targetPosition	= GetFollowTargetPosition ();

		return targetPosition - sourcePosition*distance;
	}

	public void ZoomDistance(bool direction=true)
	{
		float targetDistance;
		if (direction) 
			targetDistance	=	followPreset.z;
		else
			targetDistance	=	followPreset.z + Main.instance.settings.startZoomOutDistance;
		
		// Eases Distance over 1 s, either to the preset distance or to the preset plus
		// startZoomOutDistance.
		LeanTween.value(Distance, targetDistance, 1f).setOnUpdate(UpdateDistance).setEaseOutCubic();
	}
		
	void UpdateDistance(float value)
	{
		Distance = value;
	}

	public void SetMode(CameraMode m)
	{
		mode = m;
		switch(mode)
		{
		case CameraMode.Flythrough:

			// Invoke finds IntroComplete by its name, so renaming that method silently breaks the
			// intro.
			Invoke ("IntroComplete", 0.2f);
			break;
		case CameraMode.Menu:

			transform.rotation = initRotation;
			// Pulls back along the main camera's forward by the tablet menu distance and sideways
			// by the wide-screen adjustment. Both are 0 on other devices.
			transform.position = initPosition - mainCamera.transform.forward * tabletMenuDistance;
			transform.position = transform.position - mainCamera.transform.right * menuCameraAdjust;
			if (mainCamera != null)
				mainCamera.fieldOfView = mainCameraFov;
			
			StopShake ();
			break;
		}
	}

	void Test()
	{
		SetMode (CameraMode.Menu);
	}

	void UpdateH(float value)
	{
		H = value;
	}

	void IntroComplete()
	{
		// Starts zoomed out by startZoomOutDistance and 25 degrees off the preset yaw. It snaps
		// the rig to that follow position, then eases back to the preset distance over 1 s and to
		// the preset yaw over 0.2 s.
		Distance = followPreset.z + Main.instance.settings.startZoomOutDistance;
		ZoomDistance(true);
		Level.instance.IntroComplete ();
		H = followPreset.x - 25f;
		transform.position = GetFolloCameraTargetPosition ();
		LeanTween.value (H, followPreset.x, 0.2f).setOnUpdate(UpdateH);
	}
		
	internal void StartCutScene (CutScene currentCutScene)
	{		
		if (mainCamera == null)
			return;
		
		mode = CameraMode.CutScene;
		mainCamera.fieldOfView = currentCutScene.sceneCamera.fieldOfView;
		gameObject.transform.position = currentCutScene.gameObject.transform.position;
		gameObject.transform.rotation = currentCutScene.gameObject.transform.rotation;			
	}
		
	// Update is called once per frame
	void LateUpdate () 
	{
		// Flythrough does nothing per frame. Zooming only re-aims the camera, because the zoom
		// tween moves it.
		switch (mode) {
		case CameraMode.Flythrough:
			// fly to first preset view
			break;
		case CameraMode.Follow:
			FollowPlayer ();
			break;
		case CameraMode.Zooming:
			ZoomToView ();
			break;
		}
	}

	void FollowPlayer()
	{
		if (player == null)
			return;

		Vector3	toVector	= GetFolloCameraTargetPosition ();
		Vector3	lerpVector	= Vector3.Lerp (transform.position, toVector, damping*Time.deltaTime);
		transform.position = lerpVector;
		transform.LookAt (GetFollowTargetPosition());
	}

	internal void GotoMainCamera(bool instant)
	{
		// Does nothing when already following. A zoom in progress is cancelled so its tweens stop
		// writing the camera and the look-at target.
		if ((mode == CameraMode.Follow)|| mainCamera == null) 
			return;

		playerSpeed = 0f; 

		if (mode == CameraMode.Zooming)
			CancelZoom ();

		if (!instant) {
			mode = CameraMode.Zooming;
			targetMode = CameraMode.Follow;
			from = mainCamera.transform.position;
			to	= GetFolloCameraTargetPosition ();
			fromFov = mainCamera.fieldOfView;
			toFov = mainCameraFov;
			float zoomTime = GetZoomTime (from, to, Config.viewZoomTime);
			followTargetFrom = lookAtTarget.transform.position;
			zoomValueTweenId = LeanTween.value (0f, 1f, zoomTime).setEase (LeanTweenType.easeInCubic).setOnUpdate (UpdateZoomValue).setOnComplete (ZoomComplete).uniqueId;
		} else {
			mode = CameraMode.Follow;
			mainCamera.fieldOfView = mainCameraFov;
			lookAtTarget.transform.position = GetFollowTargetPosition ();
			gameObject.transform.position = GetFolloCameraTargetPosition ();	
		}
	}

	void UpdateZoomValue(float value)
	{
		// When returning to follow, the look-at point glides from its old spot to the player's
		// follow point as the zoom progresses.
		if (targetMode == CameraMode.Follow) 
			lookAtTarget.transform.position = Vector3.Lerp (followTargetFrom, GetFollowTargetPosition (), value);
		zoomValue = value;
		LerpCamera (value);
	}

	Vector3 GetFollowTargetPosition()
	{
		// Calculate target position
		Vector3	targetPosition	=	player.transform.position;
		targetPosition.y		+=	0.7f;
		return targetPosition;
	}
		
	void ZoomComplete()
	{
		mode = targetMode;
	}
		
	internal void GoToView(View view, int oldViewId=-1, LeanTweenType easingType=LeanTweenType.easeOutCubic)
	{
		if (mainCamera == null)
			return;

		if (mode == CameraMode.Zooming)
			CancelZoom ();

		mode = CameraMode.Zooming;
		targetMode = CameraMode.View;
		from = mainCamera.transform.position;
		// Backs off along the view camera's forward by the tablet distance times the view's own
		// factor. This offset is 0 on non-tablet screens.
		to = view.camera.transform.position - view.camera.transform.forward*tabletViewDistance*view.tabletDistance;
		fromFov = mainCamera.fieldOfView;
		toFov = view.camera.fieldOfView;
		Vector3 toTarget = view.gameObject.transform.position;

		if (oldViewId == -1)
			lookAtTarget.transform.position = GetFollowTargetPosition ();

		// Duration scales with travel distance (see GetZoomTime). A popup view overrides this with
		// a 0.4 s pull-back of 4 units that keeps the follow FOV and target.
		float zoomTime = GetZoomTime (from, to, Config.viewZoomOutTime);
		if (view.isPopup)
		{
			to = from - mainCamera.transform.forward*4f;
			toFov = mainCameraFov;
			toTarget = lookAtTarget.transform.position;
			zoomTime = 0.4f;
		}
				
		zoomValueTweenId = LeanTween.value (0f, 1f, zoomTime).setEase (easingType).setOnUpdate (UpdateZoomValue).setOnComplete (ZoomComplete).uniqueId;
		lookAtTweenId = LeanTween.move (lookAtTarget, toTarget, zoomTime).setEase (easingType).uniqueId; 
	}

	void CancelZoom()
	{
		LeanTween.cancel (lookAtTweenId);
		LeanTween.cancel (zoomValueTweenId);
	}

	public void JumpToView(View view)
	{
		if (mainCamera == null)
			return;
		
		mode = CameraMode.View;
		if (view.isPopup) {
			mainCamera.transform.position = GetFolloCameraTargetPosition ();
			mainCamera.transform.position = mainCamera.transform.position - mainCamera.transform.forward * 4f;
			mainCamera.fieldOfView = mainCameraFov;
			lookAtTarget.transform.position = GetFollowTargetPosition ();
		} else {
			mainCamera.transform.position = view.camera.transform.position;
			mainCamera.fieldOfView = view.camera.fieldOfView;
			lookAtTarget.transform.position = view.gameObject.transform.position;
		}
		
		transform.LookAt (lookAtTarget.transform);
	}

	void UpdateFOV(float newFOV)
	{
		if (mainCamera == null)
			return;
		mainCamera.fieldOfView = newFOV;
	}

	void ZoomToView()
	{
		if (mainCamera == null)
			return;

		mainCamera.transform.LookAt (lookAtTarget.transform);
	}
		
	void LerpCamera(float t)
	{
		// Moves the camera linearly but interpolates the target's apparent size rather than the
		// FOV, so the target stays framed as the distance changes.
		Vector3 newPosition = Vector3.Lerp (from, to, t);
		// Find distance from camera to look at target
		Vector3 target = lookAtTarget.transform.position;

		// Calculate new camera screen scale 
		float 	screenScaleFrom = GetScreenScale (from, target, fromFov);
		float 	screenScaleTo = GetScreenScale (to, target, toFov);

		float screenScale = Mathf.Lerp (screenScaleFrom, screenScaleTo, t);

		// Calculate new FOV to keep target in place
		float newFieldOfView = GetFieldOfView (newPosition, target, screenScale);
		mainCamera.transform.position = newPosition;
		mainCamera.fieldOfView = newFieldOfView;
	}

	float GetScreenScale(Vector3 camera, Vector3 target, float fieldOfView)
	{
		float distance = Vector3.Distance (target, camera);
		// Half-height of the visible area at the target's distance. At 10 units and 60 degrees
		// this is 10*tan(30) ≈ 5.77.
		float screenScale = distance * Mathf.Tan (fieldOfView * DEG2RAD_HALF);
		return screenScale;
	}

	float GetFieldOfView(Vector3 camera, Vector3 target, float screenScale)
	{
		float distance = Vector3.Distance (target, camera);
		float tan = screenScale / distance;
		float phi = Mathf.Atan (tan);
		// Inverse of GetScreenScale: a scale of 5.77 at distance 10 gives a 30 degree half angle,
		// returned as a 60 degree FOV.
		return phi / DEG2RAD_HALF;
	}

	float GetZoomTime(Vector3 fromView, Vector3 toView, float zoomTime)
	{
		float distance = Vector3.Distance (fromView, toView);
		// A non-positive norm distance returns Config.viewZoomTime, whatever zoomTime was passed
		// in.
		if (cameraNormaDistance <= 0f)
			return Config.viewZoomTime;

		float timeRatio = distance / cameraNormaDistance;
		float adjustedTime = zoomTime * timeRatio;
		// For example, 20 units of travel with a norm of 10 and a zoomTime of 1 gives 2 s. Short
		// moves never drop below Config.minZoomTime.
		return adjustedTime < Config.minZoomTime ? Config.minZoomTime : adjustedTime;
	}	

	public 	void Shake(float time = 3.0f, float rotation = 0.06f, float position = .06f)
	{
		iTween.ShakePosition(gameObject, new Vector3(position, position, position), time);
		iTween.ShakeRotation(gameObject, new Vector3(rotation, rotation, rotation), time); 
	}

	void StopShake()
	{
		// iTween.Stop with no arguments stops every iTween in the scene, not only this rig's
		// shakes.
		iTween.Stop ();
	}
		
	public void OnEnable()
	{
		// Gestures are handled only while the camera is enabled, and OnDisable removes the
		// handler.
		EventManager.OnGestureEvent += HandleGestureEvent;
	}

	public void OnDisable()
	{
		EventManager.OnGestureEvent -= HandleGestureEvent;
	}
}
