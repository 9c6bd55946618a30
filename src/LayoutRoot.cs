namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Root of the contents scene's layout: it holds the frame parts that every view shares and,
    /// once the scene has woken, builds the shared-part pool and the view registry, which opens
    /// view 1, and drops the registry when the scene goes.
    /// </summary>
    public class LayoutRoot : MonoBehaviour
    {
        public BackButtonController backbuttonController;
        public ChattingView chatView;
        public ContentsFrame contentsFrame;
        public ContentsTabView tabView;
        public TopUserInfoView topUserView;
        public CreatureFormationView creatureFormationView;
        public WorldMap worldMap;
        public GameObject contentsViewParent;
        public GameObject attachUIParent;

        /// <summary>
        /// The scene's designer links these; headless they are the root's own parts, found by
        /// type and name.
        /// </summary>
        void Awake()
        {
            backbuttonController = GetComponentInChildren<BackButtonController>();
            chatView = GetComponentInChildren<ChattingView>();
            contentsFrame = GetComponentInChildren<ContentsFrame>();
            tabView = GetComponentInChildren<ContentsTabView>();
            topUserView = GetComponentInChildren<TopUserInfoView>();
            creatureFormationView = GetComponentInChildren<CreatureFormationView>();
            worldMap = GetComponentInChildren<WorldMap>();
            contentsViewParent = transform.FindChild("Views").gameObject;
            attachUIParent = transform.FindChild("AttachUI").gameObject;
        }

        void Start()
        {
            backbuttonController.Initialize();
            ContentsViewBase.InitializeAttachUI(attachUIParent);
            ContentsViewBase.InitializeViewBase(this);
            tabView.Initialize();
        }

        /// <summary>
        /// The scene goes (a battle, a restart, a log out): the view registry goes with it, so the
        /// next lobby builds it again.
        /// </summary>
        void OnDestroy()
        {
            ContentsViewBase.DestroyAllView();
        }
    }
}
