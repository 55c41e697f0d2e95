/*
 * Editor-configured asset holding materials, camera presets, tablet-ratio values, glimpse art,
 * fonts and languages. Init publishes it as the static instance, and ScaleManager reads
 * tabletUiScale from there, so Init must run before any such reader. The Header and Space
 * attributes only lay out the inspector.
 */
using UnityEngine;

[CreateAssetMenu]
public class Settings : ScriptableObject {
	public static Settings instance;

	[Header("~ Memory Blocks Settings ~")]

	[Space(10f)]
	[Header("Materials")]
	[Space(10)]
	public Material fadeMaterial;
	public Material litMaterial;
	public Material defaultMaterial;

	[Space(10f)]
	[Header("Camera")]
	[Space(10)]
	public Vector3[] followCameraOffsetPresets;
	public int[] levelFollowOffset;
	public float startZoomOutDistance;
	public float followCameraFOV;

	[Space(10)]
	[Header("Tablet Ratio Settings")]
	[Space(10)]
	public float tabletFollowDistance;
	public float tabletViewDistance;
	public float tabletMenuDistance;
	public float tabletUiScale;

	[Space(10f)]
	[Header("Glimpses")]
	[Space(10)]
	public int[] glimpseColors;
	public Sprite[] glimpseSmallBackgrounds;
	public Sprite[] glimpseBigBackgrounds;

	[Space(10f)]
	[Header("Fonts")]
	[Space(10)]
	public string[] defaultFonts;
	public FontPreset[] fontPresets;
	/// <summary>
	/// Serializable so each preset can be edited as an entry in an inspector list.
	/// </summary>
	[System.Serializable]
	public class FontPreset {
		public string name;
		public int sizeAdjust;
		public Font[] fonts;
	}

	[Space(10f)]
	[Header("Languages")]
	[Space(10)]
	public string[] supportedLanguages;
	public string defaultLanuage;
	public LanguageSet[] languageSets;
	/// <summary>
	/// Serializable so each set can be edited as an entry in an inspector list.
	/// </summary>
	[System.Serializable]
	public class LanguageSet {
		public string name;
		public string[] languages;
		public int fontPreset;
	}

	/// <summary>
	/// Each call replaces the instance, so the asset initialised last is the one everything reads.
	/// </summary>
	public void Init(){
		instance = this;
	}
}
