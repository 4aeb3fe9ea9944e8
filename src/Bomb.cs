/// <summary>
/// An explosion; it goes back to the pool after lifeTime, as a broken brick's pieces do.
/// </summary>
public class Bomb : BrickBreaker
{
}
