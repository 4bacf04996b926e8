/*
 * Bridges PC keyboard, mouse-button, mouse-move and wheel events from the native side into C#
 * listeners. A lazily created shared TTPCInput keeps one multicast delegate per event kind. The
 * first On* call for a kind hands a private Invoke* method to TTPCInputHandler, and the Off* call
 * that empties that delegate hands it null. An Invoke* method decodes the event from a raw pointer
 * with the Parse* helpers, which read packed 32-bit integers or length-prefixed strings, into a
 * result struct, then calls every listener of that kind. Key-up reuses the key-down struct and
 * parser, and mouse-up reuses the mouse-down ones.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// 键盘按键事件结果
    /// </summary>
    [Preserve]
    public struct OnKeyDownListenerResult
    {
        /// <summary>
        /// Filled by ParseKeyDownResult for both key-down and key-up events. key and code come from
        /// the two length-prefixed strings, and timeStamp is widened from a 32-bit read.
        /// </summary>
        public string key;
        public string code;
        public long timeStamp;

        public override string ToString()
        {
            return $"{nameof(OnKeyDownListenerResult)} {{ key: {key}, code: {code}, timeStamp: {timeStamp} }}";
        }
    }

    /// <summary>
    /// 鼠标按键事件结果
    /// </summary>
    [Preserve]
    public struct OnMouseDownListenerResult
    {
        /// <summary>
        /// button, x and y are doubles, but they are assigned from 32-bit integers, so they always
        /// hold whole numbers within int range.
        /// </summary>
        public double button;
        public double x;
        public double y;
        public long timeStamp;

        public override string ToString()
        {
            return $"{nameof(OnMouseDownListenerResult)} {{ button: {button}, x: {x}, y: {y}, timeStamp: {timeStamp} }}";
        }
    }

    /// <summary>
    /// 鼠标移动事件结果
    /// </summary>
    [Preserve]
    public struct OnMouseMoveListenerResult
    {
        /// <summary>
        /// All five fields are copied in order from the five-integer buffer in
        /// ParseMouseMoveResult, so movementX and movementY are whole-number deltas.
        /// </summary>
        public double x;
        public double y;
        public double movementX;
        public double movementY;
        public long timeStamp;

        public override string ToString()
        {
            return $"{nameof(OnMouseMoveListenerResult)} {{ x: {x}, y: {y}, movementX: {movementX}, movementY: {movementY}, timeStamp: {timeStamp} }}";
        }
    }

    /// <summary>
    /// 鼠标滚轮事件结果
    /// </summary>
    [Preserve]
    public struct OnWheelListenerResult
    {
        /// <summary>
        /// The three deltas are assigned from 32-bit integers, so listeners only ever see
        /// whole-number scroll amounts.
        /// </summary>
        public double x;
        public double y;
        public double deltaX;
        public double deltaY;
        public double deltaZ;
        public long timeStamp;

        public override string ToString()
        {
            return $"{nameof(OnWheelListenerResult)} {{ x: {x}, y: {y}, deltaX: {deltaX}, deltaY: {deltaY}, deltaZ: {deltaZ}, timeStamp: {timeStamp} }}";
        }
    }

    /// <summary>
    /// Pc端鼠标、键盘输入接口处理
    /// </summary>
    public class TTPCInput
    {
        private const string TAG = "TTPCInput";

        /// <summary>
        /// Created on first access of Instance and never released; the getter takes no lock.
        /// </summary>
        private static TTPCInput _instance = null;

        private Action<OnKeyDownListenerResult> _onKeyDown;
        private Action<OnKeyDownListenerResult> _onKeyUp;
        private Action<OnMouseDownListenerResult> _onMouseDown;
        private Action<OnMouseDownListenerResult> _onMouseUp;
        private Action<OnMouseMoveListenerResult> _onMouseMove;
        private Action<OnWheelListenerResult> _onWheel;

        /// <summary>
        /// 共享实例
        /// </summary>
        public static TTPCInput Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TTPCInput();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 监听用户按下按键的事件。
        /// </summary>
        /// <param name="result">监听用户按下按键事件的回调函数</param>
        public void OnKeyDown(Action<OnKeyDownListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            // The native callback is registered only on the change from no listeners to one. Later
            // listeners join the multicast delegate, so TTPCInputHandler always holds a single
            // InvokeOnKeyDown. Adding the same handler twice makes it run twice per event.
            if (_onKeyDown == null)
            {
                TTPCInputHandler.SetOnKeyDownCallback(InvokeOnKeyDown);
            }
            _onKeyDown += result;
        }

        /// <summary>
        /// 取消监听用户按下按键的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffKeyDown(Action<OnKeyDownListenerResult> result)
        {
            // Delegate removal drops the last matching occurrence and does nothing for null or
            // unknown handlers. The native callback is cleared only when a real handler was passed
            // and the list became empty, so OffKeyDown(null) never calls TTPCInputHandler.
            _onKeyDown -= result;
            if (result != null && _onKeyDown == null)
            {
                TTPCInputHandler.SetOnKeyDownCallback(null);
            }
        }

        /// <summary>
        /// 触发用户按下按键的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnKeyDown(IntPtr ptr)
        {
            // Parses before checking for listeners, unlike the mouse handlers, so key memory is
            // read even when every listener has gone.
            OnKeyDownListenerResult res = ParseKeyDownResult(ptr);
            if (_onKeyDown != null)
            {
                _onKeyDown(res);
            }
        }

        /// <summary>
        /// 监听用户松开按键的事件。
        /// </summary>
        /// <param name="result">监听用户松开按键事件的回调函数</param>
        public void OnKeyUp(Action<OnKeyDownListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            if (_onKeyUp == null)
            {
                TTPCInputHandler.SetOnKeyUpCallback(InvokeOnKeyUp);
            }
            _onKeyUp += result;
        }

        /// <summary>
        /// 取消监听用户松开按键的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffKeyUp(Action<OnKeyDownListenerResult> result)
        {
            _onKeyUp -= result;
            if (result != null && _onKeyUp == null)
            {
                TTPCInputHandler.SetOnKeyUpCallback(null);
            }
        }

        /// <summary>
        /// 触发用户松开按键的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnKeyUp(IntPtr ptr)
        {
            // Key-up data has the key-down layout, so the same parser and struct are used.
            OnKeyDownListenerResult res = ParseKeyDownResult(ptr);
            if (_onKeyUp != null)
            {
                _onKeyUp(res);
            }
        }

        /// <summary>
        /// 监听用户按下鼠标按键的事件。
        /// </summary>
        /// <param name="result">监听用户按下鼠标按键事件的回调函数</param>
        public void OnMouseDown(Action<OnMouseDownListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            if (_onMouseDown == null)
            {
                TTPCInputHandler.SetOnMouseDownCallback(InvokeOnMouseDown);
            }
            _onMouseDown += result;
        }

        /// <summary>
        /// 取消监听用户按下鼠标按键的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffMouseDown(Action<OnMouseDownListenerResult> result)
        {
            _onMouseDown -= result;
            if (result != null && _onMouseDown == null)
            {
                TTPCInputHandler.SetOnMouseDownCallback(null);
            }
        }

        /// <summary>
        /// 触发用户按下鼠标按键的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnMouseDown(IntPtr ptr)
        {
            // Mouse payloads are parsed only when a listener exists, which also leaves the scratch
            // buffer untouched otherwise.
            if (_onMouseDown != null)
            {
                _onMouseDown(ParseMouseDownResult(ptr));
            }
        }

        /// <summary>
        /// 监听用户松开鼠标按键的事件。
        /// </summary>
        /// <param name="result">监听用户松开鼠标按键事件的回调函数</param>
        public void OnMouseUp(Action<OnMouseDownListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            if (_onMouseUp == null)
            {
                TTPCInputHandler.SetOnMouseUpCallback(InvokeOnMouseUp);
            }
            _onMouseUp += result;
        }

        /// <summary>
        /// 取消监听用户松开鼠标按键的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffMouseUp(Action<OnMouseDownListenerResult> result)
        {
            _onMouseUp -= result;
            if (result != null && _onMouseUp == null)
            {
                TTPCInputHandler.SetOnMouseUpCallback(null);
            }
        }

        /// <summary>
        /// 触发用户松开鼠标按键的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnMouseUp(IntPtr ptr)
        {
            if (_onMouseUp != null)
            {
                _onMouseUp(ParseMouseDownResult(ptr));
            }
        }

        /// <summary>
        /// 监听用户移动鼠标的事件。
        /// </summary>
        /// <param name="result">监听用户移动鼠标事件的回调函数</param>
        public void OnMouseMove(Action<OnMouseMoveListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            if (_onMouseMove == null)
            {
                TTPCInputHandler.SetOnMouseMoveCallback(InvokeOnMouseMove);
            }
            _onMouseMove += result;
        }

        /// <summary>
        /// 取消监听用户移动鼠标的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffMouseMove(Action<OnMouseMoveListenerResult> result)
        {
            _onMouseMove -= result;
            if (result != null && _onMouseMove == null)
            {
                TTPCInputHandler.SetOnMouseMoveCallback(null);
            }
        }

        /// <summary>
        /// 触发用户移动鼠标的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnMouseMove(IntPtr ptr)
        {
            if (_onMouseMove != null)
            {
                _onMouseMove(ParseMouseMoveResult(ptr));
            }
        }

        /// <summary>
        /// 监听用户滚动鼠标的事件。
        /// </summary>
        /// <param name="result">监听用户滚动鼠标事件的回调函数</param>
        public void OnWheel(Action<OnWheelListenerResult> result)
        {
            if (result == null)
            {
                return;
            }
            if (_onWheel == null)
            {
                TTPCInputHandler.SetOnWheelCallback(InvokeOnWheel);
            }
            _onWheel += result;
        }

        /// <summary>
        /// 取消监听用户滚动鼠标的事件。
        /// </summary>
        /// <param name="result">要取消的回调方法引用，若存在则取消，若不存在或者为Null则什么都不做</param>
        public void OffWheel(Action<OnWheelListenerResult> result)
        {
            _onWheel -= result;
            if (result != null && _onWheel == null)
            {
                TTPCInputHandler.SetOnWheelCallback(null);
            }
        }

        /// <summary>
        /// 触发用户滚动鼠标的事件。
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        private void InvokeOnWheel(IntPtr ptr)
        {
            if (_onWheel != null)
            {
                _onWheel(ParseWheelResult(ptr));
            }
        }

        /// <summary>
        /// 解析按键按下事件返回的结果，包含：key、code、timeStamp
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        /// <returns>解析后的结果</returns>
        internal OnKeyDownListenerResult ParseKeyDownResult(IntPtr ptr)
        {
            var res = ParseKeyCodeResult(ptr);
            return new OnKeyDownListenerResult
            {
                key = res.Item1,
                code = res.Item2,
                timeStamp = res.Item3,
            };
        }

        /// <summary>
        /// Scratch array reused by every ParseMouseDownResult call. Its length of 4 sets how many
        /// integers are read (16 bytes). Values are copied into the returned struct, so a
        /// listener's copy is unaffected when the next event overwrites the array.
        /// </summary>
        private int[] _bufferMouseDownResult = new int[4];

        /// <summary>
        /// 解析鼠标按键按下事件返回的结果，包含：button、x、y、timeStamp
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        /// <returns>解析后的结果</returns>
        internal OnMouseDownListenerResult ParseMouseDownResult(IntPtr ptr)
        {
            // Four consecutive integers: button at offset 0, x at 4, y at 8, timestamp at 12.
            // Example: [0, 120, 45, 9000] gives button 0, x 120, y 45, timeStamp 9000.
            ParseInt32Array(ref _bufferMouseDownResult, ptr);
            return new OnMouseDownListenerResult
            {
                button = _bufferMouseDownResult[0],
                x = _bufferMouseDownResult[1],
                y = _bufferMouseDownResult[2],
                timeStamp = _bufferMouseDownResult[3],
            };
        }

        private int[] _bufferMouseMoveResult = new int[5];

        /// <summary>
        /// 解析鼠标移动事件返回的结果，包含：x、y、movementX、movementY、timeStamp
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        /// <returns>解析后的结果</returns>
        internal OnMouseMoveListenerResult ParseMouseMoveResult(IntPtr ptr)
        {
            // The five integers at offsets 0, 4, 8, 12 and 16 map in order to x, y, movementX,
            // movementY and timeStamp; the array length of 5 limits the read to 20 bytes.
            ParseInt32Array(ref _bufferMouseMoveResult, ptr);
            return new OnMouseMoveListenerResult
            {
                x = _bufferMouseMoveResult[0],
                y = _bufferMouseMoveResult[1],
                movementX = _bufferMouseMoveResult[2],
                movementY = _bufferMouseMoveResult[3],
                timeStamp = _bufferMouseMoveResult[4],
            };
        }

        private int[] _bufferWheelResult = new int[6];

        /// <summary>
        /// 解析鼠标滚轮事件返回的结果，包含：x、y、deltaX、deltaY、deltaZ、timeStamp
        /// </summary>
        /// <param name="ptr">事件结果的内存地址</param>
        /// <returns>解析后的结果</returns>
        internal OnWheelListenerResult ParseWheelResult(IntPtr ptr)
        {
            // Six integers (24 bytes): x and y, then the three deltas, then the timestamp at
            // offset 20.
            ParseInt32Array(ref _bufferWheelResult, ptr);
            return new OnWheelListenerResult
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
        /// 解析键盘按下事件键值对
        /// </summary>
        /// <param name="ptr">按键数据</param>
        /// <returns>"key", "code", "timeSTamp"的按键详情</returns>
        internal (string, string, int) ParseKeyCodeResult(IntPtr ptr)
        {
            // 读取 key
            IntPtr p = ptr;
            // The layout is a 4-byte key length, the key bytes, a 4-byte code length, the code
            // bytes, then a 4-byte timestamp, with no padding. Example: key "a" and code "KeyA"
            // put the key length at offset 0, the key at 4, the code length at 5, the code at 9
            // and the timestamp at 13, for 17 bytes in all.
            int keyLength = Marshal.ReadInt32(p);
            IntPtr keyPart = p + sizeof(int);
            // The length is a byte count, and PtrToStringAnsi reads exactly that many bytes, so no
            // null terminator is needed and a zero length gives an empty string.
            string key = Marshal.PtrToStringAnsi(keyPart, keyLength);

            // 读取 code
            IntPtr codeLengthPart = keyPart + keyLength;
            int codeLengthValue = Marshal.ReadInt32(codeLengthPart);
            IntPtr codePart = codeLengthPart + sizeof(int);
            string code = Marshal.PtrToStringAnsi(codePart, codeLengthValue);

            // 读取 timeStamp
            IntPtr timeStampPart = codePart + codeLengthValue;
            // The timestamp is read as 32 bits; ParseKeyDownResult widens it to the struct's long
            // field.
            int timeStamp = Marshal.ReadInt32(timeStampPart);

            return (key, code, timeStamp);
        }

        /// <summary>
        /// 解析Int32Array
        /// </summary>
        /// <param name="buffer">int[]</param>
        /// <param name="ptr">数据内存空间</param>
        internal void ParseInt32Array(ref int[] buffer, IntPtr ptr)
        {
            // Reads buffer.Length integers at 4-byte strides from ptr into the existing array,
            // filling it in place. The array's length alone decides how much memory is read.
            for (int i = 0; i < buffer.Length; ++i)
            {
                buffer[i] = Marshal.ReadInt32(ptr + i * 4);
            }
        }
    }
}
