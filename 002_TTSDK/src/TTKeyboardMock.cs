/*
 * Mock keyboard whose show, hide and update calls all report the same not-supported error at once
 * and never call onSuccess. The private constructor means outside code obtains it through the
 * static Instance, which is typed as TTKeyboard.
 */
using System;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// TTKeyboard Mock
    /// </summary>
	internal class TTKeyboardMock : TTKeyboard
	{
	    public static readonly TTKeyboard Instance = new TTKeyboardMock();
        private const string TAG = "TTKeyboardMock";


        private TTKeyboardMock() {}

        public override void ShowKeyboard(ShowKeyboardOptions options = null, Action onSuccess = null, Action<string> onError = null)
        {
            onError?.Invoke("not support on mock mode");
        }

        public override void HideKeyboard(Action onSuccess = null, Action<string> onError = null)
        {
            onError?.Invoke("not support on mock mode");
        }

        public override void UpdateKeyboard(string value, Action onSuccess = null, Action<string> onError = null)
        {
            onError?.Invoke("not support on mock mode");
        }
    }
}
