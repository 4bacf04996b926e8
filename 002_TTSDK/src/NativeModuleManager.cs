/*
 * Builds and caches one native module per interface type and hands each the shared call bridge.
 * Registration maps an interface type to a factory. The first Get runs RegisterGen once. Each
 * requested type is then created on first use, stored, initialized with this manager and the
 * bridge, and returned from the cache on later calls. Modules can reach other modules through the
 * manager passed to Init.
 */
using System;
using System.Collections.Generic;
using TTSDK.Modules.Impl.Ad;

namespace TTSDK
{
    internal interface INativeModule
    {
        /// <summary>
        /// This default body does nothing, so a module that needs no setup need not implement Init.
        /// Get calls it once, right after creating the module.
        /// </summary>
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
        }
    }

    internal class NativeModuleManager : INativeModuleManager
    {
        private readonly Dictionary<Type, INativeModule> _map = new Dictionary<Type, INativeModule>();

        private readonly Dictionary<Type, Func<INativeModule>> _creatorMap = new Dictionary<Type, Func<INativeModule>>();
        private readonly ICallBridge                           _bridge;
        private          bool                                  _registered;

        private static INativeModuleManager _instance;

        /// <summary>
        /// Created lazily on first read, without locking, and bound to UNBridge.CallBridge.
        /// </summary>
        public static    INativeModuleManager Instance => _instance ?? ( _instance = new NativeModuleManager( UNBridge.CallBridge ) );

        public NativeModuleManager(ICallBridge bridge)
        {
            _bridge = bridge;
        }

        public void Register<T1, T2>() where T2 : INativeModule, T1, new()
        {
            // Assigning by key means a later registration for the same T1 replaces the earlier
            // factory.
            _creatorMap[typeof( T1 )] = () => Activator.CreateInstance<T2>();
        }

        public void Register<T1>(INativeModule instance)
        {
            // instance must implement T1, or the cast in Get throws InvalidCastException when the
            // type is first fetched.
            _creatorMap[typeof( T1 )] = () => instance;
        }

        public T Get<T>()
        {
            EnsureRegistered();

            if ( _map.TryGetValue( typeof( T ), out var instance ) )
            {
                return ( T ) instance;
            }
            else
            {
                if ( _creatorMap.TryGetValue( typeof( T ), out var creator ) )
                {
                    // The module is stored before Init runs, so a module that asks the manager for
                    // its own type during Init gets this instance instead of a second one.
                    INativeModule newInst = creator();
                    _map[typeof( T )] = newInst;
                    newInst.Init( this, _bridge );
                    return ( T ) newInst;
                }
                else
                {
                    // An unregistered type yields null for reference types such as these module
                    // interfaces.
                    return default( T );
                }
            }
        }
        
        
        private void EnsureRegistered()
        {
            if ( _registered )
            {
                return;
            }

            var own = new Dictionary<Type, Func<INativeModule>>(_creatorMap);
            RegisterGen();
            foreach (var p in own) _creatorMap[p.Key] = p.Value;
            _registered = true;
        }

        public void RegisterGen()
        {
            Register<INativePayServiceModule, INativePayServiceModuleImpl>();
            Register<INativeDeviceManagerModule, INativeDeviceManagerModuleImpl>();
            Register<INativeLogManagerModule, INativeLogManagerModuleImpl>();
            Register<IJsNativeRewardedVideoAdModule, IJsNativeRewardedVideoAdModuleImpl>();
            Register<INativeEngineServiceModule, INativeEngineServiceModuleImpl>();
            Register<INativeNavigateManagerModule, INativeNavigateManagerModuleImpl>();
            Register<IJsNativeBannerAdModule, IJsNativeBannerAdModuleImpl>();
            Register<INativeFeedManagerModule, INativeFeedManagerModuleImpl>();
            Register<IJsNativeInterstitialAdModule, IJsNativeInterstitialAdModuleImpl>();
            Register<INativeLiveManagerModule, INativeLiveManagerModuleImpl>();
            Register<INativeRealtimeLogManagerModule, INativeRealtimeLogManagerModuleImpl>();
            Register<INativeVibrateServiceModule, INativeVibrateServiceModuleImpl>();
            Register<INativeNetworkServiceModule, INativeNetworkServiceModuleImpl>();
        }
    }
}
