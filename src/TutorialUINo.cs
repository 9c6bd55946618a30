namespace Creatures
{
    public enum TutorialUINo
    {
        /// <summary>
        /// None is -1 so MainUIView can be 0; the other screens have explicit values.
        /// </summary>
        None = -1,          // 없음
        MainUIView = 0,     // 메인뷰 
        CreatureContentsView = 1, // 정령 리스트
        RegionListViewer = 2, // 모험 모드 리스트
        ShopMainView = 3, // 상점 메인
        FriendListViewer = 4, // 친구 메인
    }
}
