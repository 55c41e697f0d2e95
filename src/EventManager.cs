/*
 * Provides static publish/subscribe channels that let game systems talk without direct references.
 * Each channel pairs a delegate signature, an enum of event kinds, a static event and a Fire
 * method. Subscribers attach with +=, as Game.Init and GameCamera.OnEnable do, and run
 * synchronously in subscription order when Fire is called. Payloads are loosely typed, so handlers
 * must cast them: Game casts FlashIn data to Flash.FlashType, and GameCamera casts Moved data to
 * float.
 */
using UnityEngine;

public class EventManager {
	public delegate void SystemEvent (SystemEventType type, object data=null);
	public enum SystemEventType{OpenLevelSelect, OpenMainMenu, BackToGame, ChapterLoaded, ChapterInited, ChapterSwitched, 
		StartFlash, FlashIn, FlashOut, BoxTapped, DialogHidden}
	public static event SystemEvent OnSystemEvent;
	/// <summary>
	/// Firing with no subscribers does nothing because of the null check. A handler that throws
	/// stops the remaining handlers for that call.
	/// </summary>
	public static void FireSystemEvent(SystemEventType type, object data=null){
		if (OnSystemEvent != null)
			OnSystemEvent (type, data);
	}

	public delegate void InventoryEvent(InventoryEventType type, InventoryItem item);
	public enum InventoryEventType{Collect, CollectComplete, Select, Deselect, Combine, Drop}
	public static event InventoryEvent OnInventoryEvent;
	public static void FireInventoryEvent(InventoryEventType type, InventoryItem item){
		if (OnInventoryEvent != null)
			OnInventoryEvent (type, item);
	}

	public delegate void MemoryEvent(MemoryEventType type, int id);
	public enum MemoryEventType{Collect}
	public static event MemoryEvent OnMemoryEvent;
	public static void FireMemoryEvent(MemoryEventType type, int id){
		if (OnMemoryEvent != null)
			OnMemoryEvent (type, id);
	}

	public delegate void LevelEvent(LevelEventType type, Level level, object data);
	public enum LevelEventType{OpenView, OpenViewComplete, CloseView, GoBack, PlayerArrived, DialogHidden}
	public static event LevelEvent OnLevelEvent;
	public static void FireLevelEvent(LevelEventType type, Level level, object data){
		if (OnLevelEvent != null)
			OnLevelEvent(type, level, data);
	}

	public delegate void PuzzleEvent(PuzzleEventType type, Puzzle puzzle, object data);
	public enum PuzzleEventType{Complete}
	public static event PuzzleEvent OnPuzzleEvent;
	public static void FirePuzzleEvent(PuzzleEventType type, Puzzle puzzle, object data = null){
		if (OnPuzzleEvent != null)
			OnPuzzleEvent (type, puzzle, data);
	}

	public delegate void GestureEvent (GestureEventType type, object data); 
	public enum GestureEventType{PinchZoomOut, BeginGesture, EndGesture, Moved, LongPress}	
	public static event GestureEvent OnGestureEvent;
	public static void FireGestureEvent(GestureEventType type, object data){
		if (OnGestureEvent != null)
			OnGestureEvent(type, data);
	}
}
