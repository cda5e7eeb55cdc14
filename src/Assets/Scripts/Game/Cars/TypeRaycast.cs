/// <summary>
/// Which of an AI car's probe rays (AICarControl's ray points) a raycast is cast from.
/// </summary>
public enum TypeRaycast
{
    front,
    left,
    right
}
