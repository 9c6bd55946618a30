namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A shared part (inventory, deck) kept under one parent and lent to a view or popup: Attach
    /// moves it under the borrower, Detach hides it and puts it back.
    /// </summary>
    public class AttachUIBase : MonoBehaviour
    {
        private static Transform _attachUIParent = null;
        private static Dictionary<int, AttachUIBase> _attachUIList = new Dictionary<int, AttachUIBase>();

        public static void InitializeAttachUI(GameObject attachUIParent)
        {
            _attachUIParent = attachUIParent.transform;
            _attachUIList = UI.GetUIChildList<AttachUIBase>(attachUIParent);
        }

        public static AttachUIBase GetAttachUI(AttachUINo no)
        {
            return _attachUIList[(int)no];
        }

        public virtual void Attach(Transform parentTrs)
        {
            transform.SetParent(parentTrs, false);
            gameObject.SetActive(true);
        }

        public virtual void Detach()
        {
            gameObject.SetActive(false);
            transform.SetParent(_attachUIParent, false);
        }
    }
}
