/// <summary>
/// Kind of a stage or daily mission; the value indexes the mission names and icons.
/// </summary>
public enum MissionType
{
    OVERTAKE = 0,
    ONE_WHEEL = 1,
    WRONG_WAY = 2,

    // A near miss is what the game counts as an overtake.
    NEAR_MISS = OVERTAKE,
}
