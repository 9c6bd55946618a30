namespace Creatures
{
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

    /// <summary>
    /// NGUI helpers. A prefab's parts are its direct children whose names begin with a number and
    /// an underscore: "03_DoneButton" is part 3.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// The parts of parent by number: the child GameObjects when T is GameObject, otherwise
        /// each part's T component (parts without one are left out).
        /// </summary>
        public static Dictionary<int, T> GetUIChildList<T>(this GameObject parent) where T : Object
        {
            Dictionary<int, T> childList = new Dictionary<int, T>();
            GetUIChildList(childList, parent);
            return childList;
        }

        /// <summary>
        /// Adds the parts of parent to childList, as the one-argument form returns them.
        /// </summary>
        public static void GetUIChildList<T>(Dictionary<int, T> childList, GameObject parent) where T : Object
        {
            foreach (Transform child in parent.transform)
            {
                int number;
                if (false == int.TryParse(child.name.Split('_')[0], out number))
                {
                    continue;
                }

                Component[] held = child.GetComponents(typeof(T));
                T part = typeof(T) == typeof(GameObject) ? child.gameObject as T : (held.Length > 0 ? held[0] as T : null);
                if (null != part)
                {
                    childList[number] = part;
                }
            }
        }

        /// <summary>
        /// Makes a row of the SimpleInfo prefab typeName under parent for each data, named by its
        /// index, gap apart and columnCount to a line; a row's click runs func after the row has
        /// made itself current. The rows are added to rows.
        /// </summary>
        public static void MakeSimpleInfoList(GameObject parent, string typeName, List<DataStructBase> dataList, int gap, int columnCount, EventDelegate.Callback func, List<SimpleInfoBase> rows)
        {
            for (int i = 0; i < dataList.Count; ++i)
            {
                GameObject row = ResourceLoader.CreatePrefab("UI/SimpleInfo/", typeName, parent.transform);
                row.name = string.Format("{0:D3}_{1}", i, typeName);
                row.transform.localPosition = new Vector3((i % columnCount) * gap, -(i / columnCount) * gap);

                SimpleInfoBase simpleInfo = row.GetComponent<SimpleInfoBase>();
                simpleInfo.SetSimpleInfo(dataList[i]);
                simpleInfo.SetSimpleInfoFuncUnit(func);
                rows.Add(simpleInfo);
            }
        }

        /// <summary>
        /// 1234567 gives "1,234,567".
        /// </summary>
        public static string AddThousandComma(this int value)
        {
            return AddThousandComma((long)value);
        }

        public static string AddThousandComma(long value)
        {
            return value.ToString("#,##0", CultureInfo.InvariantCulture);
        }

        public static string AddThousandComma(float value)
        {
            return value.ToString("#,##0", CultureInfo.InvariantCulture);
        }

        public static void RemoveAllChildObject(this GameObject parent)
        {
            RemoveAllChildObject(parent.transform);
        }

        public static void RemoveAllChildObject(Transform parent)
        {
            foreach (Transform child in parent)
            {
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// A parameter of an EventDelegate that hands value to the method; type is the type the
        /// method takes.
        /// </summary>
        public static EventDelegate.Parameter MakeParameter(Object value, System.Type type)
        {
            EventDelegate.Parameter parameter = new EventDelegate.Parameter();
            parameter.value = value;
            return parameter;
        }

        /// <summary>
        /// An enum value, a number or a numeric string as an int.
        /// </summary>
        public static int ToInt(this object value)
        {
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
