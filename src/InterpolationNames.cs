namespace BezierCurve
{
    /// <summary>
    /// How the curve passes through the control points. The names are written into the .cfg file
    /// and matched back by name when it is loaded.
    /// </summary>
    public enum InterpolationNames
    {
        C2,
        CatmullRom
    }
}
