namespace Creatures
{
    /// <summary>
    /// Inspector-tuned camera direction values.
    /// </summary>
    public class DirectionCameraValue : UnityEngine.MonoBehaviour
    {
        public float _zoomInTime = 0.3f; //크리티컬 줌인 시간
    }
}
