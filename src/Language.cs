/*
 * Loads the localized string table and font preset for the device language, using
 * Settings.instance. LoadLanguage takes the system language, falls back to the configured default
 * when that language is unsupported, and parses a key=value text resource. SetFontPreset then
 * picks the font preset for that language. GetText and SetFont serve lookups afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Language {

    public static string GERMAN = "German";
    public static string NULL_TEXT = "null";

    public static string currentLanguage;

    static Dictionary<string, string> textItems;

    public static Settings.FontPreset currentFontPreset;
    public static string[] defaultFonts;
    static bool isDefaultFont;

    public static void Init() {
        LoadLanguage();
        SetFontPreset();
    }

    static void SetFontPreset() {
        defaultFonts = Settings.instance.defaultFonts;
        Settings.LanguageSet[] sets = Settings.instance.languageSets;

        foreach (Settings.LanguageSet set in sets) {
            if (set != null) {
                int lang = System.Array.IndexOf(set.languages, currentLanguage);
                // A set matches only if it lists the current language, and the first match wins;
                // if none matches, currentFontPreset keeps its prior value.
                int preset = (lang == -1) ? -1 : set.fontPreset;
                if (preset > -1) {
                    currentFontPreset = Settings.instance.fontPresets[set.fontPreset];
                    break;
                }
            }
        }
    }

    static void LoadLanguage() {
        currentLanguage = Application.systemLanguage.ToString();

        if (System.Array.IndexOf(Settings.instance.supportedLanguages, currentLanguage) == -1) {
            currentLanguage = Settings.instance.defaultLanuage;
        }

        TextAsset file = Resources.Load("Language/" + currentLanguage) as TextAsset;
        string content = file.text;

        textItems = new Dictionary<string, string>();

        string[] textLines = content.Split('\n');
        for (int i = 0; i < textLines.Length; i++) {
            string[] text = (textLines[i].Split('='));
            if (text.Length < 2) {
                continue;
            }
            string key = FirstLetterToLower(text[0]);

            string t = text[1].Replace("<br>", "\n");
            // Only the first '=' separates key from value; later pieces are rejoined, so "a=b=c"
            // stores key a with value "b=c".
            if (text.Length > 2) {
                for (int n = 2; n < text.Length; n++) {
                    t += "=" + text[n].Replace("<br>", "\n");
                }
            }


            // Dictionary.Add throws when the same key appears twice in the file.
            textItems.Add(key, t);
        }
    }

    public static string GetText(string key) {
        key = FirstLetterToLower(key);
        if (key != null && textItems != null && textItems.ContainsKey(key)) {
            return textItems[key];
        }

        return NULL_TEXT;
    }

    /// <summary>
    /// Keys are compared with a lowercase first letter, so "LevelName1" and "levelName1" reach the
    /// same entry; one-character strings stay unchanged.
    /// </summary>
    public static string FirstLetterToLower(string str) {
        if (str == null) {
            return null;
        }
        if (str.Length > 1) {
            return char.ToLower(str[0]) + str.Substring(1);
        }
        return str;
    }

    internal static void SetFont(Text text) {
        if (currentFontPreset == null || text == null || text.font == null) {
            return;
        }

        // Font name and style are joined, so a font named X in Bold gives "XBold". Its index in
        // defaultFonts selects the replacement from the current preset.
        string fontName = text.font.name + text.fontStyle;
        int index = System.Array.IndexOf(defaultFonts, fontName);
        if (index > -1) {
            text.font = currentFontPreset.fonts[index];
            text.fontStyle = FontStyle.Normal;
        }
    }
}
