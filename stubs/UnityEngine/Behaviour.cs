// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public abstract class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>OnEnable has been called and OnDisable not since.</summary>
        internal bool live;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (value)
                    Player.Wake(this);
                else
                    Player.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }
    }
}
