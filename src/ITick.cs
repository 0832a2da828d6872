/// <summary>
/// An object the timer ticks once per step of its loop.
/// </summary>
public interface ITick
{
    void Tick();
}
