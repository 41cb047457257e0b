/// <summary>
/// Contract that produces a new key-bit state from the previous one and checks single keys within a
/// state.
/// </summary>
public interface IControllerInput
{
    KEY Update(KEY keyState);
    bool IsKeyDown(KEY keyState, KEY key);
    bool IsKeyUp(KEY keyState, KEY key);
}
