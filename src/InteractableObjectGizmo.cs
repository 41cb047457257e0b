/*
 * Draws editor lines from a selected interactable to what it affects: red to objects it toggles,
 * green to doors whose lock it toggles, and, for keys, purple to every door in the scene that
 * shares its ObjectID. Nothing is drawn while the object is inactive in the hierarchy.
 */
using UnityEngine;

public class InteractableObjectGizmo
{
    GameObject interactableObject;
    InteractableObjectBehaviour component;

    public InteractableObjectGizmo(GameObject gameObject)
    {
        interactableObject = gameObject;
        this.component = this.interactableObject.GetComponent<InteractableObjectBehaviour>();
    }

    public void OnSelected()
    {
        if (!interactableObject.activeInHierarchy)
        {
            return;
        }

        Gizmos.color = Color.red;
        GUIStyle labelStyle = new GUIStyle();
        labelStyle.alignment = TextAnchor.LowerCenter;
        labelStyle.normal.textColor = Color.white;

        if (component.GameObjectsToBeToggled != null)
        {
            GUIStyle style = new GUIStyle();
            for (int i = 0; i < component.GameObjectsToBeToggled.Count; i++)
            {
                // Null entries left in the inspector lists are skipped.
                if (component.GameObjectsToBeToggled[i] != null)
                {
                    Gizmos.DrawLine(interactableObject.transform.position, component.GameObjectsToBeToggled[i].transform.position);
                }
            }
        }

        if (component.DoorsToBeToggled != null)
        {
            Gizmos.color = Color.green;
            GUIStyle style = new GUIStyle();
            for (int i = 0; i < component.DoorsToBeToggled.Count; i++)
            {
                if (component.DoorsToBeToggled[i] != null)
                {
                    Gizmos.DrawLine(interactableObject.transform.position, component.DoorsToBeToggled[i].transform.position);
                }
            }
        }

        if (component.Type == INTERACTABLE_OBJECT_TYPE.KEY)
        {
            Gizmos.color = new Color(0.25f, 0.1f, 0.75f, 1f);

            // Searches the whole scene for Door components on every call, so the cost grows with
            // the number of doors.
            Door[] doors = Object.FindObjectsOfType<Door>();

            for (int i = 0; i < doors.Length; i++)
            {
                if (doors[i].ObjectID == component.ObjectID)
                {
                    Gizmos.DrawLine(interactableObject.transform.position, doors[i].transform.position);
                }
            }
        }
    }
}
