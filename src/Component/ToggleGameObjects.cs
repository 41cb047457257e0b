/*
 * Interaction step that inverts the active state of a fixed set of scene objects and sets each
 * object's first child to the same new state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
namespace Component
{
    public class ToggleGameObjects : IInteractableObjectComponent
    {
        public readonly List<GameObject> m_GameObjectsToBeToggled;

        public ToggleGameObjects(List<GameObject> gameObjectsToBeToggled, bool isReuseable)
        {
            // The input list is copied, so later changes to the caller's list don't alter which
            // objects this step toggles.
            m_GameObjectsToBeToggled = new List<GameObject>(gameObjectsToBeToggled);
            IsReuseable = isReuseable;
        }

        public bool IsReuseable { get; private set; }

        public async Task Execute()
        {
            for (int i = 0; i < m_GameObjectsToBeToggled.Count; i++)
            {
                // activeSelf reads only the object's own flag, not whether a parent hides it. An
                // object under an inactive parent therefore still counts as active and gets
                // switched off.
                if (m_GameObjectsToBeToggled[i].activeSelf)
                {
                    m_GameObjectsToBeToggled[i].SetActive(false);
                    if (m_GameObjectsToBeToggled[i].transform.childCount != 0)
                    {
                        m_GameObjectsToBeToggled[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_GameObjectsToBeToggled[i].SetActive(true);
                    if (m_GameObjectsToBeToggled[i].transform.childCount != 0)
                    {
                        m_GameObjectsToBeToggled[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
            await Task.CompletedTask;
        }
    }
}
