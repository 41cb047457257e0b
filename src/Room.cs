using UnityEngine;

[System.Serializable]
public class Room : MonoBehaviour
{
	public ROOM_LAYOUT CurrentLayout;
	public GameObject[] Layouts;
	public Material[] CeilingMaterials;
	public Material[] WallMaterials;
	public Material[] FloorMaterials;
	UnityEngine.Rendering.SphericalHarmonicsL2[] bakedLightProbe;

	/// <summary>
	/// Layouts needs an entry for every ROOM_LAYOUT value passed in. A null entry leaves the
	/// current layout unchanged.
	/// </summary>
	public void ChangeLayout (ROOM_LAYOUT layout)
	{
		// if the layout trying to change too is null, we exit
		if (Layouts[(int)layout] == null) {
			return;
		}
		// we set the objects in the layout array so that only the layout we want to show is active
		Layouts [(int)layout].SetActive (true);
		for (int i = 0; i < Layouts.Length; ++i) {
			if (Layouts [i] != null && i != (int)layout) {
				Layouts [i].SetActive (false);
			}
		}
	}

	// using the arrays, we change the respective material. It takes in the particular array, the layout index and the material to store there
	public void UpdateMaterialArray (Material[] materialList, ROOM_LAYOUT layout, Material material)
	{
		// This writes into whichever array is passed, such as WallMaterials, at the slot for that
		// layout.
		materialList [(int)layout] = material;
	}

	/// <summary>
	/// Every GameObject in the scene is scanned by name. Ceiling is tested before Wall and Wall
	/// before Floor, so a name that contains two of them gets the earlier material.
	/// </summary>
	public void ChangeCurrentMaterial (ROOM_LAYOUT layout)
	{
		// we change the current material of the materials
		GameObject[] gameObjs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		for (int i = 0; i < gameObjs.Length; ++i) {
			if (gameObjs [i].name.Contains ("Ceiling") == true) {
				if (CeilingMaterials [(int)layout] == null) {
					continue;
				} else {
					// Matching objects must carry a MeshRenderer. Assigning .material gives each
					// renderer its own material instance.
					gameObjs [i].GetComponent<MeshRenderer> ().material = CeilingMaterials [(int)layout];
				}
			} else if (gameObjs [i].name.Contains ("Wall") == true) {
				if (WallMaterials [(int)layout] == null) {
					continue;
				} else {
					gameObjs [i].GetComponent<MeshRenderer> ().material = WallMaterials [(int)layout];
				}
			} else if (gameObjs [i].name.Contains ("Floor") == true) {
				if (FloorMaterials [(int)layout] == null) {
					continue;
				} else {
					gameObjs [i].GetComponent<MeshRenderer> ().material = FloorMaterials [(int)layout];
				}
			}
		}

	}

}
