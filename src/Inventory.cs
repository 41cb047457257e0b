/// <summary>
/// The player's keys. They live in GameManager.Keys, the one list that doors unlock from and the
/// save system writes; a door that uses a key raises REMOVE_FROM_INVENTORY with its ID.
/// </summary>
public class Inventory : IInventory
{
    private GameManager m_gameManager;
    private EventManager m_eventManager;

    public Inventory(GameManager gameManager, EventManager eventManager)
    {
        m_gameManager = gameManager;
        m_eventManager = eventManager;
    }

    /// <summary>
    /// A key already held is not added again (taking a key reaches here twice: from Interaction and
    /// from InteractableObjectBehaviour.Interact).
    /// </summary>
    public void AddToInventory(int keyID)
    {
        if (!m_gameManager.Keys.Contains(keyID))
        {
            m_gameManager.Keys.Add(keyID);
        }
    }

    public void RemoveFromInventory(int keyID)
    {
        m_gameManager.Keys.Remove(keyID);
    }

    public void SubscribeEvents()
    {
        m_eventManager.AddListener<int>(EVENT.REMOVE_FROM_INVENTORY, RemoveFromInventory);
    }

    public void UnsubscribeEvents()
    {
        m_eventManager.RemoveListener<int>(EVENT.REMOVE_FROM_INVENTORY, RemoveFromInventory);
    }
}
