public enum PositionHelperType
{
    cross
}
