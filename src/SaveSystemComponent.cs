using UnityEngine;

/// <summary>
/// Save System Component
/// This is a component that we will attach to all saveable objects to store additional data such as Object ID or asset ID
/// </summary>
[System.Serializable]
public class SaveSystemComponent : MonoBehaviour
{
	/// <summary>
	/// This stays 0 until SetObjectID is called and is serialized with the component.
	/// </summary>
	public int ObjectID;

	/// <summary>
	/// Sets the unique ID for the object attached
	/// Call this after instantiation and after adding the new object to any required lists
	/// </summary>
	/// <param name="_id">Object Unique ID</param>
	public void SetObjectID(int _id)
	{
		ObjectID = _id;
	}
}
