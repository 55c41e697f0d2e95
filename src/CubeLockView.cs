/*
 * Door lock puzzle, solved when each cube's turn count equals the combo entry at the same index
 * and the symbol wheel rests at correctSnapPosition. The solution is checked after every cube turn
 * and whenever the wheel stops.
 */
using System.Linq;
using UnityEngine;

public class CubeLockView : Puzzle {

    private static string WHEEL = "wheel";
    public CubeKey[] cubes;
	public Rotator symbols;
	public int[] combo;
    public bool allCubesPlaced;
	public int correctSnapPosition = 5;

	internal override void Init() {
		base.Init();
		foreach (var cube in cubes) {
			cube.main = this;
		}
	}

	public override void ReceiveComponentEvent(BaseComponent component, BaseComponent.ComponentEventType evt, object value) {
		base.ReceiveComponentEvent(component, evt, value);
		if (component.componentId == WHEEL && evt == BaseComponent.ComponentEventType.Stop) {
			OnUpdate();
		}
	}

	internal override void OnUpdate(IPuzzlePart puzzlePart = null) {
		base.OnUpdate(puzzlePart);
		if (isComplete || cubes.Where((t, i) => t.state != combo[i]).Any() || symbols.snapPosition != correctSnapPosition) return;
		OnComplete();
	}

	public override void SkipPuzzle() {
		base.SkipPuzzle();
		if (!canSkip) return;
		symbols.targetAngle = symbols.snapAngles[correctSnapPosition];
		symbols.snapPosition = correctSnapPosition;
		for (int i = 0; i < cubes.Length; i++) {
			cubes[i].state = combo[i];
			// Each cube is posed one turn short of its target, and Rotate plays the last quarter
			// turn, whose completion runs the check. For example, combo 3 starts at 180 degrees
			// and ends at 270.
			cubes[i].transform.localRotation = Quaternion.Euler(90 * (combo[i] - 1), 0, 0);
			cubes[i].Rotate();
		}
	}
}
