/// <summary>
/// An interactable door whose lock state can be flipped without naming the target state.
/// </summary>
public interface IDoor : IInteractable
{
    void ToggleLockState();
}
