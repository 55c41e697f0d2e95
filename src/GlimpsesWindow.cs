/*
 * Window listing every memory in a grid. LoadGlimpses creates one GlimpseItem per memory, puts a
 * chapter header before each group of nine and unlocks those already collected. While the window
 * exists, Collect events unlock items too. Each item shows "locked" until Unlock swaps in its
 * background sprite, item image and stored text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GlimpseItem : MonoBehaviour {
	public Text description;
	public Image glimpseItem;
	public Image backgroundColor;

	string unlockedText;

	[HideInInspector]
	public GlimpseData data;

	public void Init() {
		description.text = Language.GetText("locked").ToUpper();
	}

	public void SetData(GlimpseData glimpse) {
		data = glimpse;
		this.glimpseItem.sprite = glimpse.item;
		this.unlockedText = glimpse.text;
	}

	public void Unlock() {
		backgroundColor.sprite = data.background;
		glimpseItem.gameObject.SetActive(true);
		description.text = unlockedText;
	}
}

public class GlimpsesWindow : BaseWindow {
	public List<GlimpseItem> glimpses;
	public GameObject gamePrefab, chapterPrefab;
	public GameObject grid;

	public Text header;

	public override void Init() {
		base.Init();

		glimpses = new List<GlimpseItem>();

		LoadGlimpses();

		header.text = Language.GetText("memoriesHeader").ToUpper();

		// Removing the handler before adding it keeps a repeated Init from subscribing twice.
		EventManager.OnMemoryEvent -= HandleMemoryEvent;
		EventManager.OnMemoryEvent += HandleMemoryEvent;
	}

	void OnDestroy() {
		EventManager.OnMemoryEvent -= HandleMemoryEvent;
	}

	void HandleMemoryEvent(EventManager.MemoryEventType type, int id) {
		if (type == EventManager.MemoryEventType.Collect) {
			// Uses the event id as a list index, so it relies on ids matching creation order.
			glimpses[id].Unlock();
		}
	}

	void LoadGlimpses() {
		for (int i = 0; i < Model.maxMemories; i++) {
			// For example, i = 0 gives the key "chapter01" and i = 9 gives "chapter02".
			if (i % 9 == 0) {
				Text txt = Instantiate(chapterPrefab, grid.transform).GetComponentInChildren<Text>();
				txt.text = Language.GetText("chapter0"+(i/9+1)).ToUpper();
			}
			GlimpseItem glimpse = Instantiate(gamePrefab, grid.transform).GetComponent<GlimpseItem>();
			glimpses.Add(glimpse);
			glimpse.Init();
			GlimpseData g = Model.GetGlimpseData(i);
			glimpse.SetData(g);
			if (Model.memories[g.id] == 1) {
				glimpse.Unlock();
			}
		}
	}

	public override void Open() {
		base.Open();

		// Scrolls the grid back to the top each time the window opens.
		grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, 0, 0);
	}
}
