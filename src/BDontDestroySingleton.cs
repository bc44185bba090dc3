/*
 * Singleton base that keeps one instance of T alive across scene loads. The first object to wake
 * becomes the instance and persists, and later copies run their own LoadedAction before destroying
 * themselves.
 */
using System;
using UnityEngine;

public class BDontDestroySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static readonly object _lock = new object();

    private static T _instance;

    public Action LoadedAction;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                // When read before any Awake has run, the instance is found in the scene and
                // marked persistent here.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (this != _instance)
        {
            if (LoadedAction != null)
                LoadedAction();
            Destroy(gameObject);
        }
    }
}
