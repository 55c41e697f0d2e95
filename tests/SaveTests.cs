/*
 * Checks that progress, purchases, hint points, sound settings and collected memories get into the
 * save file and come back out. Each test sets the static Model, Hints and Sounds state, or plays
 * the game through the GameTest helpers, and then compares the live value with what SaveLoad reads
 * back. Saved reloads the file into SaveLoad.data so a test can check what reached disk,
 * separately from what is held in memory. SavePath names the file directly so tests can delete it,
 * overwrite it with foreign content, or block it with a directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SaveTests : GameTest {
	/// <summary>
	/// The persistent data path joined with SaveLoad.fileName; tests write foreign bytes here,
	/// delete the file, and put a directory in its place.
	/// </summary>
	static string SavePath => Application.persistentDataPath + SaveLoad.fileName;

	/// <summary>The save file as the program's own load reads it.</summary>
	static GameData Saved() {
		// Clearing data first makes a load that finds nothing usable return null, instead of
		// handing back the object from an earlier load.
		SaveLoad.data = null;
		SaveLoad.Load();
		return SaveLoad.data;
	}

	/// <summary>An exit hotspot (collider first, as Interactable.Awake takes it) the player reaches at once.</summary>
	static void AddExit(Level l) {
		// AddComponent runs Awake at once on an active object, so the collider must already exist
		// when ExitInteractable is added.
		GameObject go = Go("exit", l);
		go.AddComponent<BoxCollider>();
		ExitInteractable exit = go.AddComponent<ExitInteractable>();
		exit.canTeleport = true;
		// Replacing the array makes the exit the level's only interactable.
		l.interactables = new Interactable[] { exit };
	}

	/// <summary>A memory lying in the level, picked up by a tap.</summary>
	static void AddMemory(Level l) {
		Touchable memory = Make<Touchable>("memory", l);
		memory.touchableType = Touchable.TouchableType.Collectable;
		// The id doubles as the memory slot: StoreCollectedMemory reads memories[31] afterwards,
		// and CollectMemory expects the text key memoryGlimpse31.
		memory.itemId = "31";
		l.components = new BaseComponent[] { memory };
	}

	// J25
	[Fact]
	public void SaveAndLoad() {
		// Every saved value differs from its default, so a match after reload can only come from
		// the file; slot 4 is expected to count toward level 2's memories.
		Model.lastCompleteLevel = 5;
		Model.haveLevelPack1 = true;
		Model.memories = new int[Model.maxMemories];
		Model.memories[4] = 1;
		Sounds.muteMusic = true;
		Hints.hintsPoints = 7;
		SaveLoad.Save();
		// The live values are then overwritten and SaveLoad.data is dropped, so every assert after
		// Build depends on reading the file again.
		Model.lastCompleteLevel = 0;
		Model.haveLevelPack1 = false;
		Model.memories = null;
		Sounds.muteMusic = false;
		Hints.hintsPoints = 10;
		SaveLoad.data = null;

		// Build takes the normal start path; with level 5 completed the game resumes at
		// lastCompleteLevel + 1, which is 6.
		MainScene.RegisterChapters();
		MainScene.Build();
		Wait(3f);
		Assert.Equal(6, Model.currentLevel);
		Assert.True(Model.haveLevelPack1);
		Assert.False(Model.firstRun);
		Assert.Equal(1, Model.GetLevelMemoryCount(2));
		// Mute is read from the music AudioSource itself, so the loaded flag must also have been
		// applied to the player.
		Assert.True(Sounds.instance.musicSource.mute);
		Assert.Equal(7, Hints.hintsPoints);
		Assert.Empty(Host.errors);
		// With a directory at the file's path the next write cannot succeed, and Save is expected
		// to return false instead of throwing.
		File.Delete(SavePath);
		Directory.CreateDirectory(SavePath);
		Assert.False(SaveLoad.Save()); // a save that could not be written says so
	}

	// J25: a first run (no file), another program's file or a broken one leave the defaults.
	[Fact]
	public void MissingOrForeignSaveLeavesDefaults() {
		// The four cases are: null writes nothing, a List and a string are valid serialized
		// objects of the wrong type, and two raw bytes are not a serialized stream at all.
		foreach (object foreign in new object[] { null, new List<int> { 5 }, "junk", new byte[] { 1, 2 } }) {
			if (foreign is byte[] bytes)
				File.WriteAllBytes(SavePath, bytes);
			else if (foreign != null)
				using (FileStream f = File.Create(SavePath))
					new BinaryFormatter().Serialize(f, foreign);
			SaveLoad.data = null;
			SaveLoad.Load();
			// Init runs after Load so it starts from whatever Load left in data; with nothing
			// loaded the first-run values apply: 0 levels complete, current level 1, 10 hint
			// points.
			Model.Init();
			Hints.Init();
			Assert.Null(SaveLoad.data);
			Assert.True(Model.firstRun);
			Assert.Equal(0, Model.lastCompleteLevel);
			Assert.Equal(1, Model.currentLevel);
			Assert.Equal(10, Hints.hintsPoints);
			// A good save must still work after a rejected load and read back non-null; the next
			// case then overwrites it.
			SaveLoad.Save();
			Assert.NotNull(Saved());
		}
	}

	// J26
	[Fact]
	public void RecordCompletedLevel() {
		// The exit teleports at once, so one tap completes level 11; the test expects progress to
		// reach both memory and the file with no explicit Save.
		Start(10, 11, AddExit);
		Tap("exit");
		Assert.Equal(11, Model.lastCompleteLevel);
		Assert.Equal(11, Saved().lastCompleteLevel);
		Assert.Empty(Host.errors);
	}

	// J26 J28 J29 J31: the rules under the save: progress only forward, the all-in pack, the
	// hint balance clamped, a level's memories summed.
	[Fact]
	public void ModelRules() {
		Model.Init();
		Hints.Init();
		// LevelComplete(4) returns true and records 4; a later LevelComplete(2) returns false and
		// keeps 4, so a lower level never lowers progress.
		Assert.True(Model.LevelComplete(4));
		Assert.False(Model.LevelComplete(2));
		Assert.Equal(4, Model.lastCompleteLevel);

		// One SHOP_ITEM_4 purchase sets both level packs and ad removal, and the file records it
		// as haveAllIn.
		Model.PurchaseComplete(Payments.SHOP_ITEM_4);
		Assert.True(Model.haveLevelPack1 && Model.haveLevelPack2 && Model.haveRemoveAds);
		Assert.True(Saved().haveAllIn);

		// Removing more points than the balance holds clamps it to 0 rather than going negative,
		// and the clamped 0 is what is saved.
		Hints.AddHintPoints(-25);
		Assert.Equal(0, Hints.hintsPoints);
		Assert.Equal(0, Saved().hints);

		// With slots 6, 8 and 9 set, level 3 counts 2 and level 4 counts 1, while the last level
		// counts 0, so each level sums only its own slots.
		Model.memories[6] = Model.memories[8] = Model.memories[9] = 1;
		Assert.Equal(2, Model.GetLevelMemoryCount(3));
		Assert.Equal(1, Model.GetLevelMemoryCount(4));
		Assert.Equal(0, Model.GetLevelMemoryCount(Model.NUMBER_OF_LEVELS));
	}

	// J27
	[Fact]
	public void LevelUnlocksAndPackGating() {
		Main main = Start(1);
		Tap("playButton");
		Wait(1f);
		LevelSelect select = main.levelSelect;
		Assert.Equal(Language.GetText("playButton").ToUpper(), select.playButtonText.text);
		Assert.Equal(select.playButtonEffect.enabledColor, select.playButtonText.color);
		// Level select opens on the next playable level, with the play label in the enabled
		// colour; one step forward reaches a locked level, whose play tap must leave the location
		// at LEVEL_SELECT.
		Host.Tap(select.nextLevelButton.gameObject);
		Wait(1f);
		Assert.Equal(select.playButtonEffect.disabledColor, select.playButtonText.color); // level 3: above last + 1
		Host.Tap(select.playButton.gameObject);
		Wait(1f);
		Assert.Equal(Main.Location.LEVEL_SELECT, main.location);
	}

	// J28
	[Fact]
	public void PurchaseFlags() {
		Main main = Start(6);
		Tap("playButton");
		Wait(3f);
		// Level 6 needs a pack that is not yet owned, so the play button reads as the shop label
		// and opens the shop window.
		Assert.Equal(Language.GetText("shopButton").ToUpper(), main.levelSelect.playButtonText.text);
		Host.Tap(main.levelSelect.playButton.gameObject);
		Wait(1f);
		Assert.True(main.windows.shopWindow.gameObject.activeSelf);
		// The purchase is fed straight to ProcessPurchase; the flag must be saved, and the same
		// button must turn back into an enabled play button without the screen being reopened.
		Payments.instance.ProcessPurchase(new PurchaseEventArgs(new Product(
			new ProductDefinition(Payments.SHOP_ITEM_1, ProductType.NonConsumable))));
		Assert.True(Model.haveLevelPack1);
		Assert.True(Saved().haveLevelPack1);
		Assert.Equal(Language.GetText("playButton").ToUpper(), main.levelSelect.playButtonText.text);
		Assert.Equal(main.levelSelect.playButtonEffect.enabledColor, main.levelSelect.playButtonText.color);
	}

	// J29
	[Fact]
	public void HintPointBalance() {
		// Starting at zero makes the balance after the ad exactly one rewarded video's worth.
		Hints.hintsPoints = 0;
		Play<Level>(11);
		Tap("helpButton");
		Wait(1f);
		Tap("showHintButton");
		Wait(0.5f);
		Tap("watchAdButton");
		Assert.Equal(Config.hintPointsPerRewardedVideo, Hints.hintsPoints);
		Assert.Equal(Config.hintPointsPerRewardedVideo, Saved().hints);

		// After a SHOP_ITEM_3 purchase the balance reads 10000, and reopening the hints window
		// shows the count ending in ∞.
		Payments.instance.ProcessPurchase(new PurchaseEventArgs(new Product(
			new ProductDefinition(Payments.SHOP_ITEM_3, ProductType.NonConsumable))));
		Tap("hintsBack");
		Wait(1f);
		Tap("helpButton");
		Assert.Equal(10000, Hints.hintsPoints);
		Assert.EndsWith("∞", HintsWindow.instance.hintCountText.text);
	}

	// J30
	[Fact]
	public void CollectMemory() {
		Play<Level>(11, AddMemory);
		// A tap shows the glimpse text; tapping the card closes the box and raises both the
		// level's glimpse counter and the total to 1.
		Tap("memory");
		Wait(1f);
		Assert.Equal(Language.GetText("memoryGlimpse31"), LevelUI.instance.glimpseBox.textfield.text);
		Tap("glimpseCard");
		Wait(3f);
		Assert.False(LevelUI.instance.glimpseBox.gameObject.activeSelf);
		Assert.Equal(1, LevelUI.instance.levelGlimpses.value);
		Assert.Equal(1, Model.totalMemoriesCollected);
		Assert.Empty(Host.errors);
	}

	// J31
	[Fact]
	public void StoreCollectedMemory() {
		Play<Level>(11, AddMemory);
		Tap("memory");
		// No card tap here: after 7 seconds the memory is expected to be counted for the level and
		// stored in slot 31 of the file.
		Wait(7f);
		Assert.Equal(1, Model.GetLevelMemoryCount(11));
		Assert.Equal(1, Saved().memories[31]);
		// The glimpse for 31 uses the item named "31" and background 3 of
		// settings.glimpseBigBackgrounds.
		GlimpseData data = Model.GetGlimpseData(31);
		Assert.Equal("31", data.item.name);
		Assert.Same(Main.instance.settings.glimpseBigBackgrounds[3], data.background);
	}

	// J32
	[Fact]
	public void EarlierLevelsShownSolved() {
		Level1 first = null;
		Play<Level2>(2, l => {
			l.interactables = new Interactable[10];
			l.levelOneShadowHider = Go("shadowHider", l);
			l.helmetReactor = Make<BaseComponent>("helmetReactor", l);
			// Level1 sits under the same parent as Level2, so the setup callback finds it there to
			// give it the parts that Level2 will move.
			first = (Level1)l.transform.parent.GetComponentInChildren<Level1>();
			first.bars = new GameObject[] { Go("bar", first) };
			first.bigStone = Go("bigStone", first);
			first.smallStone = Go("smallStone", first);
		});
		// Starting level 2 is expected to show level 1 solved: the bar lowered to y −3.55 and the
		// stones moved to z 1.4 and 2.1, checked to 3 decimals.
		Assert.Equal(-3.55f, first.bars[0].transform.localPosition.y, 3);
		Assert.Equal(1.4f, first.bigStone.transform.localPosition.z, 3);
		Assert.Equal(2.1f, first.smallStone.transform.localPosition.z, 3);
		Assert.Empty(Host.errors);
	}
}
