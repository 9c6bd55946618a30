/*
 * Loads the achievement-package sheet into a dictionary keyed by serial number and serves it
 * through static getters. The TableAchievePackage constructor reads a tab-separated text asset
 * line by line, skipping the header row, and turns each row into a TableAchievePackageData. That
 * class parses fixed columns, including two optional reward slots. Each getter reads the shared
 * singleton instance's dictionary, and most log an error first when the key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 업적패키지 way 데이터.
    /// </summary>
    public class TableAchievePackageData
    {
        #region protected field
        /// <summary>
        /// Key of the sheet dictionary. Rows with the same number cannot both be loaded.
        /// </summary>
        protected int _no;                   // 일련번호

        protected PackageStandardType _packageType;      // 패키지 진행 정보 종류
        protected int _packageStandardValue; // 패키지 진행 기준 값
        protected int _nextPackageStepIndex;  // 다음 패키지 진행 차수
        /// <summary>
        /// The three reward lists are filtered one cell at a time. Their lengths match only when
        /// each reward slot's three cells are either all set or all "-1".
        /// </summary>
        protected List<ItemType> _packageItemTypeList = new List<ItemType>();  // 보상 타입
        protected List<int> _packageItemValueList = new List<int>();   // 보상 수치
        protected List<int> _packageItemIndexList = new List<int>();       // 보상 인덱스
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public TableAchievePackageData(string[] splitData)
        {
            // Expected columns: 0 number, 1 package type, 2 standard value, 3 to 5 reward slot 1
            // (type, value, index), 6 to 8 reward slot 2, 9 next step. A row with fewer than ten
            // columns throws IndexOutOfRangeException, and a non-numeric cell makes
            // Convert.ToInt32 throw.
            _no = Convert.ToInt32(splitData[0]);
            _packageType = (PackageStandardType)Convert.ToInt32(splitData[1]);
            _packageStandardValue = Convert.ToInt32(splitData[2]);
            //보상  타입1
            if (splitData[3] != "-1")
            {
                // The exact text "-1" marks an empty cell and is left out of the list. With slot 1
                // set and slot 2 all "-1", each list ends up with one entry.
                _packageItemTypeList.Add((ItemType)Convert.ToInt32(splitData[3]));
            }
            //보상  수치1
            if (splitData[4] != "-1")
            {
                _packageItemValueList.Add(Convert.ToInt32(splitData[4]));
            }
            //보상  인덱스1
            if (splitData[5] != "-1")
            {
                _packageItemIndexList.Add(Convert.ToInt32(splitData[5]));
            }
            //보상  타입2
            if (splitData[6] != "-1")
            {
                _packageItemTypeList.Add((ItemType)Convert.ToInt32(splitData[6]));
            }
            //보상  수치2
            if (splitData[7] != "-1")
            {
                _packageItemValueList.Add(Convert.ToInt32(splitData[7]));
            }
            //보상  인덱스2
            if (splitData[8] != "-1")
            {
                _packageItemIndexList.Add(Convert.ToInt32(splitData[8]));
            }
            // Read without a "-1" check, so this column is always stored as a number.
            _nextPackageStepIndex = Convert.ToInt32(splitData[9]);
        }
        #endregion

        #region public property
        public int no { get { return _no; } }
        public PackageStandardType packageType { get { return _packageType; } }
        public int packageStandardValue { get { return _packageStandardValue; } }
        public List<ItemType> packageItemTypeList { get { return _packageItemTypeList; } }
        public List<int> packageItemValueList { get { return _packageItemValueList; } }
        public List<int> packageItemIndexList { get { return _packageItemIndexList; } }
        public int nextPackageStepIndex { get { return _nextPackageStepIndex; } }
        #endregion
    }

    /// <summary>
    /// 업적패키지 way 테이블.
    /// </summary>
    class TableAchievePackage : GSingleton<TableAchievePackage>
    {
        #region protected field
        private Language _localize;

        private Dictionary<int, TableAchievePackageData> _sheet = new Dictionary<int, TableAchievePackageData>();
        #endregion

        #region constructor & destructor
        /// <summary>
        /// constructor
        /// </summary>
        public TableAchievePackage()
        {
            // Loads the tab-separated sheet once, when the singleton is built. The loop starts at
            // 1 to skip the header row.
            TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/526_AchievePackage", typeof(TextAsset));
            string[] lines = textAsset.text.Split('\n');
            for (int i = 1, ie = lines.Length; i < ie; ++i)
            {
                // Splitting on '\r' and taking the first part removes the carriage return that
                // remains at the end of a line split on '\n'.
                string[] line = lines[i].Split('\r');
                string[] splitData = line[0].Split('\t');
                // Blank or single-cell lines, such as the empty string after a trailing newline,
                // are skipped.
                if (splitData.Length <= 1)
                {
                    continue;
                }
                TableAchievePackageData data = new TableAchievePackageData(splitData);
                // Dictionary.Add throws ArgumentException if two rows share a number.
                _sheet.Add(data.no, data);
            }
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
            // Number of rows loaded, excluding skipped header and blank lines.
            return instance._sheet.Count;
        }

        /// <summary>
        /// 일련번호에 해당하는 데이터를 획득하는 메서드.
        /// </summary>
        public static TableAchievePackageData GetData(int tableNo)
        {
            // No key check here. An unknown number throws KeyNotFoundException without a log
            // entry.
            return instance._sheet[tableNo];
        }

        /// <summary>
        /// 테이블 시트 전체를 얻는 메서드.
        /// </summary>
        public static Dictionary<int, TableAchievePackageData> GetSheet()
        {
            // Returns the live dictionary, so callers that change it change the table for all
            // later lookups.
            return instance._sheet;
        }

        /// <summary>
        /// 일련번호를 얻는 메서드.
        /// </summary>
        public static int GetNo(int tableNo)
        {
            // A missing key is only logged. The indexer on the next line then still throws
            // KeyNotFoundException. Every per-field getter below follows this pattern.
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].no;
        }

        /// <summary>
        /// 패키지 진행 정보 종류를 얻는 메서드.
        /// </summary>
        public static PackageStandardType GetPackageType(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageType;
        }

        /// <summary>
        /// 패키지 진행 기준 값을 얻는 메서드.
        /// </summary>
        public static int GetPackageStandardValue(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageStandardValue;
        }

        /// <summary>
        /// 보상 타입 리스트를 얻는 메서드.
        /// </summary>
        public static List<ItemType> GetPackageItemTypeList(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageItemTypeList;
        }

        /// <summary>
        /// 보상 타입을 Order로 얻는 메서드.
        /// </summary>
        public static ItemType GetPackageItemTypeByOrder(int tableNo, int order)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            // Order is a zero-based position in the filtered type list. A position past its end
            // throws ArgumentOutOfRangeException after the key check.
            return instance._sheet[tableNo].packageItemTypeList[order];
        }

        /// <summary>
        /// 보상 수치 리스트 리스트를 얻는 메서드.
        /// </summary>
        public static List<int> GetPackageItemValueList(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageItemValueList;
        }

        /// <summary>
        /// 보상 수치를 Order로 얻는 메서드.
        /// </summary>
        public static int GetPackageItemValueByOrder(int tableNo, int order)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            // Indexes the value list separately from the type list, so the same order matches the
            // same slot only when the lists are aligned.
            return instance._sheet[tableNo].packageItemValueList[order];
        }

        /// <summary>
        /// 보상 인덱스 리스트를 얻는 메서드.
        /// </summary>
        public static List<int> GetPackageItemIndexList(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageItemIndexList;
        }

        /// <summary>
        /// 보상 인덱스를 Order로 얻는 메서드.
        /// </summary>
        public static int GetPackageItemIndexByOrder(int tableNo, int order)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].packageItemIndexList[order];
        }

        /// <summary>
        /// 다음패키지 진행차수를 얻는 메서드.
        /// </summary>
        public static int GetNextPackageStepIndex(int tableNo)
        {
            if (!instance._sheet.ContainsKey(tableNo))
            {
                Debug.LogError("The key is not valid : " + tableNo);
            }
            return instance._sheet[tableNo].nextPackageStepIndex;
        }

        #endregion
    }
}
