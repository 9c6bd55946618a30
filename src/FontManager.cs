namespace Creatures
{
    /// <summary>
    /// Sets up the client language after patching: the UI font for the language (drawing, which
    /// does nothing headless) and the language of the table texts.
    /// </summary>
    public static class FontManager
    {
        public static void SetLanguage(Language language)
        {
        }

        /// <summary>
        /// Language.None means none was chosen, and the tables keep their own default.
        /// </summary>
        public static void ChangeLocalizationText(Language language)
        {
            if (language != Language.None)
            {
                GSingleton<StringTableLoader>.instance.ChangeLanguage(language);
            }
        }

        public static void ChangeUIFont(Language language)
        {
        }
    }
}
