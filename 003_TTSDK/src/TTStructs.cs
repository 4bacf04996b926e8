/*
 * Plain value structs: device scores as doubles, a safe area as integer edges and size, and an
 * internal performance snapshot of frame rate and memory figures.
 */
using System;

namespace TTSDK
{
    [Serializable]
    public struct DeviceScore
    {
        public double cpu;
        public double gpu;
        public double memory;
        public double overall;
    }

    [Serializable]
    public struct SafeArea
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
        public int width;
        public int height;
    }

    /// <summary>
    /// All fields are internal, so only code in this assembly can fill or read the snapshot.
    /// </summary>
    internal struct PeformanceInfo
    {
        internal int CurrentFPS;
        internal int MaxMemory;
        internal int TotalMemory;
        internal int MemoryRatio;
        internal int TotalPss;
        internal int DalvikPss;
        internal int NativePss;
    }
}
