using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// The T on this transform's object, or a new one added to it when there is none.
    /// </summary>
    public static T GetOrAddComponent<T>(this Transform transform) where T : Component
    {
        T component = transform.GetComponent<T>();
        if (component == null)
        {
            component = transform.gameObject.AddComponent<T>();
        }
        return component;
    }
}
