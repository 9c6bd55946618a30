/*
 * Holds tunable timings and talkbox height offsets for in-battle text effects as public
 * MonoBehaviour fields, so Unity serializes them and values set in the Inspector replace these
 * initializers.
 */
namespace Creatures
{
    public class DirectionTextValue : UnityEngine.MonoBehaviour
    {
        //텍스트 연출 관련 설정
        [UnityEngine.Space(10)]
        public float _startGameTextTime = 1.6f;
        public float _setTeamTurnTextTime = 1f;
        public float _dungeonClearTextTime = 2f;
        public float _fieldSkillWarningTextTime = 1.5f;
        public float _bossWarningTextTime = 1f;

        [UnityEngine.Space(10)]
        [UnityEngine.Tooltip("일반 크리쳐 말풍선 높이 보정 수치")]
        public float _talkboxHeightGap = 60; //크리쳐 말풍선 띄우는 높이에 대한 보정값
        /// <summary>
        /// Boss creatures get their own, larger height gap instead of _talkboxHeightGap.
        /// </summary>
        [UnityEngine.Tooltip("보스 크리쳐 말풍선 높이 보정 수치")]
        public float _talkboxHeightGapBoss = 120;

        [UnityEngine.Space(10)]
        public float _comboCountPlayTime = 0.3f;
        public float _comboCountDelay = 0.1f;
    }
}
