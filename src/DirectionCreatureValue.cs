namespace Creatures
{
    /// <summary>
    /// Creature presentation settings: shaders, hit shake, appear, stone, death and boss timings,
    /// edited on the scene component.
    /// </summary>
    public class DirectionCreatureValue : UnityEngine.MonoBehaviour
    {
        //기본 크리처 쉐이더
        [UnityEngine.Space(10)]
        public UnityEngine.Shader _spriteDefaultShader;
        public UnityEngine.Shader _grayColorShader;

        [UnityEngine.Space(10)]
        [UnityEngine.Tooltip("크리처가 피격시 흔들리는 시간설정")]
        public float _shakeTime = 0.2f;
        [UnityEngine.Tooltip("크리처가 피격시 흔들리는 x축 범위설정")]
        public float _shakeRangeX = 10f;

        /// <summary>
        /// Integer weight on the flicker speed; a larger value flickers faster, and zero would stop
        /// the flicker changing.
        /// </summary>
        [UnityEngine.Tooltip("거대보스가 광포화될 때 컬러가 깜박이는 속도가중치 설정")]
        public int _bigBossFlickeringSpeedWeight = 10;

        [UnityEngine.Space(10)]
        public float _appearTime = 0.5f;//크리처 등장 시간
        public float _appearAlphaTime = 0.5f;//필드보스 등장시 알파값 정하는 시간

        public float _stoneAppearDelay = 0.4f; //크리처 알까기 시작 지연 시간
        public float _stoneAppearTime = 0.3f; //크리처 알까기 트윈완료 시간
        public float _stoneDestroyDelay = 2f; //크리처가 돌을 터트릴때의 딜레이시간

        public float _dieStep01Time = 0.7f; //죽음 플로우 1단계 시간
        public float _dieStep02Time = 2.5f; //죽음 플로우 2단계 시간

        public float _dieStoneExplosionEffectTime = 0.5f; //크리처 죽을때 돌 이펙트 시간
        public float _dieStoneDisappearAlphaTime = 0.5f; //크리처 죽을때 돌 이펙트 알파값 시간
        
        [UnityEngine.Space(10)]
        public float _dieEffectDestroyTime = 1f; //죽음 강화효과 삭제 시간

        public float _dieProcessTime = 0.5f; //크리처 죽음 처리경과 시간
        public float _reviveProcessTime = 1.25f; //크리처 부활 처리경과 시간


        [UnityEngine.Space(10)]
        //메인전투 크리처 편성 애니메이션 
        public float _stoneAnimationTime = 0.6f;
        public float _stoneMoveTime = 0.3f;
        public float _dropProcessScaleTime = 0.3f;

        /// <summary>
        /// Target position for the stone move in the formation animation, in the same local units
        /// as the other offsets here.
        /// </summary>
        public UnityEngine.Vector3 _stoneMoveTarget = new UnityEngine.Vector3(-35, 380, 0);

        [UnityEngine.Space(10)]
        public float _bigBossAppearTime = 1; //보스 등장하는 시간
        //보스 등장하는 딜레이
        public float _bigBossAppearDlay = 1; //보스 등장하는 딜레이

        //보스 죽을때 타임스케일값
        public float _bigBossDieTimeScale = 0.4f;
        //보스 죽을때 타임스케일값 지속 시간
        public float _bigBossDieSlowTime = 5f;

        //보스가 죽을때 스케일키우기에 대한 설정값
        public UnityEngine.Vector3 _bigBossScale = new UnityEngine.Vector3(2, 2, 1);

        /// <summary>
        /// Boss death slows the game to the time scale above for the slow time above; scale (2, 2,
        /// 1) keeps z unchanged so a sprite is not stretched in depth.
        /// </summary>
        [UnityEngine.Space(10)]
        public float _nextAreaEnemyAppearDelay = 0.3f;

        public float _selectHeight = 40; //선택된 캐릭터 올라가는 높이

        public float _creatureFootHeight = 15; //캐릭터 땅에 딛고 있는 높이

        [UnityEngine.Space(10)]
        public float _bubbleTextTime = 1; //크리처 말풍선 사라지는 시간

        public float _bublbeTextTimeAbility = 1.5f; //크리쳐 어빌리티 발동시 말풍선 시간
    }
}
