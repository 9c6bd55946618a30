/*
 * Connects menu buttons to content views: when Start runs, each entry from the object's child list
 * has its integer key cast to ViewNo, and that view's OpenView is added to the entry's UIButton
 * click handler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    public class MenuListView : MonoBehaviour
    {
        
        public MenuListView ()
        {

            
        }


        public void Start()
        {
            Initialize ();
        }
    
        public void Initialize()
        {
        
            Dictionary<int,GameObject> tDic;
            tDic = UI.GetUIChildList<GameObject> (gameObject);
        
            foreach (var tGobj in tDic) {
                var tCView = ContentsViewBase.GetView((ViewNo)tGobj.Key);
                // Precondition: each listed GameObject must carry a UIButton component.
                EventDelegate.Add (tGobj.Value.GetComponent<UIButton>().onClick, tCView.OpenView);
                Debug.LogWarning (tCView.name);

            }

        
        }
    }
}
