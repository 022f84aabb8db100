// Stand-in for the I2 Localization package (not served by any registry): the languages the game
// knows and the current one. Written for this project.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly List<string> Languages = new List<string>();

        public static string CurrentLanguage { get; set; }

        /// <summary>Stand-in only: adds a language, as a language source in the editor holds it.</summary>
        public static void AddLanguage(string language)
        {
            if (!Languages.Contains(language)) Languages.Add(language);
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true) =>
            Languages.Contains(Language);
    }
}
