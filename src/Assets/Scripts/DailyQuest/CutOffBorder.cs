/// <summary>
/// Names one of two bounds of a range: Min or Max.
/// </summary>
public enum CutOffBorder
{
    Min,
    Max
}
