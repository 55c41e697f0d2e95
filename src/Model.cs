/*
 * Holds the game's progress as static state: completed levels, collected memories and purchased
 * items. Init copies values from SaveLoad.data when it exists and subscribes to memory events.
 * After that, collecting a memory or completing a purchase updates these fields and saves.
 * Memories are a flat 0/1 array with three slots per level, summed into totalMemoriesCollected.
 */
using UnityEngine;

public class Model {

    public static bool haveLevelPack1;
    public static bool haveLevelPack2;
    public static bool haveRemoveAds;
    public static bool haveAllIn;
    public static bool adClicked;

    public static int NUMBER_OF_LEVELS = 13;
    public static int lastCompleteLevel;
    public static int currentLevel;

    public static int totalMemoriesCollected;

    public static int maxMemories = 36;

    static int memoriesPerLevel = 3;
    public static int[] memories;

    public static bool firstRun = true;

    public static bool showIntro;

    public static void Init() {

        memories = new int[maxMemories];

        UpdateTotalMemories();

        GameData data = SaveLoad.data;

        if (data != null) {
            firstRun = data.firstRun;
            lastCompleteLevel = data.lastCompleteLevel;
            haveLevelPack1 = data.haveLevelPack1;
            haveLevelPack2 = data.haveLevelPack2;
            haveRemoveAds = data.haveRemoveAds;
            haveAllIn = data.haveAllIn;
            memories = data.memories;
            // A missing or empty saved array is replaced by a fresh one of maxMemories (36) slots.
            if (memories == null || memories.Length == 0) {
                memories = new int[maxMemories];
            }
        }

        // Starts on the level after the last completed one, capped at 13, so 13 completed levels
        // still give 13.
        currentLevel = System.Math.Min(lastCompleteLevel + 1, NUMBER_OF_LEVELS);

        EventManager.OnMemoryEvent += HandleMemoryEvent;
        UpdateShopData();
        UpdateTotalMemories();
    }

    static void HandleMemoryEvent(EventManager.MemoryEventType type, int id) {
        if (type == EventManager.MemoryEventType.Collect) {
            // Setting the slot to 1 rather than incrementing it keeps a repeated collect from
            // counting twice.
            memories[id] = 1;
            UpdateTotalMemories();
        }

        // Saves after every memory event, not only after collects.
        SaveLoad.Save();
    }

    static void UpdateShopData() {
        if (haveAllIn) {
            haveLevelPack1 = true;
            haveLevelPack2 = true;
            haveRemoveAds = true;
        }

        // Owning all three items also counts as the bundle, and owning the bundle grants all
        // three.
        if (haveLevelPack1 && haveLevelPack2 && haveRemoveAds) {
            haveAllIn = true;
        }
    }

    public static void PurchaseComplete(string itemId) {
        if (itemId == Payments.SHOP_ITEM_1) {
            haveLevelPack1 = true;
        }

        if (itemId == Payments.SHOP_ITEM_2) {
            haveLevelPack2 = true;
        }

        if (itemId == Payments.SHOP_ITEM_3) {
            haveRemoveAds = true;
        }

        if (itemId == Payments.SHOP_ITEM_4) {
            haveAllIn = true;
        }

        SaveLoad.Save();
        UpdateShopData();
        UpdateTotalMemories();
    }

    static void UpdateTotalMemories() {
        totalMemoriesCollected = 0;
        foreach (int i in memories) {
            totalMemoriesCollected += i;
        }
    }

    public static bool LevelComplete(int level) {
        UpdateTotalMemories();
        // Returns true only when a new furthest level is reached; replaying an earlier level
        // changes nothing.
        if (level > lastCompleteLevel) {
            lastCompleteLevel = level;
            return true;
        }
        return false;
    }

    public static int GetLevelMemoryCount(int levelId) {
        // The final level has no memory slots and reports 0.
        if (memories == null || levelId == NUMBER_OF_LEVELS) {
            return 0;
        }
        
        int collected = 0;
        // Each level has three slots, so level 2 reads indexes 3 to 5.
        int offset = (levelId - 1) * memoriesPerLevel;
        for (int i = offset; i < offset + memoriesPerLevel; i++) {
            collected += memories[i];
        }
        return collected;
    }

    public static GlimpseData GetGlimpseData(int id) {
        GlimpseData data = new GlimpseData() {
            id = id,
            text = Language.GetText("memoryGlimpse" + id),
            background = Main.instance.settings.glimpseBigBackgrounds[Main.instance.settings.glimpseColors[id]],
            item = Resources.Load<Sprite>("Glimpses/" + id)
        };
        return data;
    }
}
