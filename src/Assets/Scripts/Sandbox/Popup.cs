/*
 * Modal message with one button. Show fills the texts, stores the close callback, activates the
 * object and then runs the optional onShow. Hide, triggered by Escape, deactivates the object and
 * runs the stored callback.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
    [SerializeField]
    TextMesh _Message;

    [SerializeField]
    TextMesh _ButtonText;

    Action _OnClose;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy)
        {
            Hide();
        }
    }

    public void Show(string message, string buttonText = "OK", Action onShow = null, Action onClose = null)
    {
        _Message.text = message;
        _ButtonText.text = buttonText;
        _OnClose = onClose;
        gameObject.SetActive(true);

        if (onShow != null)
        {
            onShow();
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
        // The callback runs after deactivation, so it can call Show again to reopen the popup.
        if (_OnClose != null)
        {
            _OnClose();
        }
    }
}
