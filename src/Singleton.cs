using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;
    private static bool m_ShuttingDown = false;
    private static object m_Lock = new object();

    public static T Instance
    {
        get
        {
            // Once the application quits, this static flag stays set and Instance returns null
            // from then on.
            if (m_ShuttingDown)
            {
                return null;
            }

            lock (m_Lock)
            {
                // An existing T in the scene is preferred. Only when none is found is a new object
                // created.
                if (m_Instance == null)
                {
                    // Search for existing instance.
                    m_Instance = (T)FindObjectOfType(typeof(T));
                    
                    // Create new instance if one doesn't already exist.
                    if (m_Instance == null)
                    {
                        // Need to create a new GameObject to attach the singleton to.
                        var singletonObject = new GameObject();
                        m_Instance = singletonObject.AddComponent<T>();
                        singletonObject.name = typeof(T).ToString() + "(Singleton)";

                        // Make instance persistent.
                        DontDestroyOnLoad(singletonObject);
                    }
                }

                return m_Instance;
            }
        }
    }

    private void OnApplicationQuit()
    {
        m_ShuttingDown = true;
    }

    private void OnDestroy()
    {
        // A destroyed instance is only forgotten, so the next call finds or creates another.
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    protected Singleton() {}
}
