/*
 * View with empty Start and Update; it adds nothing to View.
 */
using UnityEngine;

public class DeskView : View {

	void Start () {
	}
	
	void Update () {
	}
}
