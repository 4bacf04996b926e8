/*
 * Relays host-page keyboard, mouse and wheel events to game listeners, all held on one lazily
 * created instance. For each event kind, the first On* call hands a private Invoke* method to
 * TTPCInputHandler, and the Off* call that empties the listener list hands it null, so a callback
 * is registered only while someone listens. Each Invoke* receives a pointer to a packed record,
 * decodes it through a Parse* method into a new result object and passes that object to every
 * listener. Key records hold length-prefixed strings, while mouse and wheel records are fixed runs
 * of 32-bit integers read into reused buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace TTSDK
{
    public class TTPCInput
    {
        private const string TAG = "TTPCInput";

        /// <summary>
        /// Created on the first read of Instance and kept from then on, so every listener list
        /// lives on this one object.
        /// </summary>
        private static TTPCInput _instance;

        /// <summary>
        /// Multicast listener lists, one per event kind; null means there are no listeners and no
        /// callback is registered for that kind.
        /// </summary>
        private Action<OnKeyDownListenerResult> _onKeyDown;
        private Action<OnKeyDownListenerResult> _onKeyUp;
        private Action<OnMouseDownListenerResult> _onMouseDown;
        private Action<OnMouseDownListenerResult> _onMouseUp;
        private Action<OnMouseMoveListenerResult> _onMouseMove;
        private Action<OnWheelListenerResult> _onWheel;

        public static TTPCInput Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new TTPCInput();
                return _instance;
            }
        }

        public void OnKeyDown(Action<OnKeyDownListenerResult> result)
        {
            if (result == null)
                return;

            // Registers the callback only when the list goes from empty to one listener, so a
            // second listener does not register it again; a null argument has already returned
            // above without changing anything.
            if (_onKeyDown == null)
                TTPCInputHandler.SetOnKeyDownCallback(InvokeOnKeyDown);
            _onKeyDown += result;
        }

        public void OffKeyDown(Action<OnKeyDownListenerResult> result)
        {
            // Removing a delegate that was never added leaves the list unchanged. The callback is
            // cleared only when this removal empties the list, and a null argument never clears
            // it.
            _onKeyDown -= result;
            if (result != null && _onKeyDown == null)
                TTPCInputHandler.SetOnKeyDownCallback(null);
        }

        /// <summary>
        /// Decodes the record once before invoking, so every listener receives the same result
        /// object.
        /// </summary>
        private void InvokeOnKeyDown(IntPtr ptr)
        {
            var result = ParseKeyDownResult(ptr);
            _onKeyDown?.Invoke(result);
        }

        /// <summary>
        /// Key-up events use the key-down result type and the same record layout, so
        /// ParseKeyDownResult decodes them too.
        /// </summary>
        public void OnKeyUp(Action<OnKeyDownListenerResult> result)
        {
            if (result == null)
                return;

            if (_onKeyUp == null)
                TTPCInputHandler.SetOnKeyUpCallback(InvokeOnKeyUp);
            _onKeyUp += result;
        }

        public void OffKeyUp(Action<OnKeyDownListenerResult> result)
        {
            _onKeyUp -= result;
            if (result != null && _onKeyUp == null)
                TTPCInputHandler.SetOnKeyUpCallback(null);
        }

        private void InvokeOnKeyUp(IntPtr ptr)
        {
            var result = ParseKeyDownResult(ptr);
            _onKeyUp?.Invoke(result);
        }

        public void OnMouseDown(Action<OnMouseDownListenerResult> result)
        {
            if (result == null)
                return;

            if (_onMouseDown == null)
                TTPCInputHandler.SetOnMouseDownCallback(InvokeOnMouseDown);
            _onMouseDown += result;
        }

        public void OffMouseDown(Action<OnMouseDownListenerResult> result)
        {
            _onMouseDown -= result;
            if (result != null && _onMouseDown == null)
                TTPCInputHandler.SetOnMouseDownCallback(null);
        }

        private void InvokeOnMouseDown(IntPtr ptr)
        {
            _onMouseDown?.Invoke(ParseMouseDownResult(ptr));
        }

        public void OnMouseUp(Action<OnMouseDownListenerResult> result)
        {
            if (result == null)
                return;

            if (_onMouseUp == null)
                TTPCInputHandler.SetOnMouseUpCallback(InvokeOnMouseUp);
            _onMouseUp += result;
        }

        public void OffMouseUp(Action<OnMouseDownListenerResult> result)
        {
            _onMouseUp -= result;
            if (result != null && _onMouseUp == null)
                TTPCInputHandler.SetOnMouseUpCallback(null);
        }

        private void InvokeOnMouseUp(IntPtr ptr)
        {
            _onMouseUp?.Invoke(ParseMouseDownResult(ptr));
        }

        public void OnMouseMove(Action<OnMouseMoveListenerResult> result)
        {
            if (result == null)
                return;

            if (_onMouseMove == null)
                TTPCInputHandler.SetOnMouseMoveCallback(InvokeOnMouseMove);
            _onMouseMove += result;
        }

        public void OffMouseMove(Action<OnMouseMoveListenerResult> result)
        {
            _onMouseMove -= result;
            if (result != null && _onMouseMove == null)
                TTPCInputHandler.SetOnMouseMoveCallback(null);
        }

        private void InvokeOnMouseMove(IntPtr ptr)
        {
            _onMouseMove?.Invoke(ParseMouseMoveResult(ptr));
        }

        public void OnWheel(Action<OnWheelListenerResult> result)
        {
            if (result == null)
                return;

            if (_onWheel == null)
                TTPCInputHandler.SetOnWheelCallback(InvokeOnWheel);
            _onWheel += result;
        }

        public void OffWheel(Action<OnWheelListenerResult> result)
        {
            _onWheel -= result;
            if (result != null && _onWheel == null)
                TTPCInputHandler.SetOnWheelCallback(null);
        }

        private void InvokeOnWheel(IntPtr ptr)
        {
            _onWheel?.Invoke(ParseWheelResult(ptr));
        }

        internal OnKeyDownListenerResult ParseKeyDownResult(IntPtr ptr)
        {
            var (key, code, timeStamp) = ParseKeyCodeResult(ptr);
            return new OnKeyDownListenerResult()
            {
                key = key,
                code = code,
                timeStamp = timeStamp,
            };
        }

        /// <summary>
        /// Reused scratch buffers whose lengths set how many integers each record holds: four for
        /// mouse buttons, five for movement and six for wheel. Each parse overwrites its buffer,
        /// and the values are copied into a new result object before the method returns.
        /// </summary>
        private int[] _bufferMouseDownResult = new int[4];
        private int[] _bufferMouseMoveResult = new int[5];
        private int[] _bufferWheelResult = new int[6];

        /// <summary>
        /// Mouse-down and mouse-up records hold button, x, y and timeStamp as 32-bit integers at
        /// byte offsets 0, 4, 8 and 12.
        /// </summary>
        internal OnMouseDownListenerResult ParseMouseDownResult(IntPtr ptr)
        {
            ParseInt32Array(ref _bufferMouseDownResult, ptr);
            return new OnMouseDownListenerResult()
            {
                button = _bufferMouseDownResult[0],
                x = _bufferMouseDownResult[1],
                y = _bufferMouseDownResult[2],
                timeStamp = _bufferMouseDownResult[3],
            };
        }

        /// <summary>
        /// The record holds x, y, movementX, movementY and timeStamp, five integers at byte offsets
        /// 0 through 16.
        /// </summary>
        internal OnMouseMoveListenerResult ParseMouseMoveResult(IntPtr ptr)
        {
            ParseInt32Array(ref _bufferMouseMoveResult, ptr);
            return new OnMouseMoveListenerResult()
            {
                x = _bufferMouseMoveResult[0],
                y = _bufferMouseMoveResult[1],
                movementX = _bufferMouseMoveResult[2],
                movementY = _bufferMouseMoveResult[3],
                timeStamp = _bufferMouseMoveResult[4],
            };
        }

        /// <summary>
        /// The record holds x, y, deltaX, deltaY, deltaZ and timeStamp, six integers at byte
        /// offsets 0 through 20.
        /// </summary>
        internal OnWheelListenerResult ParseWheelResult(IntPtr ptr)
        {
            ParseInt32Array(ref _bufferWheelResult, ptr);
            return new OnWheelListenerResult()
            {
                x = _bufferWheelResult[0],
                y = _bufferWheelResult[1],
                deltaX = _bufferWheelResult[2],
                deltaY = _bufferWheelResult[3],
                deltaZ = _bufferWheelResult[4],
                timeStamp = _bufferWheelResult[5],
            };
        }

        /// <summary>
        /// Walks a record made of a 32-bit key byte count, the key bytes, a 32-bit code byte count,
        /// the code bytes and then a 32-bit timestamp, with no padding. For key "a" and code "KeyA"
        /// the layout is: count 1 at offset 0, key at 4, count 4 at 5, code at 9–12 and timestamp
        /// at 13. Both strings are read using their stated counts, so neither needs a terminator.
        /// </summary>
        internal (string, string, int) ParseKeyCodeResult(IntPtr ptr)
        {
            IntPtr currentPtr = ptr;
            var keyLength = Marshal.ReadInt32(currentPtr);
            currentPtr += 4;
            var key = Marshal.PtrToStringAnsi(currentPtr, keyLength);
            currentPtr += keyLength;
            var codeLength = Marshal.ReadInt32(currentPtr);
            currentPtr += 4;
            var code = Marshal.PtrToStringAnsi(currentPtr, codeLength);
            currentPtr += codeLength;
            int timeStamp = Marshal.ReadInt32(currentPtr);

            return (key, code, timeStamp);
        }

        /// <summary>
        /// Fills every slot of the buffer from consecutive 4-byte integers starting at ptr; the
        /// buffer's length alone decides how many bytes are read.
        /// </summary>
        internal void ParseInt32Array(ref int[] buffer, IntPtr ptr)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = Marshal.ReadInt32(ptr + i * 4);
            }
        }
    }
}
