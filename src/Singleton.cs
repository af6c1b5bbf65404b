using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance is the T in the scene, or a new object holding a T made
/// on first use. Once the application is quitting it is null, so OnDestroy handlers that check it
/// during teardown make no new object.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            // A destroyed instance compares equal to null, so a new scene finds its own T.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject singleton = new GameObject(typeof(T).Name);
                    instance = singleton.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// A T woken in a new scene makes Instance usable again after an earlier quit.
    /// </summary>
    private void OnEnable()
    {
        applicationIsQuitting = false;
    }

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
