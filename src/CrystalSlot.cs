/*
 * Clickable crystal slot: it forwards clicks to main unless disabled and records the crystal index
 * it holds, with -1 meaning empty.
 */
using UnityEngine;

public class CrystalSlot : MonoBehaviour, IPuzzlePart
{
	internal Puzzle main;

	public int correctCrystal;
	public int currentCrystal = -1;

	private bool isEnabled = true;

	private void OnMouseDown() {
		if (!isEnabled) return;
		main.OnUpdate(this);
	}

	public void Enable(bool flag = true) {
		isEnabled = flag;
	}

	public void FillSlot(int crystal) {
		currentCrystal = crystal;
	}
}
