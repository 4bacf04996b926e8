/*
 * Lazily creates and caches native modules, keyed by the interface type they are requested by.
 * Register stores one factory per interface. On first use, Get runs RegisterGen's built-in
 * registrations once. On the first request for a type it builds the module from its factory,
 * caches it, and calls its Init with this manager and the shared ICallBridge. Later Get calls for
 * that type return the cached instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace TTSDK
{
    internal class NativeModuleManager : INativeModuleManager
    {
        private readonly ICallBridge _bridge;
        private bool _registered;

        /// <summary>
        /// The shared instance is created on first access and bound to UNBridge.CallBridge.
        /// </summary>
        public static INativeModuleManager Instance => _instance ?? (_instance = new NativeModuleManager(UNBridge.CallBridge));

        private readonly Dictionary<Type, INativeModule> _map = new Dictionary<Type, INativeModule>();
        private readonly Dictionary<Type, Func<INativeModule>> _creatorMap = new Dictionary<Type, Func<INativeModule>>();

        static INativeModuleManager _instance;

        public NativeModuleManager(ICallBridge bridge)
        {
            _bridge = bridge;
        }

        public void Register<T1, T2>() where T2 : INativeModule, T1, new()
        {
            // A later Register for the same T1 replaces the factory, but it does not affect a
            // module already cached in _map.
            _creatorMap[typeof(T1)] = () => new T2();
        }

        public void Register<T1>(INativeModule instance)
        {
            // The factory returns the same object every time, so that instance is the one Get
            // caches and initialises.
            _creatorMap[typeof(T1)] = () => instance;
        }

        private void EnsureRegistered()
        {
            if (!_registered)
            {
                // RegisterGen runs after any Register calls made before the first Get, so its
                // defaults replace custom factories registered earlier for the same interfaces.
                RegisterGen();
                _registered = true;
            }
        }

        public T Get<T>()
        {
            EnsureRegistered();

            if (_map.TryGetValue(typeof(T), out var module))
            {
                return (T) module;
            }

            if (_creatorMap.TryGetValue(typeof(T), out var creator))
            {
                var instance = creator();
                // Caching before Init means a Get for the same type made during Init returns this
                // instance instead of building a second one.
                _map[typeof(T)] = instance;
                instance.Init(this, _bridge);
                return (T) instance;
            }

            // An interface with no factory yields default, which is null for interface types.
            return default;
        }

        public void RegisterGen()
        {
            Register<INativePayServiceModule, INativePayServiceModuleImpl>();
            Register<INativeDeviceManagerModule, INativeDeviceManagerModuleImpl>();
            Register<INativeLogManagerModule, INativeLogManagerModuleImpl>();
            Register<Modules.Impl.Ad.IJsNativeRewardedVideoAdModule, Modules.Impl.Ad.IJsNativeRewardedVideoAdModuleImpl>();
            Register<INativeEngineServiceModule, INativeEngineServiceModuleImpl>();
            Register<INativeNavigateManagerModule, INativeNavigateManagerModuleImpl>();
            Register<Modules.Impl.Ad.IJsNativeBannerAdModule, Modules.Impl.Ad.IJsNativeBannerAdModuleImpl>();
            Register<INativeFeedManagerModule, INativeFeedManagerModuleImpl>();
            Register<Modules.Impl.Ad.IJsNativeInterstitialAdModule, Modules.Impl.Ad.IJsNativeInterstitialAdModuleImpl>();
            Register<INativeLiveManagerModule, INativeLiveManagerModuleImpl>();
            Register<INativeRealtimeLogManagerModule, INativeRealtimeLogManagerModuleImpl>();
            Register<INativeVibrateServiceModule, INativeVibrateServiceModuleImpl>();
            Register<INativeNetworkServiceModule, INativeNetworkServiceModuleImpl>();
        }
    }
}
