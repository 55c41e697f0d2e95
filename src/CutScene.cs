/*
 * A static cut scene of a level (Level.cutScenes): GameCamera takes this object's pose and the
 * field of view of sceneCamera, and Level ends the scene after duration seconds.
 */
using UnityEngine;

public class CutScene : MonoBehaviour {
	public int id;
	public float duration;
	public Camera sceneCamera;
}
