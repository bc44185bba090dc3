/*
 * Scene-local singleton base: Awake claims the slot if it is free, and Instance falls back to a
 * scene search.
 */
using UnityEngine;

public class BSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static readonly object _lock = new object();

    private static T _instance;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                // Casting to object skips Unity's destroyed-object check, so a destroyed instance
                // is still returned instead of being searched for again.
                if ((object)_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                }

                return _instance;
            }
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
            _instance = this as T;
    }
}
