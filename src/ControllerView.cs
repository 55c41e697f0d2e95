/*
 * Crystal slot puzzle: each slot forwards its clicks here, and a click either takes back the
 * crystal in that slot or places the selected inventory crystal into it. A crystal's index in
 * items also indexes crystalsUsed and the slot's currentCrystal. Once every slot holds its correct
 * crystal, all crystals spin half a turn and OnComplete runs two seconds later.
 */
using System.Linq;
using UnityEngine;

public class ControllerView : Puzzle {

	public string[] items;
	public CrystalSlot[] slots;
	public GameObject[] crystalsUsed;

	internal override void Init() {
		base.Init();
		foreach (var sl in slots) {
			sl.main = this;
		}
	}

	internal override void OnUpdate(IPuzzlePart puzzlePart = null) {
		base.OnUpdate(puzzlePart);

		var slot = (CrystalSlot) puzzlePart;
		// A filled slot is emptied on click: the crystal goes back to the inventory, and its scene
		// object is hidden.
		if (slot.currentCrystal != -1) {
			Sounds.instance.Play("ClickDistinct", 1f, true);
			Inventory.instance.CollectItem(items[slot.currentCrystal]);
			crystalsUsed[slot.currentCrystal].SetActive(false);
			slot.currentCrystal = -1;
			CheckPuzzle();
			return;
		}

		// The selected item's position in items is the crystal index. An item that is not in items
		// is ignored.
		var index = System.Array.IndexOf(items, Inventory.instance.GetSelectedItemType());
		if (index == -1) return;
		Inventory.instance.RemoveItemOfType(items[index]);
		crystalsUsed[index].transform.localPosition = slot.transform.localPosition;
		crystalsUsed[index].SetActive(true);
		Sounds.instance.Play("stoneImpact", 1f, true);
		slot.FillSlot(index);
		// A correct crystal disables its slot, so it can no longer be taken back. It then sinks
		// and turns a quarter turn.
		if (slot.currentCrystal == slot.correctCrystal) {
			slot.Enable(false);
			LeanTween.moveLocalY(crystalsUsed[index], crystalsUsed[index].transform.localPosition.y - 0.0658297f, 0.8f).setEaseOutCubic().setDelay(0.2f);
			LeanTween.rotateAroundLocal(crystalsUsed[index], new Vector3(0, 0, 1), 90, 0.8f).setEaseOutCubic().setDelay(0.2f).setOnComplete(() => {
                Sounds.instance.Play("ReleaseSlider", 0.5f, true);
            });
		}
		CheckPuzzle();
	}

	private void CheckPuzzle() {
		if (isComplete) return;
		if (slots.Any(sl => sl.currentCrystal != sl.correctCrystal)) return;
		foreach (var g in crystalsUsed) {
			LeanTween.rotateAroundLocal(g, new Vector3(0, 0, 1), 180, 1f).setEaseOutCubic().setDelay(1f);
		}
		Invoke("OnComplete", 2f);
	}
}
