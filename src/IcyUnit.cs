/// <summary>
/// Subclass of StoneUnit that adds no members and keeps all inherited behavior.
/// </summary>
public class IcyUnit : StoneUnit
{

}
