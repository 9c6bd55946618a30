/*
 * Loads the achievement sheet into a dictionary keyed by serial number and overlays name and
 * description from a per-language sheet. The constructor reads the base tab-separated asset and
 * then calls ReloadStringSheet with StringTableLoader's current language. ReloadStringSheet
 * rewrites each row's name and description through ChangeLocalizeData. Getters that return
 * localized text, or objects holding it, first compare the cached language with
 * StringTableLoader's and reload when they differ, so a language change takes effect on the next
 * such call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 업적 way 데이터.
    /// </summary>
    public class TableAchievementData
    {
        #region protected field
        protected int _no;              // 일련번호
        /// <summary>
        /// Holds the base-sheet text until ReloadStringSheet replaces it with the localized name.
        /// </summary>
        protected string _name;         // 업적명
        protected int _tier;            // 업적단계
        protected int _maxTier;         // 업적최대단계

        protected AchieveFunction _achieveFunc;     //업적요구 기능
        protected int _value;              // 업적요구량

        /// <summary>
        /// Stored as read. This class does not follow the link.
        /// </summary>
        protected int _linkedAchieveNo; // 업적 연결
        protected int _acheiveRewardGem;  // 업적보상(다이아)
        protected string _acheivementDescription;  // 업적 설명
        protected ContentsType _contentsView; //업적 보이게 할 컨텐츠
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public TableAchievementData(string[] splitData)
        {
            // Expected columns: 0 number, 1 name, 2 tier, 3 max tier, 4 function, 5 required
            // amount, 6 linked number, 7 gem reward, 8 description, 9 content type. Fewer than ten
            // columns throws IndexOutOfRangeException.
            _no = Convert.ToInt32(splitData[0]);
            _name = splitData[1];
            _tier = Convert.ToInt32(splitData[2]);
            _maxTier = Convert.ToInt32(splitData[3]);
            _achieveFunc = (AchieveFunction)Convert.ToInt32(splitData[4]);
            _value = Convert.ToInt32(splitData[5]);
            _linkedAchieveNo = Convert.ToInt32(splitData[6]);
            _acheiveRewardGem = Convert.ToInt32(splitData[7]);
            _acheivementDescription = splitData[8];
            _contentsView = (ContentsType)Convert.ToInt32(splitData[9]);
        }
        #endregion

        #region public property
        public int no { get { return _no; } }
        public string name { get { return _name; } }
        public int tier { get { return _tier; } }
        public int maxTier { get { return _maxTier; } }
        public AchieveFunction achieveFunc { get { return _achieveFunc; } }
        public int value { get { return _value; } }
        public int linkedAchieveNo { get { return _linkedAchieveNo; } }
        public int acheiveRewardGem { get { return _acheiveRewardGem; } }
        public string acheivementDescription { get { return _acheivementDescription; } }
        public ContentsType contentsView { get { return _contentsView; } }
        #endregion

        #region public method
        /// <summary>
        /// Takes the localized row without its number column. Position 0 becomes the name and
        /// position 1 the description, so the list needs at least two entries or
        /// ArgumentOutOfRangeException is thrown.
        /// </summary>
        public void ChangeLocalizeData(List<string> localizeString)
        {
            _name = localizeString[0];
            _acheivementDescription = localizeString[1];
        }
        #endregion
    }

    /// <summary>
    /// 업적 way 테이블.
    /// </summary>
    class TableAchievement : GSingleton<TableAchievement>
    {
        #region protected field
        /// <summary>
        /// Language last loaded by ReloadStringSheet. Getters compare it with StringTableLoader's
        /// current language to decide whether to reload.
        /// </summary>
        private Language _localize;
        /// <summary>
        /// Localized cells per achievement number, excluding the number column. It is cleared and
        /// rebuilt on every successful reload.
        /// </summary>
        private Dictionary<int, List<string>> _stringSheet = new Dictionary<int, List<string>>();

        private Dictionary<int, TableAchievementData> _sheet = new Dictionary<int, TableAchievementData>();
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public TableAchievement()
        {
            // Base sheet, parsed the same way as the other tables: the header line is skipped,
            // carriage returns are stripped, blank lines are skipped, and duplicate numbers throw.
            TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/191_Achievement", typeof(TextAsset));
            string[] lines = textAsset.text.Split('\n');
            for (int i = 1, ie = lines.Length; i < ie; ++i)
            {
                string[] line = lines[i].Split('\r');
                string[] splitData = line[0].Split('\t');
                if (splitData.Length <= 1)
                {
                    continue;
                }
                TableAchievementData data = new TableAchievementData(splitData);
                _sheet.Add(data.no, data);
            }
            // Must run after _sheet is filled, because the reload writes into existing rows by
            // number.
            ReloadStringSheet(StringTableLoader.instance.curLanguage);
        }
        #endregion

        #region public property
        public Language localize { get { return _localize; } }
        #endregion

        #region public method
        /// <summary>
        /// 테이블 데이터의 총 개수를 얻는 함수.
        /// </summary>
        public static int GetTableCount()
        {
            return instance._sheet.Count;
        }

        /// <summary>
        /// 일련번호에 해당하는 데이터를 획득하는 메서드.
        /// </summary>
        public static TableAchievementData GetData(int tableNo)
        {
            // Reloads before handing out the row, so its name and description match the current
            // language.
            if (instance.localize != StringTableLoader.instance.curLanguage)
            {
                instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
            }

            return instance._sheet[tableNo];
        }

        /// <summary>
        /// 테이블 시트 전체를 얻는 메서드.
        /// </summary>
        public static Dictionary<int, TableAchievementData> GetSheet()
        {
            // Same language check as GetData, because the returned rows carry localized text.
            if (instance.localize != StringTableLoader.instance.curLanguage)
            {
                instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
            }
            return instance._sheet;
        }

        /// <summary>
        /// 일련번호를 얻는 메서드.
        /// </summary>
        public static int GetNo(int tableNo)
        {
            // Logs a missing key, and then the indexer still throws KeyNotFoundException. Getters
            // of non-text fields skip the language check because they do not read localized data.
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].no;
        }

        /// <summary>
        /// 업적명을 얻는 메서드.
        /// </summary>
        public static string GetName(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }

            // The language check comes after the key check. With a missing key, the reload may
            // still run before the throw.
            if (instance.localize != StringTableLoader.instance.curLanguage)
            {
                instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
            }

            return instance._sheet[tableNo].name;
        }

        /// <summary>
        /// 업적단계를 얻는 메서드.
        /// </summary>
        public static int GetTier(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].tier;
        }

        /// <summary>
        /// 업적최대단계를 얻는 메서드.
        /// </summary>
        public static int GetMaxTier(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].maxTier;
        }

        /// <summary>
        /// 업적기능제한을 얻는 메서드.
        /// </summary>
        public static AchieveFunction GetAchieveFunc(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].achieveFunc;
        }

        /// <summary>
        /// 업적 요구량을 얻는 메서드.
        /// </summary>
        public static int GetValue(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].value;
        }

        /// <summary>
        /// 업적연결을 얻는 메서드.
        /// </summary>
        public static int GetLinkedAchieveNo(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].linkedAchieveNo;
        }

        /// <summary>
        /// 업적보상(다이아)을 얻는 메서드.
        /// </summary>
        public static int GetAcheiveRewardGem(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].acheiveRewardGem;
        }

        /// <summary>
        /// 업적설명을 얻는 메서드.
        /// </summary>
        public static string GetAcheivementDescription(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            // Same reload rule as GetName, because the description is also localized.
            if (instance.localize != StringTableLoader.instance.curLanguage)
            {
                instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
            }
            return instance._sheet[tableNo].acheivementDescription;
        }

        /// <summary>
        /// 업적 보이게 하는 컨텐츠를 얻는 메서드.
        /// </summary>
        public static ContentsType GetContentsView(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].contentsView;
        }

        public void ReloadStringSheet(Language nation)
        {
            // Language.None leaves the current texts and the cached language unchanged.
            if (nation == Language.None)
            {
                return;
            }

            // Returns early when this language is already loaded, so repeated getter calls do not
            // reread the file.
            if (_localize == nation)
            {
                return;
            }
            // The cache is updated before the file is read. A later call with the same language
            // returns at the check above.
            _localize = nation;

            _stringSheet.Clear();
            // The file name ends with the enum member name. For example, Language.Korean loads
            // "TableDataLocalize/191_Achievement_Korean".
            string addPath = "TableDataLocalize/191_Achievement_" + nation.ToString();
            TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource(addPath, typeof(TextAsset));
            string[] lines = textAsset.text.Split('\n');
            for (int i = 1, ie = lines.Length; i < ie; ++i)
            {
                string[] line = lines[i].Split('\r');
                string[] splitData = line[0].Split('\t');
                if (splitData.Length <= 1)
                {
                    continue;
                }
                // Column 0 of the localized sheet is the achievement number that links the row to
                // the base sheet.
                int no = Convert.ToInt32(splitData[0]);
                List<string> stringLine = new List<string>();
                // Every remaining column is kept in order. Column 1 becomes position 0 (the name)
                // and column 2 becomes position 1 (the description).
                for (int j = 1; j < splitData.Length; j++)
                {
                    stringLine.Add(splitData[j]);
                }
                // Throws ArgumentException if the localized sheet repeats a number.
                _stringSheet.Add(no, stringLine);
                // A number missing from the base sheet throws KeyNotFoundException here. A row
                // with only two columns gives a one-entry list and fails inside
                // ChangeLocalizeData.
                _sheet[no].ChangeLocalizeData(stringLine);
            }
        }
        #endregion
    }
}
