/// <summary>
/// Pairs a track index with a distance, and a non-positive distance becomes 9998, so it reads as
/// very far.
/// </summary>
public class AvailableTrack 
{
    public int track;
    public float distance;

    public AvailableTrack(int track, float dinstance)
    {
        this.track = track;
        this.distance = dinstance > 0 ? dinstance : 9998;
    }
}
