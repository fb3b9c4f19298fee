/// <summary>
/// Exposes one parameterless Do method, so any action runs through a single call.
/// </summary>
public interface ICommand
{
    void Do();
}
