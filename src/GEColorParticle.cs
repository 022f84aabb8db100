/// <summary>
/// Marks a piece whose renderer GEColorComponent recolours.
/// </summary>
public class GEColorParticle : AObject
{
}
