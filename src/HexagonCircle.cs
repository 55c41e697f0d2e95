/*
 * Reports clicks on this piece to its puzzle while enabled, and shows or hides its highlight
 * object.
 */
using UnityEngine;

public class HexagonCircle : MonoBehaviour, IPuzzlePart
{
	internal Puzzle main;
	public int Id;
	public GameObject activeCircle;
	public GameObject center;

	/// <summary>
	/// Starts true, so clicks work until disabled.
	/// </summary>
	bool isEnabled = true;

	void OnMouseDown()
	{
		if (!isEnabled)
		{
			return;
		}
		main.OnUpdate(this);
	}

	public void Activate(bool flag=true)
	{
		activeCircle.SetActive(flag);
	}

	public void Enable(bool flag=true){
		isEnabled = flag;
	}
}
