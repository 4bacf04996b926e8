/*
 * Turns Unity touch or left-mouse input into TTTouchEvent callbacks so touch listeners can be
 * exercised outside the host container. Update reads the first real touch, or falls back to mouse
 * button state, and hands each phase to HandleTouch, which updates the tracked TTTouch for that
 * finger and builds the event. Dispatch is deferred to the end of the frame through a coroutine,
 * where the callbacks registered in TouchHandlers for that phase run in registration order. End
 * and cancel drop the finger from the tracked list after their callbacks have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TTSDK
{
public class TTInputMockHandler : MonoBehaviour
{
    /// <summary>
    /// Touches currently down, one per finger id; every event shares this list, so handlers see its
    /// contents at dispatch time.
    /// </summary>
    private List<TTTouch> _touches = new List<TTTouch>();
    /// <summary>
    /// One callback list per phase key, created up front so lookups by the four keys never miss.
    /// </summary>
    public readonly Dictionary<string, List<TTInput.TouchEventCallback>> TouchHandlers =
        new Dictionary<string, List<TTInput.TouchEventCallback>>
        {
            { TTInputMock.ON_TOUCH_START, new List<TTInput.TouchEventCallback>() },
            { TTInputMock.ON_TOUCH_MOVE, new List<TTInput.TouchEventCallback>() },
            { TTInputMock.ON_TOUCH_END, new List<TTInput.TouchEventCallback>() },
            { TTInputMock.ON_TOUCH_CANCEL, new List<TTInput.TouchEventCallback>() }
        };

    private void Update()
    {
        // Only the first touch is forwarded; while any touch is present the mouse is ignored.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            HandleTouch(touch.fingerId, touch.position, touch.phase);
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Began);
            }

            // GetMouseButton is also true on the press frame, so a Moved follows Began there;
            // HandleTouch drops it because the position has not changed.
            if (Input.GetMouseButton(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Moved);
            }

            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Ended);
            }
        }
    }

    private void HandleTouch(int fingerId, Vector2 touchPosition, TouchPhase phase)
    {
        TTTouch ttTouch = GetOrCreateTouch(fingerId);

        // 过滤不真实的move
        if (phase == TouchPhase.Moved
            && Mathf.Approximately(ttTouch.screenX, touchPosition.x)
            && Mathf.Approximately(ttTouch.screenY, touchPosition.y))
        {
            return;
        }
        
        // Stored so the next Moved for this finger can be compared with it by the check above.
        ttTouch.screenX = touchPosition.x;
        ttTouch.screenY = touchPosition.y;
        int index = _touches.FindIndex(x => x.identifier == fingerId);
        if (index >= 0) _touches[index] = ttTouch;
        TTTouchEvent changedEvent = new TTTouchEvent
        {
            touches = _touches,
            changedTouches = new List<TTTouch> {ttTouch},
            timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
        };

        // 这里直接ScheduleDispatchEventNextFrame(), StartCoroutine为了能调用WaitForEndOfFrame
        StartCoroutine(ScheduleDispatchEventNextFrame(fingerId, phase, changedEvent));
    }

    /// <summary>
    /// Linear search by identifier; an unknown finger gets a new entry at (0, 0) appended to the
    /// tracked list.
    /// </summary>
    private TTTouch GetOrCreateTouch(int fingerId)
    {
        foreach (TTTouch touch in _touches)
        {
            if (touch.identifier == fingerId)
                return touch;
        }

        TTTouch ttTouch = new TTTouch
        {
            identifier = fingerId,
            screenX = 0,
            screenY = 0
        };
        _touches.Add(ttTouch);
        return ttTouch;
    }

    private void RemoveTouch(int fingerId)
    {
        _touches.RemoveAll(x => x.identifier == fingerId);
    }

    private IEnumerator ScheduleDispatchEventNextFrame(int fingerId, TouchPhase phase, TTTouchEvent touchEvent)
    {
        yield return new WaitForEndOfFrame();
        // Other phases, such as Stationary from a real touch, dispatch nothing.
        switch (phase)
        {
            case TouchPhase.Began:
                new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_START]).ForEach(x => x.Invoke(touchEvent));
                break;
            case TouchPhase.Moved:
                new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_MOVE]).ForEach(x => x.Invoke(touchEvent));
                break;
            case TouchPhase.Ended:
                new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_END]).ForEach(x => x.Invoke(touchEvent));
                // Removal comes after the end callbacks so they still see this finger in the
                // shared touches list.
                RemoveTouch(fingerId);
                break;
            case TouchPhase.Canceled:
                new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_CANCEL]).ForEach(x => x.Invoke(touchEvent));
                RemoveTouch(fingerId);
                break;
        }
    }
}
}
