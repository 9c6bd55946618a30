using System.Collections.Generic;
using Creatures;

/// <summary>
/// The language choice of the options: one button per language the client ships, each part
/// numbered by its Language. A choice becomes the client language and reloads the texts and
/// fonts as the start does, then the options show its flag.
/// </summary>
public class SelectLanguagePopup : PopupBase
{
    /// <summary>
    /// The languages with texts in the client. With one, the options hide the choice.
    /// </summary>
    public static List<Language> _supportLanguageList = new List<Language> { Language.Korean, Language.English };

    public override void OnInitialize()
    {
        foreach (Language language in _supportLanguageList)
        {
            Language choice = language;
            EventDelegate.Add(GetPart<UIButton>((int)language).onClick, () => SelectLanguage(choice));
        }
    }

    public void OpenPopupByOptionSetting()
    {
        OpenPopup(false);
    }

    private void SelectLanguage(Language language)
    {
        CreaturesConfig._language = language;

        FontManager.SetLanguage(language);
        FontManager.ChangeLocalizationText(language);
        FontManager.ChangeUIFont(language);
        DialogTextLocalize.LoadDialogText(language);

        ClosePopup();
        ((OptionSettingView)ContentsViewBase.GetView(ViewNo.OptionSettingView)).UpdateLanguageImage();
    }
}
