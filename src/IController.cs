/// <summary>
/// Controller kinds that GameManager looks up, and the interface every controller implements: its
/// kind, a one-time Init, and a per-frame OnUpdate.
/// </summary>
public enum ControllerType
{
    Player,
    Energy,
    GameLevel,
    Game,
}

public interface IController
{
    ControllerType GetControllerType();
    void Init();
    void OnUpdate();
}
