/*
 * Keeps every analytics event name as a public static string and sends named events to Unity
 * Analytics. Callers first run Init, which builds one shared parameter dictionary holding the
 * version number. After that, each TrackCustomEvent call sends the given name with that same
 * dictionary, so every event carries identical parameters. Nothing in the class keeps a record of
 * what was sent, and any exception from a send is swallowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

/// <summary>
/// The class holds only static members, so no instance or scene object is needed to use it; the
/// Unity base class adds nothing that the shown code relies on.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// This one dictionary is shared by every event sent. It stays null until Init runs. Any entry
    /// that other code adds here would then go out with every later event, not just the next one.
    /// </summary>
    public static Dictionary<string, object> data;
    /// <summary>
    /// Init reads this value only once. The int is boxed into the dictionary at that moment, so
    /// changing this field later has no effect on sent events until Init runs again.
    /// </summary>
    public static int gameVersion = 4;

    #region Common Event Keys
    /// <summary>
    /// Unlike the per-level keys below, these common keys end in an underscore. They are plain
    /// fields, not constants or read-only, so any code can reassign them at run time.
    /// </summary>
    public static string LEVEL_START = "LevelStart_";
    public static string LEVEL_COMPLETE = "LevelComplete_";
    public static string COLLECT_ITEM = "CollectItem_";
	public static string COMBINE_ITEMS = "CombineItems_";
	public static string USE_ITEM = "UseItem_";
    public static string PUZZLE_COMPLETE = "PuzzleComplete_";
    #endregion
    #region Level 1 Event Keys
    /// <summary>
    /// Each per-level key starts with its level number. That prefix is all that keeps similar names
    /// apart, such as the door-symbol puzzle keys for levels 7 and 8.
    /// </summary>
    public static string GET_COCONUT = "Level1_GetCoconut";
    public static string GET_HANDLE = "Level1_GetHandle";
    public static string LOWER_BARS = "Level1_LowerBars";
    public static string SOLVE_STONE_PUZZLE = "Level1_SolveStonePuzzle";
    public static string GIVE_COCONUT = "Level1_GiveCoconut";
    public static string OPEN_DOOR = "Level1_UseKey";
    #endregion
    #region Level 2 Event Keys
    public static string USE_PUZZLE_CYLINDER_PIECE = "Level2_UsePuzzlePiece";
    public static string SOLVE_CYLINDER_PUZZLE = "Level2_SolveCylinderPuzzle";
    public static string GET_HELMET = "Level2_GetHelmet";
    public static string GIVE_MONOCLE = "Level2_GiveMonocle";
    public static string SOLVE_LOCK_NUMBER_PUZZLE = "Level2_SolveLockNumberPuzzle";
    public static string USE_GEM = "Level2_UseGem";
    public static string OPEN_HATCH = "Level2_OpenShaft";
    #endregion
    #region Level 3 Event Keys
    public static string SOLVE_DOOR_LOCK_PUZZLE = "Level3_SolveDoorLockPuzzle";
    public static string SOLVE_CHEST_LOCK_PUZZLE = "Level3_SolveChestLockPuzzle";
    public static string GET_WRENCH = "Level3_GetWrench";
    public static string USE_CROWBAR = "Level3_UseCrowbar";
    public static string OPEN_SUBMARINE_HATCH = "Level3_OpenSubmarineHatch";
    #endregion
    #region Level 4 Event Keys
    public static string GET_UMBRELLA = "Level4_GetUmbrella";
    public static string GIVE_UMBRELLA = "Level4_GiveUmbrella";
    public static string USE_WOODEN_BAR = "Level4_UseWoodenBar";
    public static string SOLVE_DOOR_LOCKPICK_PUZZLE = "Level4_SolveDoorLockpickPuzzle";
    public static string PLACE_BOTH_TILES = "Level4_PlaceBothTiles";
    public static string SOLVE_ELECTRICITY_SWITCH_PUZZLE = "Level4_SolveElectricitySwitchPuzzle";
    #endregion
    #region Level 5 Event Keys
    public static string GET_MIRROR = "Level5_GetMirror";
	public static string GET_TELESCOPE = "Level5_GetTelescope";
	public static string USE_MIRROR = "Level5_UseMirror";
	public static string USE_TELESCOPE = "Level5_UseTelescope";
	public static string SOLVE_SAFE_PUZZLE = "Level5_SolveSafePuzzle";
	public static string SOLVE_DESK_SYMBOLS_PUZZLE = "Level5_SolveDeskSymbolsPuzzle";
	public static string GET_ROPE = "Level5_GetRope";
	public static string GET_LIGHTBULB = "Level5_GetLightbulb";
	public static string USE_LIGHTBULB = "Level5_UseLightbulb";
	public static string SOLVE_COLOR_PUZZLE = "Level5_SolveColorPuzzle";
	public static string PLACE_LADDER = "Level5_PlaceLadder";
    #endregion
    #region Level 6 Event Keys
    public static string GIVE_CLOTH = "Level6_GiveCloth";
    public static string USE_TELEPHONE = "Level6_UseTelephone";
    public static string OPEN_DOORS = "Level6_OpenDoors";
    public static string USE_METAL_DETECTOR = "Level6_UseMetalDetector";
    public static string SOLVE_BLACKBOARD_PUZZLE = "Level6_SolveBlackboardPuzzle";
    public static string SOLVE_PIANO_DOOR_PUZZLE = "Level6_SolvePianoDoorPuzzle";
    public static string LOWER_PIANO = "Level6_LowerPiano";
    public static string SOLVE_FUSE_MACHINE_PUZZLE = "Level6_SolveFuseMachinePuzzle";
    public static string USE_SHOVEL = "Level6_UseShovel";
    public static string OPEN_GATE = "Level6_OpenGate";
    #endregion
    #region Level 7 Event Keys
    public static string SOLVE_HEXAGON_TABLE_PUZZLE = "Level7_SolveHexagonTablePuzzle";
    public static string SOLVE_CONTROLLER_PUZZLE = "Level7_SolveControllerPuzzle";
    public static string SOLVE_DOOR_SYMBOL_PUZZLE = "Level7_SolveDoorSymbolPuzzle";
    #endregion
    #region Level 8 Event Keys
	public static string SOLVE_COLOR_TABLE_PUZZLE = "Level8_SolveColorTablePuzzle";
	public static string SOLVE_TEABOX_PUZZLE = "Level8_SolveTeaboxPuzzle";
	public static string GIVE_MONK_TEA = "Level8_GiveMonkTea";
	/// <summary>
	/// This key's text differs from the level 7 door-symbol key only in its level prefix, so the
	/// two events stay separate in the collected data.
	/// </summary>
	public static string SOLVE_DOOR_SYMBOL2_PUZZLE = "Level8_SolveDoorSymbolPuzzle";
    #endregion
    #region Level 9 Event Keys
	public static string SOLVE_ARROW_PUZZLE = "Level9_SolveArrowPuzzle";
	public static string SOLVE_MEMORY_BOX_PUZZLE = "Level9_SolveMemoryBoxPuzzle";
	public static string SOLVE_FIRST_SLIDER_PUZZLE = "Level9_UseFirstSliderPuzzle";
	public static string SOLVE_SECOND_SLIDER_PUZZLE = "Level9_SolveSecondSliderPuzzle";
	public static string SOLVE_THIRD_SLIDER_PUZZLE = "Level9_SolveThirdSliderPuzzle";
    #endregion
    #region Level 10 Event Keys
	public static string SOLVE_CUP_PUZZLE = "Level10_SolveCupPuzzle";
	public static string SOLVE_MIXER_PUZZLE = "Level10_SolveMixerPuzzle";
	public static string SOLVE_BLACK_PHONE_PUZZLE = "Level10_SolveBlackPhonePuzzle";
    public static string SOLVE_DOOR_KEYCODE_PUZZLE = "Level10_SolveDoorKeycodePuzzle";
    #endregion
    #region Level 11 Event Keys
    public static string SOLVE_LIGHTS_PUZZLE = "Level11_SolveLightsPuzzle";
    public static string SOLVE_FIRST_DOOR_LOCK_PUZZLE = "Level11_SolveFirstDoorLockPuzzle";
    public static string SOLVE_SECOND_DOOR_LOCK_PUZZLE = "Level11_SolveSecondDoorLockPuzzle";
    public static string SOLVE_CABINET_PUZZLE = "Level11_SolveCabinetPuzzle";
    public static string SOLVE_THIRD_DOOR_LOCK_PUZZLE = "Level11_SolveThirdDoorLockPuzzle";
    public static string SOLVE_FINAL_DOOR_LOCK_PUZZLE = "Level11_SolveFinalDoorLockPuzzle";
    #endregion
    #region Level 12 Event Keys
    public static string USE_REMOTE_FIRE_BUTTON = "Level12_UseRemoteFireButton";
    public static string SOLVE_MEMORY_WALL_PUZZLE = "Level12_SolveMemoryWallPuzzle";
    public static string USE_BURNING_LOG = "Level12_UseBurningLog";
    public static string GET_FIRST_HEX_PUZZLE_PIECE = "Level12_GetFirstHexPuzzlePiece";
    public static string GET_SECOND_HEX_PUZZLE_PIECE = "Level12_GetSecondHexPuzzlePiece";
    public static string SOLVE_HEX_COLUMN_PUZZLES = "Level12_SolveHexColumnPuzzles";
    public static string USE_REMOTE_WATER_BUTTON = "Level12_UseRemoteWaterButton";
    public static string SOLVE_HEX_LOCK_DOOR_PUZZLE = "Level12_SolveHexLockDoorPuzzle";
    public static string SOLVE_HEX_ROTATOR_PUZZLE = "Level12_SolveHexRotatorPuzzle";
    public static string USE_REMOTE_HELI_BUTTON = "Level12_UseRemoteHeliButton";
    #endregion

    /// <summary>
    /// Init must run before TrackCustomEvent if events are to carry the version. Each call builds a
    /// new dictionary, which drops any extra entries that were added to the old one. Because of
    /// that rebuild, calling Init again does not throw on the duplicate "version" key.
    /// </summary>
    public static void Init() {
        data = new Dictionary<string, object>();
        // Specify app version in analytics    
        data.Add("version", gameVersion);
    }

	/// <summary>
	/// TrackCustomEvent sends the same shared dictionary with every event name. It does not copy
	/// the dictionary, so entries added by other code between calls change what later events carry.
	/// The event name is passed on unchanged, with no check here.
	/// </summary>
	public static void TrackCustomEvent(string eventId) {
		try {
			// Only exceptions are handled around this call. The call's return value is not
			// examined, so a send that is refused without throwing goes unnoticed too.
			Analytics.CustomEvent(eventId, data);
		} catch (System.Exception) {
			// Error occurred while sending the analytics, no need to do anything, silently fail.
		}
	}
}
