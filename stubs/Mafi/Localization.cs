// Stand-in for the game's API (its Mafi.* assemblies): localized strings. The game would look a
// string's id up in its own translations; the stand-in has none, so a string keeps the text the
// mod gives it.
namespace Mafi.Localization;

public readonly struct LocStr {
    public readonly string Id;
    public readonly string TranslatedString;

    public LocStr(string id, string translatedString) {
        Id = id;
        TranslatedString = translatedString;
    }

    public override string ToString() => TranslatedString;
}

/// <summary>A localized template with two placeholders.</summary>
public readonly struct LocStr2 {
    public readonly string Id;
    public readonly string Template;

    public LocStr2(string id, string template) {
        Id = id;
        Template = template;
    }

    public LocStrFormatted Format(string arg0, string arg1) => new LocStrFormatted(string.Format(Template, arg0, arg1));
}

public readonly struct LocStrFormatted {
    public readonly string Value;

    public LocStrFormatted(string value) {
        Value = value;
    }
}

public static class Loc {
    public static LocStr Str(string id, string enText, string comment) => new LocStr(id, enText);

    public static LocStr2 Str2(string id, string enText, string comment) => new LocStr2(id, enText);
}

public sealed class LangInfo {
    /// <summary>A culture id such as en-US or zh-CN.</summary>
    public readonly string CultureInfoId;

    public LangInfo(string cultureInfoId) {
        CultureInfoId = cultureInfoId;
    }
}

public static class LocalizationManager {
    /// <summary>The game's language, set by the host.</summary>
    public static LangInfo CurrentLangInfo { get; set; } = new LangInfo("en-US");

    public static LocStr CreateAlreadyLocalizedStr(string id, string text) => new LocStr(id, text);
}
