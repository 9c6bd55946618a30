namespace Creatures
{    
    /// <summary>
    /// Dungeon transition settings; the jump count is stored as a float although it counts jumps.
    /// </summary>
    public class DirectionDungeonValue : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Space(10)]
        public float _areaJumpCount = 4; //해당 archemy 바텀에서 에리어 이동 카운트
        public float _jumpHeight = 80; //에리어 스카이 점프 높이
        public float _jumpUpTime = 0.2f; //에리어 스카이 점프 시간
        public float _jumpDownTime = 0.2f; //에리어 스카이 다운 시간

        [UnityEngine.Space(10)]
        public float _wallMoveTime = 0.5f; //다음 던전으로 넘어갈때 먼지덩어리 움직이는 시간

        [UnityEngine.Space(10)]
        public float _dungeonObjectCreateWaitTime = 0.5f; //던전에서 보물상자 오브젝트 생성 기다리는 시간
        public float _dungeonObjectCreatePrepareTime = 0.25f; //던전에서 보물상자 오브젝트 생성 Total 시간
    }
}
