/*
 * Awake initializes PopupBase with this object, and OnDestroy destroys every popup view.
 */
using Creatures;
using UnityEngine;

namespace Creatures
{
    public class PopupUIInitializer : MonoBehaviour
    {
        public void Awake()
        {
            Creatures.PopupBase.InitializePopupBase(gameObject);
        }

        public void OnDestroy()
        {
            Creatures.PopupBase.DestroyAllView();
        }
    }

}
