using UnityEngine;

/// <summary>
/// The way every script reaches a manager: Instance finds the scene's T and keeps it until that
/// object is destroyed, then finds again.
/// </summary>
public class SingletonForScripts<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
