namespace Creatures
{
    /// <summary>
    /// Kinds of camera shake asked of DirectionHandler.ProduceShakeCamera.
    /// </summary>
    public enum CameraShakeType
    {
        NormalAttack = 0,
        RangeSkill,
        Managed,
    }
}
