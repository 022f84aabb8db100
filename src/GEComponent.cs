/// <summary>
/// One part of a GeometryEmitter's effect.
/// </summary>
public abstract class GEComponent : AObject
{
    public abstract void InitComponent();

    public abstract void ResetComponent();

    /// <summary>
    /// Returns whether the component is still active.
    /// </summary>
    public abstract bool UpdateComponent(float deltaTime);
}
