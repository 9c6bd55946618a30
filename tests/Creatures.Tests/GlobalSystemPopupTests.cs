using System.IO;
using UnityEngine;
using Xunit;

namespace Creatures.Tests
{
    public class GlobalSystemPopupTests
    {
        [Fact]
        public void ShowsTitleAndTextAndConfirmsOnTheDoneClick()
        {
            Player.Reset();
            Player.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            NGUIScreen.Register();

            bool isConfirmed = false;
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true);
            GlobalSystemPopup.SetConfirmationFunc(() => isConfirmed = true);

            StringWriter output = new StringWriter();
            Player.Run(new StringReader("screen\nclick GlobalSystemPopup/00_SystemSmallPopup(Clone)/03_DoneButton\n"), output);

            Assert.Contains("label GlobalSystemPopup/00_SystemSmallPopup(Clone)/01_Title = " + Localization.Get("Title_Caution"), output.ToString());
            Assert.Contains("label GlobalSystemPopup/00_SystemSmallPopup(Clone)/02_Message = " + Localization.Get("Cont_NotEnoughGold").Replace("\n", "\\n"), output.ToString());
            Assert.True(isConfirmed);
            Assert.False(GlobalSystemPopup.popup.isOpen);
        }
    }
}
