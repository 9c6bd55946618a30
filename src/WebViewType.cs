using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 웹뷰 종류
    /// </summary>
    public enum WebViewType
    {
        /// <summary>
        /// Values are powers of two except None = 1, and no member is 2; 16 and 32 are separate
        /// bits that a flags-style check could combine.
        /// </summary>
        None = 1, // 표시만 하는 웹뷰
        Normal = 4, // 일반
        Terms = 8, // 약관 (하루 경과 채크)
        CheckOneDay = 16, // 하루 경과 상관 없이 OK버튼 누르면 팝업 닫힘
        ClosePopup = 32, // 웹뷰 팝업을 닫음
    }
}
