using UnityEngine;

/// <summary>
/// In acordance with the navMeshSurface, whenever a new object is place, the navMesh need to be updated
/// </summary>
public class NavMeshUpdater : MonoBehaviour
{
    //a variable to save the object that will be instatiated (in this case it's just a plane)
    public GameObject floorTile;

    Vector3 place;

    void Start()
    {
        // Fixed at Start, 20 units along world x. It never changes, so every tile spawns at the
        // same spot.
        place = new Vector3(this.transform.position.x + 20, this.transform.position.y, this.transform.position.z); //choose the starting place for the instatiation
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T)) //if key "t" pressed
            Spawn();
    }

    /// <summary>
    /// Instantiate a plane, then add NavMeshSourceTag to it
    /// </summary>
    void Spawn()
    {
        var o = GameObject.Instantiate(floorTile, place, Quaternion.identity);// instantiate the plane with a variable
        // The tag's OnEnable registers the tile's mesh for the next Collect. No rebuild happens
        // here.
        o.AddComponent<NavMeshSourceTag>(); //add the object to the navMesh

    }
}
