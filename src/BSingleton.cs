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
                var instance_ = _instance;

                // The cast to object skips Unity's destroyed-object check, so a destroyed instance
                // is returned rather than searched for again.
                if ((object)instance_ == null)
                {
                    instance_ = FindObjectOfType(typeof(T)) as T;
                    _instance = instance_;
                }

                return instance_;
            }
        }
    }

    protected virtual void Awake()
    {
        // Later copies are neither registered nor destroyed.
        if (_instance == null)
            _instance = this as T;
    }
}
