// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public abstract class Behaviour : Component
    {
        internal bool enabledSelf = true;
        /// <summary>OnEnable has been called and OnDisable not since.</summary>
        internal bool live;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                if (value)
                    Player.Wake(this);
                else
                    Player.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledSelf && gameObject.activeInHierarchy; }
        }
    }
}
