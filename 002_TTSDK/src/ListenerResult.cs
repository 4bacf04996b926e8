/*
 * Defines the value types that carry keyboard, mouse-button, mouse-move and wheel event data to
 * listeners, each with a ToString that prints the type name and every field for logging. Unity's
 * [Preserve] keeps each struct from being removed by managed code stripping.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public struct OnKeyDownListenerResult
    {
        public string key;
        public string code;
        public long timeStamp;

        /// <summary>
        /// Doubled braces in the format string print literal braces: key "a", code "KeyA" and
        /// timeStamp 5 give "OnKeyDownListenerResult { key: a, code: KeyA, timeStamp: 5 }".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0} {{ key: {1}, code: {2}, timeStamp: {3} }}",
                "OnKeyDownListenerResult", key, code, timeStamp
            );
        }
    }

    [Preserve]
    public struct OnMouseDownListenerResult
    {
        /// <summary>
        /// button is a double like x and y, so ToString formats all three with the current
        /// culture's number rules.
        /// </summary>
        public double button;
        public double x;
        public double y;
        public long timeStamp;

        public override string ToString()
        {
            return string.Format(
                "{0} {{ button: {1}, x: {2}, y: {3}, timeStamp: {4} }}",
                "OnMouseDownListenerResult", button, x, y, timeStamp
            );
        }
    }

    [Preserve]
    public struct OnMouseMoveListenerResult
    {
        public double x;
        public double y;
        public double movementX;
        public double movementY;
        public long timeStamp;

        public override string ToString()
        {
            return string.Format(
                "{0} {{ x: {1}, y: {2}, movementX: {3}, movementY: {4}, timeStamp: {5} }}",
                "OnMouseMoveListenerResult", x, y, movementX, movementY, timeStamp
            );
        }
    }

    [Preserve]
    public struct OnWheelListenerResult
    {
        public double x;
        public double y;
        public double deltaX;
        public double deltaY;
        public double deltaZ;
        public long timeStamp;

        public override string ToString()
        {
            return string.Format(
                "{0} {{ x: {1}, y: {2}, deltaX: {3}, deltaY: {4}, deltaZ: {5}, timeStamp: {6} }}",
                "OnWheelListenerResult", x, y, deltaX, deltaY, deltaZ, timeStamp
            );
        }
    }
}
