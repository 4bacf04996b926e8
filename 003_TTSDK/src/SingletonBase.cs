/*
 * Gives each derived type one instance, created lazily by Lazy on first Instance access.
 */
using System;

namespace TTSDK {
    internal abstract class SingletonBase<T> where T : SingletonBase<T>, new() {
        private static readonly Lazy<T> sInstance = new Lazy<T>(() => new T());
        public static T Instance {
            get { return sInstance.Value; }
        }
    }
}
