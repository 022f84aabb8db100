/// <summary>
/// Level borders in world units.
/// </summary>
public class Limits
{
    public float Left { get; set; }
    public float Right { get; set; }
    public float Top { get; set; }
    public float Bottom { get; set; }

    /// <summary>
    /// Takes left, right, top and bottom in that order and stores them as given; nothing orders
    /// left against right or bottom against top.
    /// </summary>
    public Limits(float left, float right, float top, float bottom)
    {
        Left = left;
        Right = right;
        Top = top;
        Bottom = bottom;
    }

    public override string ToString()
    {
        return "Limits: left " + Left + ", right " + Right + ", top " + Top + ", bottom " + Bottom;
    }
}
