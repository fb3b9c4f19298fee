using System;

/// <summary>
/// The language the player reads. Its index is the column of that language in the string tables,
/// which list Chinese, Japanese and English in that order, as GUI_C does.
/// </summary>
public static class LocalGameSetting
{
    private static readonly string[] _languages = new string[] { "Chinese", "Japanese", "English" };

    public static string Language { get; set; }

    /// <summary>
    /// -1 for a language that has no column, so DataTableManager.GetString gives an empty string.
    /// </summary>
    public static int LanguageSettingIndex
    {
        get { return Array.IndexOf(_languages, Language); }
    }
}
