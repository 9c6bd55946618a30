namespace Creatures
{
    /// <summary>
    /// Texts of the start screens (patch progress and patch errors), shown before any patched
    /// content is loaded: they come from the localisation file that ships with the app.
    /// </summary>
    public class SystemTextLocalize : GSingleton<SystemTextLocalize>
    {
        public string GetText(string key)
        {
            return Localization.Get(key);
        }
    }
}
