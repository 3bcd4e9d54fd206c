/*
 * Holds a private lookup from culture names such as "ja-JP" to English display names, with paired
 * entries for each neutral culture and one regional culture of it.
 */
using System.Collections.Generic;

namespace EasySpeechManager
{
    /// <summary>
    /// 主要なカルチャー名辞書
    /// </summary>
    public static class PopularCultureNameDictionary
    {
        private static Dictionary<string, string> Dictionary = new Dictionary<string, string>()
        {
            {"af", "Afrikaans"},
            {"af-ZA", "Afrikaans"},
            {"en", "English"},
            {"en-US", "English(UnitedStates)"},
            {"fr", "French"},
            {"fr-FR", "French(France)"},
            {"ja", "Japanese"},
            {"ja-JP", "Japanese(Japan)" },
        };
    }
}
