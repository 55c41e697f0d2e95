/*
 * Builds a ranked list of hints for the current level and manages the player's hint points.
 * UpdateHintsList gathers candidates from enabled views, available inventory combinations and
 * level components. It scores each Hint against the current view and sorts the list so the best
 * hint is first, which ShowHint activates. Init must run before anything else, because it creates
 * the lists and loads the saved point total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hint : IComparable
{
	/// <summary>
	/// Lower enum values score higher, because CalculateScore starts from 10 minus the value.
	/// </summary>
	public enum HintType{CombineItems, InventoryReaction, UseItem, Touch, GiveItem, OpenView};// order of priority
	internal HintType hintType;
	internal int score;
	internal string name;
	internal string item1;
	internal string item2;
	internal int viewId=-1;
	public static int BONUS_VIEW_MATCH = 10;
	public static int BONUS_COMBINE_ITEMS = 1000;
	internal BaseComponent component;

	public void SetData(BaseComponent targetComponent, int view)
	{
		viewId = view;
		component = targetComponent;
		name = component.gameObject.name;

		if (component is Touchable && (component as Touchable).touchableType == Touchable.TouchableType.UseTarget) 
		{
			hintType = HintType.UseItem;
			item1 = (component as Touchable).itemId;
		} else if (component is InventoryReactor) {
			hintType = HintType.InventoryReaction;
			item1 = (component as InventoryReactor).itemId;
		} else if (component is Character && Inventory.instance.GetSlotPositionOfType((component as Character).itemToGive) > -1) {
			hintType = HintType.GiveItem;
			item1 = (component as Character).itemToGive;
		} else
			hintType = HintType.Touch;
	}

	public void SetData(ItemCombination combination)
	{
		hintType = HintType.CombineItems;
		name = "Combine " + combination.itemId1 + combination.itemId2;
		item1 = combination.itemId1;
		item2 = combination.itemId2;
	}

	public void SetData(int view)
	{
		hintType = HintType.OpenView;
		viewId = view;
		name = "View " + viewId;
	}

	public void CalculateScore(int currentView=-1)
	{
		// A UseItem hint (value 2) in the current view scores 10-2+10 = 18. A collectable Touch
		// hint scores 7+10-20 = -3 in view and 7-10 = -3 elsewhere, which ranks it below most
		// hints.
		score = 10 - (int)hintType + (currentView == viewId ? BONUS_VIEW_MATCH : 0);
		if (component != null && component is Touchable && (component as Touchable).touchableType == Touchable.TouchableType.Collectable)
			score -= 10 + (currentView == viewId ? BONUS_VIEW_MATCH : 0);
	}

	public int Compare(object obj1, object obj2)
	{
		Hint hint1 = (Hint)obj1;
		Hint hint2 = (Hint)obj2;
		// Higher scores sort first, so List.Sort leaves the best hint at index 0. The sort does
		// not guarantee an order among equal scores.
		if (hint1.score < hint2.score)
			return 1;
		if (hint1.score > hint2.score)
			return -1;
		else 
			return 0;
	}

	//IComparable -- used by List.Sort();
	public int CompareTo(object otherHint)
	{
		return Compare(this, otherHint);
	}

	public override string ToString ()
	{
		return this.hintType + ", name: " + this.name + ", score: " + this.score;
	}
}

public class Hints {
	public static List<Hint> availableHints;
	public static List<int> skippablePuzzles;
	public static int hintsPoints = 10;
	public static bool canSkipPuzzle;

	public Hints ()
	{
	}

	public static void Init()
	{
		availableHints = new List<Hint> ();
		skippablePuzzles = new List<int> ();
		GameData data = SaveLoad.data;
		// A saved total of -1 keeps the default of 10 points.
		if (data != null)
			if (data.hints != -1)
				hintsPoints = data.hints;
		UpdateState ();
	}

	internal static void UpdateState()
	{
		// Players who removed ads get a fixed 10000 points each time this runs.
		if (Model.haveRemoveAds)
			hintsPoints = 10000;
	}

	public static void ShowHint()
	{
		// When the cost is covered and the level allows a hint, the cost is charged and the
		// top-ranked hint, if there is one, is activated.
		if (hintsPoints < Config.hintPointsForShowHint || (Level.instance != null && !Level.instance.CanShowHint()))
			return;
		if (availableHints.Count > 0)
			Level.instance.ActivateHint (availableHints [0]);
		AddHintPoints (-Config.hintPointsForShowHint);
	}

	public static void SkipPuzzle()
	{
		if (!canSkipPuzzle || Level.instance == null)
			return;

		// Points are charged only when the level reports that the skip happened.
		if (Level.instance.SkipPuzzle ())
			AddHintPoints (-Config.hintPointsForPuzzleSkip);
	}

	public static void UpdateHintsList()
	{
		availableHints.Clear ();
		skippablePuzzles.Clear ();
		Level level = Level.instance;
		// The current view is skippable only if it is an incomplete, skippable puzzle with hints
		// enabled.
		canSkipPuzzle = false;
		//inspect currentview
		canSkipPuzzle = level.currentView != null && level.currentView is Puzzle && (level.currentView as Puzzle).canSkip &&
		!(level.currentView as Puzzle).isComplete && level.currentView.hintEnabled;
		//inspect all views
		for (int i=0; i<level.views.Length; i++)
		{
			View view = level.views [i];
			if (view == null || !view.isEnabled) continue;
			availableHints.AddRange (GetViewHints (view, level.currentView));
		}
		// inspect inventory
		List<ItemCombination> combinations = Inventory.instance.GetAvailableCombinations ();
		for (int i=0; i<combinations.Count; i++)
		{
			Hint hint = new Hint ();
			hint.SetData (combinations [i]);
			availableHints.Add (hint);
		}
		// inspect level components
		foreach (BaseComponent component in level.components)
		{
			if (component != null && component.isEnabled && component.hasHint && component.gameObject.activeSelf && component.hintEnabled)
			{
				// Level-wide inventory reactors count only while their item is held. Their hints
				// carry view id -1, so they get the view bonus only when there is no current view.
				if (component is InventoryReactor && Inventory.instance.GetSlotPositionOfType((component as InventoryReactor).itemId) == -1)
					continue;
				Hint hint = new Hint ();
				hint.SetData (component, -1);
				availableHints.Add (hint);
			}
		}
		// Calculate scores
		int currentView = level.currentView == null ? -1 : level.currentView.id;
		availableHints.ForEach ((Hint hint) =>	{
			hint.CalculateScore (currentView);
		});
		availableHints.Sort ();
		DumpHints ();
	}

	static List<Hint> GetViewHints(View view, View currentView)
	{
		List<Hint> viewHints = new List<Hint> ();
		if (view != null) {
			foreach (BaseComponent component in view.components) {
				if (component != null && component.isEnabled && component.hasHint && component.gameObject.activeSelf && component.hintEnabled) {
					// filter out non-relevant
					if (component is Touchable && (component as Touchable).touchableType == Touchable.TouchableType.OpenView)
						continue;
					// Use targets and inventory reactors are hinted only while their item sits in
					// an inventory slot.
					if (component is Touchable && (component as Touchable).touchableType == Touchable.TouchableType.UseTarget && 
					    Inventory.instance.GetSlotPositionOfType((component as Touchable).itemId) == -1)
						continue;
					if (component is InventoryReactor && Inventory.instance.GetSlotPositionOfType((component as InventoryReactor).itemId) == -1)
						continue;
					// build hint list
					Hint hint = new Hint ();
					hint.SetData (component, view.id);
					viewHints.Add (hint);
				}
			}
			// Puzzles other than the level's current view that are skippable, incomplete and
			// hint-enabled are recorded as skippable and offered as OpenView hints.
			if (view is Puzzle && view != Level.instance.currentView && 
				(view as Puzzle).canSkip && !(view as Puzzle).isComplete && view.hintEnabled) {
				skippablePuzzles.Add (view.id);
				if (view != currentView)
				{
					Hint hint = new Hint ();
					hint.SetData (view.id);
					viewHints.Add (hint);
				}
			}
		}
		return viewHints;
	}

	public static void DumpHints()
	{
		string dump = "Hints:";
		for (int i=0; i<availableHints.Count; i++)
		{
			dump += "\n"+availableHints[i].ToString();
		}
		Debug.Log (dump);
	}

	public static void AddHintPoints(int n)
	{
		// Clamps at zero, so a charge larger than the balance leaves 0, and saves after every
		// change.
		hintsPoints = Math.Max (0, hintsPoints + n);
		SaveLoad.Save ();
	}

}
