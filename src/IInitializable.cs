/// <summary>
/// A component of the global manager that is initialized once the managers exist.
/// </summary>
public interface IInitializable
{
    void Initialize();
}
