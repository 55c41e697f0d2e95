/*
 * Points a gauge needle at a clamped value. Each frame the shown value moves 1/easing of the
 * remaining gap, and the angle runs linearly from startAngle to endAngle; for example, 20 of
 * maxValue 40 gives the midpoint.
 */
using UnityEngine;

public class PressureArrow : MonoBehaviour {

	public float maxValue = 40;
	public float easing = 10;
	public float startAngle;
	public float endAngle;
	public float angleDistance;
	public float value;
	public float renderValue;
	public float percent;
	public bool shake;
	public Vector3 axis;
	// Use this for initialization
	void Start () {
		angleDistance = endAngle - startAngle;
	}
	
	public void SetValue (float n) {
		value = n;
		value = Mathf.Clamp(value, 0,maxValue);
	}

	// Update is called once per frame
	void Update () {
		renderValue += (value - renderValue) / easing;
		percent = renderValue / maxValue;
		var angle = startAngle + angleDistance * percent;
		if (shake) {
			// Random.Range(0,4) with ints gives 0 to 3, so the shake adds -2 to +1 degrees.
			angle 			+= -2 + Random.Range(0,4);
		}

		transform.localRotation = Quaternion.AngleAxis(angle, axis);
	}
}
