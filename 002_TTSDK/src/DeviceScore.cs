/*
 * Serializable value struct that holds four double scores: cpu, gpu, memory and overall.
 */
using System;
using UnityEngine;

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
}
