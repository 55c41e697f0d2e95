/*
 * Second crystal slot puzzle, driven by touchable targets instead of direct clicks. While the view
 * is open, it listens for inventory selections, points the use-targets at the selected crystal and
 * hints the target whose index matches that crystal. Component events from a slot id either place
 * the crystal the event carries or pick a wrongly placed one back up. A correct placement locks
 * that target and counts toward completion. slotTouchIds, crystalTargets and
 * crystalPlacedTransforms are indexed by slot, while items and crystalObjs are indexed by crystal.
 */
using UnityEngine;

public class ControllerViewV2 : Puzzle {
    public CrystalTarget[] crystalTargets;
    [SerializeField] private string[] slotTouchIds;
    [SerializeField] private GameObject[] crystalObjs;
    [SerializeField] private Transform[] crystalPlacedTransforms;

    public string[] items;

    /// <summary>
    /// Number of targets locked with their correct crystal. It is only ever incremented, and
    /// CheckPuzzle completes the puzzle once it reaches four.
    /// </summary>
    private int correctCrystals;

    internal override void Open() {
        base.Open();
        // Paired with the unsubscribe in Close, so the handler is active only while this view is
        // open.
        EventManager.OnInventoryEvent += ReceiveInventoryEvent;
    }

    internal override void Close() {
        base.Close();
        EventManager.OnInventoryEvent -= ReceiveInventoryEvent;
    }

    public void ReceiveInventoryEvent(EventManager.InventoryEventType evt, InventoryItem item) {
        if (evt == EventManager.InventoryEventType.Select) {
            var itemIndex = System.Array.IndexOf(items, item.type);
            if (itemIndex > -1) {
                // Every target in UseTarget mode is set to accept the selected crystal, while
                // Pickable targets keep the id of the crystal they hold. Only the target at the
                // crystal's own index is hinted; for example, selecting items[2] hints
                // crystalTargets[2].
                for (int i = 0; i < crystalTargets.Length; i++) {
                    if (crystalTargets[i].touchableType == Touchable.TouchableType.UseTarget) { 
                        crystalTargets[i].itemId = items[itemIndex];
                    }
                    if (i == itemIndex) {
                        Level.instance.EnableHint(crystalTargets[i], true);
                    } else {
                        Level.instance.EnableHint(crystalTargets[i], false);
                    }
                }
            }
        }
    }

    public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
        base.ReceiveComponentEvent(component, evt, value);
        // value carries the item id. A component that is not in slotTouchIds, or an item that is
        // not in items, is ignored.
        var compIndex = System.Array.IndexOf(slotTouchIds, component.componentId);
        if (compIndex > -1) {
            var itemIndex = System.Array.IndexOf(items, (string)value);
            if (itemIndex > -1) {
                // UseTarget places the crystal and then checks it. Pickable mode, which is set
                // after a wrong placement, takes the crystal back instead.
                if (crystalTargets[compIndex].touchableType == Touchable.TouchableType.UseTarget) {
                    PlaceCrystal(itemIndex, compIndex);
                    
                    CheckPlacedCrystal(itemIndex, compIndex);
                    CheckPuzzle();
                } else if (crystalTargets[compIndex].touchableType == Touchable.TouchableType.Pickable) {
                    PickCrystal(itemIndex, compIndex);
                }
            }
        }
    }

    void PickCrystal(int itemIndex, int targetIndex) {
        crystalObjs[itemIndex].SetActive(false);
        // The target returns to empty UseTarget mode so that another crystal can be placed there.
        crystalTargets[targetIndex].touchableType = Touchable.TouchableType.UseTarget;
        crystalTargets[targetIndex].currentCrystal = -1;
        Sounds.instance.Play("ClickDistinct", 1f, true);
    }

    void PlaceCrystal(int itemIndex, int targetIndex) {
        crystalObjs[itemIndex].SetActive(true);
        crystalObjs[itemIndex].transform.localPosition = crystalPlacedTransforms[targetIndex].localPosition;
        crystalTargets[targetIndex].currentCrystal = itemIndex;
        Sounds.instance.Play("stoneImpact", 1f, true);
    }

    void CheckPlacedCrystal(int itemIndex, int targetIndex) {
        if (crystalTargets[targetIndex].currentCrystal == crystalTargets[targetIndex].correctCrystal) {
            correctCrystals++;
            crystalTargets[targetIndex].Enable(false);
            // Lock-in animation: the crystal sinks by a fixed offset and turns a quarter turn,
            // with a sound at the start and another at the end.
            LeanTween.moveLocalY(crystalObjs[itemIndex], crystalObjs[itemIndex].transform.localPosition.y - 0.0658297f, 0.8f)
                .setEaseOutCubic().setDelay(0.2f);
            LeanTween.rotateAroundLocal(crystalObjs[itemIndex], new Vector3(0, 0, 1), 90, 0.8f).setEaseOutCubic().setDelay(0.2f)
                .setOnComplete(CrystalLockInPlaceComplete).setOnStart(StartCrystalLockInPlace);
            // After 0.2 seconds, the next empty target is hinted if nothing is selected.
            Invoke("CheckNextCrystal", 0.2f);
        } else {
            // A wrong crystal turns the target Pickable under that crystal's id, so touching the
            // target again removes the crystal.
            crystalTargets[targetIndex].touchableType = Touchable.TouchableType.Pickable;
            crystalTargets[targetIndex].itemId = items[itemIndex];
        }
    }

    void CheckNextCrystal() {
        // Only when no item is selected: the first target without a crystal is pointed at the
        // crystal of the same index and hinted. For example, with targets 0 and 1 filled, target 2
        // gets items[2]. Wrongly filled targets also hold a crystal index and are skipped.
        if (Inventory.instance.GetSelectedItemType() == "none") {
            for (int i = 0; i < crystalTargets.Length; i++) {
                if (crystalTargets[i].currentCrystal < 0) {
                    crystalTargets[i].itemId = items[i];
                    Level.instance.EnableHint(crystalTargets[i], true);
                    break;
                }
            }
        }
    }

    void StartCrystalLockInPlace() {
        Sounds.instance.Play("concreteSlideShort", 0.5f, true);
    }

    void CrystalLockInPlaceComplete() {
        Sounds.instance.Play("ReleaseSlider", 0.5f, true);
    }

    void CheckPuzzle() {
        if (isComplete) return;
        // The threshold is a fixed four, not crystalTargets.Length. Completion fires one second
        // later while every crystal spins half a turn.
        if (correctCrystals >= 4) {
            foreach (var g in crystalObjs) {
                LeanTween.rotateAroundLocal(g, new Vector3(0, 0, 1), 180, 1f).setEaseOutCubic().setDelay(1f);
            }
            Invoke("OnComplete", 1f);
        }
    }
}
