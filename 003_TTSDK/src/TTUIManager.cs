/*
 * Offers static toast calls that forward to a single lazily built instance, which delegates to a
 * WebGLUIManager proxy. Because the interface methods are explicit, the static ShowToast and
 * ShowToastLong reach the proxy through Instance.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Object = System.Object;

namespace TTSDK
{
    //对外提供一个静态类，统一各个平台外部访问
    public sealed class TTUIManager : ITTUIManager
    {
        private readonly ITTUIManager _proxy;

        private TTUIManager()
        {
            _proxy = new WebGLUIManager();
        }

        static ITTUIManager Instance => Lazy.Value;
        void ITTUIManager.ShowToast(string message)
        {
            _proxy?.ShowToast(message);
        }

        void ITTUIManager.ShowToastLong(string message)
        {
            _proxy?.ShowToastLong(message);
        }

        public static void ShowToast(string message)
        {
            Instance.ShowToast(message);
        }
        public static void ShowToastLong(string message)
        {
            Instance.ShowToastLong(message);
        }
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on first use and, in its default mode, lets only one
        /// thread build it.
        /// </summary>
        static readonly Lazy<TTUIManager> Lazy = new Lazy<TTUIManager>(()=>new TTUIManager());
    }
}
