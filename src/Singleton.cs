using UnityEngine;

/// <summary>
/// Component with one live instance. Reading Instance finds a live one, or creates a hidden object
/// kept across scenes that holds it. As a bool it is false once destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T sInstance;
    private static int sDestroyedFrame = -1;

    public static T Instance
    {
        get
        {
            // Read again in the frame it was destroyed (teardown), the dead instance is returned,
            // false as a bool, rather than a new one made.
            if (sInstance == null && ((object)sInstance == null || sDestroyedFrame != Time.frameCount))
            {
                sInstance = Object.FindObjectOfType<T>();
                if (sInstance == null)
                {
                    GameObject go = new GameObject("[" + typeof(T).Name + "]");
                    DontDestroyOnLoad(go);
                    sInstance = go.AddComponent<T>();
                }
            }
            return sInstance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(sInstance, this))
        {
            sDestroyedFrame = Time.frameCount;
        }
    }
}
