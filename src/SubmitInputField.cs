using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SubmitInputField : InputField
{
    /// <summary>
    /// Input field keyboard done button event type.
    /// </summary>
    [Serializable]
    public class KeyboardDoneEvent : UnityEvent
    {

    }

    public KeyboardDoneEvent onKeyboardDone
    {
        get { return m_keyboardDone; }
        set { m_keyboardDone = value; }
    }

    void Update()
    {
#if !UNITY_WEBGL
        if (m_Keyboard != null && m_Keyboard.done && !m_Keyboard.wasCanceled)
        {
            m_keyboardDone.Invoke();
        }    
#endif
    }

    [SerializeField]
    private KeyboardDoneEvent m_keyboardDone = new KeyboardDoneEvent();
}
