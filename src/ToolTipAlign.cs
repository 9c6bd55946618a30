using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// None is 0, so an unset alignment is none of the three expansion directions.
    /// </summary>
    public enum ToolTipAlign
    {
        None = 0,
        Left,   // tooltip이 좌측으로 기준점에서 확장합니다.
        Center, // 센터로 확장합니다.
        Right,  // 우측으로 확장합니다.
    }
}
