/*
 * Gives each MonoBehaviour subclass one instance, found or created on first access, which is kept
 * across scene loads.
 */
using UnityEngine;

public class MonoBehaviourSingleton<TSelfType> : MonoBehaviour where TSelfType : MonoBehaviour
{
    /// <summary>
    /// Static fields are separate for each TSelfType, so each subclass caches its own instance.
    /// </summary>
    static TSelfType m_Instance;

    public static TSelfType Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = (TSelfType)FindObjectOfType(typeof(TSelfType));
                if (m_Instance == null)
                {
                    // If the scene has no such object, a new GameObject named after the type is
                    // created to host it.
                    m_Instance = new GameObject(typeof(TSelfType).Name).AddComponent<TSelfType>();
                }
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }
}
