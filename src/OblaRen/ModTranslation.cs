using Mafi;
using Mafi.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace OblaRen;

/// <summary>
/// Global translation helper for the OblaRen mod.
/// Loads translations from JSON files in the mod's translations/ folder.
///
/// Usage:
///   ModTranslation.Get("English text")              → translated string
///   ModTranslation.GetFmt("template {0}", arg)       → formatted translated string
///   ModTranslation.Loc("English text")               → LocStrFormatted for localized properties
///   ModTranslation.LocFmt("template {0}", arg)       → formatted LocStrFormatted
///
/// Translation JSON format (translations/{langCode}.json):
///   { "English string": "Translated string", ... }
///
/// Falls back to English identity (returns original string) when no translation found.
/// </summary>
internal static class ModTranslation {
    /// <summary>
    /// Keys are the English source strings; Get returns the key itself when it finds no entry.
    /// </summary>
    private static readonly Dictionary<string, string> s_translations = new();
    private static bool s_initialized;

    /// <summary>
    /// Load translations from the mod's translations/ folder. Runs only once.
    /// Uses the game's current language culture ID (e.g. en-US → "en.json", zh-CN → "zh.json").
    /// </summary>
    public static void Initialize(string modRootPath) {
        // The flag is set before loading, so a failed load is not retried and the table stays
        // empty.
        if (s_initialized) return;
        s_initialized = true;

        try {
            string cultureId = LocalizationManager.CurrentLangInfo.CultureInfoId;
            // Extract language code from culture ID (e.g. "en-US" → "en", "zh-CN" → "zh")
            string langCode = cultureId.Length >= 2 ? cultureId.Substring(0, 2) : "en";

            string translationsDir = Path.Combine(modRootPath, "translations");
            string jsonPath = Path.Combine(translationsDir, langCode + ".json");

            // Fallback: try en.json if specific language file doesn't exist
            if (!File.Exists(jsonPath)) {
                jsonPath = Path.Combine(translationsDir, "en.json");
            }

            // The en.json fallback may also be missing; then only a warning is logged and every
            // lookup returns its English text.
            if (File.Exists(jsonPath)) {
                s_translations.Clear();
                string jsonContent = File.ReadAllText(jsonPath);
                AddRange(s_translations, ParseJson(jsonContent));
            } else {
                Log.Warning($"[OblaRen] Translation file not found: {jsonPath}");
            }
        } catch (Exception ex) {
            Log.Warning($"[OblaRen] Failed to load translations: {ex.Message}");
        }
    }

    /// <summary>Get translated string. Falls back to English if not found.</summary>
    public static string Get(string englishText) {
        // Until Initialize has loaded a file, this always returns the input unchanged.
        return s_translations.TryGetValue(englishText, out string translated) ? translated : englishText;
    }

    /// <summary>Get translated format string with arguments.</summary>
    public static string GetFmt(string template, params object[] args) {
        string translated = Get(template);
        try {
            // A translation whose placeholders do not fit the arguments throws; the English
            // template is then formatted instead.
            return string.Format(translated, args);
        } catch {
            // If the English template itself is malformed, this call throws to the caller.
            return string.Format(template, args);
        }
    }

    /// <summary>Create a LocStrFormatted from a (possibly translated) English string.</summary>
    public static LocStrFormatted Loc(string text) => new LocStrFormatted(Get(text));

    /// <summary>Create a localized formatted string with arguments.</summary>
    public static LocStrFormatted LocFmt(string template, params object[] args) => new LocStrFormatted(GetFmt(template, args));

    /// <summary>Retrieve by translation key instead of English text.</summary>
    public static string Tr(string key) => Get(key);

    /// <summary>Simple JSON parser for { "key": "value", ... } format.</summary>
    private static Dictionary<string, string> ParseJson(string json) {
        var dict = new Dictionary<string, string>();
        // Matches only flat "string": "string" pairs, with escaped characters allowed inside the
        // quotes. Nested objects, numbers and non-string values are skipped.
        var matches = Regex.Matches(json, @"""((?:[^""\\]|\\.)*)""\s*:\s*""((?:[^""\\]|\\.)*)""");
        foreach (Match m in matches) {
            string key = Unescape(m.Groups[1].Value);
            string value = Unescape(m.Groups[2].Value);
            // For a duplicate key, the last pair in the file wins.
            dict[key] = value;
        }
        return dict;
    }

    private static string Unescape(string s) {
        // One pass, so the backslash that an escaped backslash leaves does not start another escape.
        return Regex.Replace(s, @"\\(u[0-9a-fA-F]{4}|[""\\nt])", m => m.Groups[1].Value switch {
            "n" => "\n",
            "t" => "\t",
            { Length: 5 } hex => ((char)Convert.ToInt32(hex.Substring(1), 16)).ToString(),
            var escaped => escaped,
        });
    }

    private static void AddRange(this Dictionary<string, string> dict, Dictionary<string, string> other) {
        // Keys already present are overwritten rather than rejected.
        foreach (var kvp in other) dict[kvp.Key] = kvp.Value;
    }
}
