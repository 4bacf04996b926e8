/*
 * Exposes the touch listener API by registering callbacks on a TTInputMockHandler that it attaches
 * to the scene's EventSystem object. The handler is created on the first On or Off call and reused
 * afterwards; every On method appends to the phase's list and every Off method removes one
 * callback or clears the list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace TTSDK
{
public class TTInputMock : TTInput
{
    const string TAG = "TTInputMock";

    internal const string ON_TOUCH_START = "OnTouchStart";
    internal const string ON_TOUCH_MOVE = "OnTouchMove";
    internal const string ON_TOUCH_END = "OnTouchEnd";
    internal const string ON_TOUCH_CANCEL = "OnTouchCancel";

    private static TTInput _instance;
    /// <summary>
    /// Created lazily on first access and shared by all callers.
    /// </summary>
    public static TTInput Instance
    {
        get
        {
            if (_instance == null) _instance = new TTInputMock();
            return _instance;
        }
    }
    private TTInputMockHandler _handler;

    /// <summary>
    /// Searches the active scene's root objects and their children for the first EventSystem; if
    /// none exists it logs a warning and leaves _handler null.
    /// </summary>
    private void InitInputMock()
    {
        // Once a handler exists the scene is not searched again, so one component collects all
        // registrations.
        if (_handler != null) return;
        Scene scene = SceneManager.GetActiveScene();
        GameObject[] rootGameObjects = scene.GetRootGameObjects();
        EventSystem eventSystem = null;
        foreach (GameObject go in rootGameObjects)
        {
            eventSystem = go.GetComponentInChildren<EventSystem>();
            if (eventSystem != null)
            {
                break;
            }
        }
        if (eventSystem == null)
        {
            TTSDKLog.Warning(TAG, $"not enabled with no EventSystem.");
            return;
        }
        _handler = eventSystem.gameObject.AddComponent<TTInputMockHandler>();
    }
    public override void OnTouchStart(TouchEventCallback callback)
    {
        InitInputMock();
        if (_handler == null) return;
        // Adding the same callback twice makes it run twice per event.
        _handler.TouchHandlers[ON_TOUCH_START].Add(callback);
    }
    public override void OnTouchMove(TouchEventCallback callback)
    {
        InitInputMock();
        if (_handler == null) return;
        _handler.TouchHandlers[ON_TOUCH_MOVE].Add(callback);
    }
    public override void OnTouchEnd(TouchEventCallback callback)
    {
        InitInputMock();
        if (_handler == null) return;
        _handler.TouchHandlers[ON_TOUCH_END].Add(callback);
    }
    public override void OnTouchCancel(TouchEventCallback callback)
    {
        InitInputMock();
        if (_handler == null) return;
        _handler.TouchHandlers[ON_TOUCH_CANCEL].Add(callback);
    }
    public override void OffTouchStart(TouchEventCallback callback = null)
    {
        InitInputMock();
        if (_handler == null) return;
        // A null callback clears every listener for the phase; otherwise List.Remove drops only
        // the first matching entry.
        if (callback == null) _handler.TouchHandlers[ON_TOUCH_START].Clear();
        else _handler.TouchHandlers[ON_TOUCH_START].Remove(callback);
    }
    public override void OffTouchMove(TouchEventCallback callback = null)
    {
        InitInputMock();
        if (_handler == null) return;
        if (callback == null) _handler.TouchHandlers[ON_TOUCH_MOVE].Clear();
        else _handler.TouchHandlers[ON_TOUCH_MOVE].Remove(callback);
    }
    public override void OffTouchEnd(TouchEventCallback callback = null)
    {
        InitInputMock();
        if (_handler == null) return;
        if (callback == null) _handler.TouchHandlers[ON_TOUCH_END].Clear();
        else _handler.TouchHandlers[ON_TOUCH_END].Remove(callback);
    }
    public override void OffTouchCancel(TouchEventCallback callback = null)
    {
        InitInputMock();
        if (_handler == null) return;
        if (callback == null) _handler.TouchHandlers[ON_TOUCH_CANCEL].Clear();
        else _handler.TouchHandlers[ON_TOUCH_CANCEL].Remove(callback);
    }
}
}
