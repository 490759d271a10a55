namespace BezierCurve
{
    /// <summary>
    /// The preset curves that ReGenPoints2 can generate.
    /// </summary>
    public enum CurveNames
    {
        Sin,
        Straight,
        Arc,
        Astroid,
        Cardioid
    }
}
