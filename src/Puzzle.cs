/*
 * A view whose objects colliders take input only while it is shown and not complete. Shown enables
 * them, Close disables them, and OnComplete marks the puzzle complete, disables them and fires the
 * puzzle Complete event plus an analytics event named after the object.
 */
using UnityEngine; 
using UnityEngine.UI; 

public class Puzzle : View {
	[Space(10)][Header("Puzzle Settings")][Space(10)]
	public Collider[] objects;

	internal bool isComplete;

	public bool canSkip = true;

	internal virtual void OnUpdate(IPuzzlePart puzzlePart = null){
	}

	internal virtual void OnComplete() {
		isComplete = true;
		EnableObjects(false);
		EventManager.FirePuzzleEvent(EventManager.PuzzleEventType.Complete, this);

		AnalyticsManager.TrackCustomEvent(AnalyticsManager.PUZZLE_COMPLETE + gameObject.name);
	}

	internal void EnableObjects (bool flag = true) {
		if (objects == null) {
			return;
		}
		foreach (Collider col in objects) {
			if (col != null) {
				col.enabled = (flag);
			}
		}
	}
	
	internal override void Open () {
		base.Open ();
	}

	internal override void Close () {
		base.Close ();

		EnableObjects(false);
	}
	
	public virtual void SkipPuzzle () {
	}

	public override void Shown () {
		base.Shown();
		if(!isComplete){
			EnableObjects(true);
		}
	}
}
