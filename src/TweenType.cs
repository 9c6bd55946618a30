using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 트윈 진행 방식.
    /// </summary>
    public enum TweenType
    {
        /// <summary>
        /// Default is 0, so an unset tween follows the content's own setting.
        /// </summary>
        Default = 0,    // 컨텐츠 설정대로.
        PingPong = 1,   // 핑퐁
    }
}
