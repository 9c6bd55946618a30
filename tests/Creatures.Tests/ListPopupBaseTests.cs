using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Creatures.Tests
{
    public class ListPopupBaseTests
    {
        public class TestData : DataStructBase
        {
            public string name;
        }

        /// <summary>The row of TestResources/UI/SimpleInfo/GuildRankingSimpleInfo: part 1 shows the name.</summary>
        public class TestSimpleInfo : SimpleInfoBase
        {
            UILabel _name;

            protected override void OnInitialize()
            {
                _name = GetPart<UILabel>(1);
            }

            protected override void OnSetSimpleInfo(DataStructBase data)
            {
                _name.text = ((TestData)data).name;
            }
        }

        public class TestListPopup : ListPopupBase
        {
        }

        [Fact]
        public void RowsShowTheDataAndAClickMakesTheRowCurrentBeforeTheCallback()
        {
            Player.Reset();
            Player.ResourcesPath = Path.Combine(System.AppContext.BaseDirectory, "TestResources");
            NGUIScreen.Register();

            GameObject popupParent = new GameObject("Popups");
            GameObject popupObject = new GameObject("55_TestListPopup");
            popupObject.transform.SetParent(popupParent.transform);
            popupObject.AddComponent<TestListPopup>();
            new GameObject("999_SimpleInfoParent").transform.SetParent(popupObject.transform);
            PopupBase.InitializePopupBase(popupParent);

            TestListPopup popup = PopupBase.GetPopup<TestListPopup>((PopupUINo)55);
            popup.OpenPopup(true);
            List<string> clicked = new List<string>();
            popup.SetSimpleInfoFunc(() => clicked.Add(((TestData)SimpleInfoBase.current.infoData).name));
            popup.SetDataListWithRefresh(ListPopupBase.ListPopupType.GuildRankingSimpleInfo,
                new List<TestData> { new TestData { name = "Aria" }, new TestData { name = "Brom" } });

            StringWriter output = new StringWriter();
            Player.Run(new StringReader("screen\nclick Popups/55_TestListPopup/999_SimpleInfoParent/001_GuildRankingSimpleInfo\n"), output);

            Assert.Contains("label Popups/55_TestListPopup/999_SimpleInfoParent/000_GuildRankingSimpleInfo/01_Name = Aria", output.ToString());
            Assert.Contains("label Popups/55_TestListPopup/999_SimpleInfoParent/001_GuildRankingSimpleInfo/01_Name = Brom", output.ToString());
            Assert.Equal(new List<string> { "Brom" }, clicked);
        }
    }
}
