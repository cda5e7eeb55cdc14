/// <summary>
/// Kinds of position helper; cross is the only kind defined here.
/// </summary>
public enum PositionHelperType
{
    cross
}
