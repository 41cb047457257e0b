/// <summary>
/// Adds or removes keys identified by integer IDs.
/// </summary>
public interface IInventory
{
    void AddToInventory(int keyID);
    void RemoveFromInventory(int keyID);
}
