// Stands in for Unity's UnityEngine.Time: the frame clock that EngineLoop advances. A frame lasts
// 1/targetFrameRate s (60 when unset), or longer when its work took longer (up to
// maximumDeltaTime); the loop waits out the rest of the frame so frames follow real time.
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static partial class Time
    {
        private static readonly Stopwatch s_Real = Stopwatch.StartNew();
        private static double s_FrameStartReal;
        private static float s_Time, s_Delta;
        private static int s_FrameCount;

        public static float time => s_Time;
        public static float deltaTime => s_Delta;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount => s_FrameCount;
        public static float realtimeSinceStartup => (float)s_Real.Elapsed.TotalSeconds;

        private static double FrameLength => 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        internal static void Reset()
        {
            s_Time = s_Delta = 0f;
            s_FrameCount = 0;
            s_Real.Restart();
        }

        internal static void StartPlay()
        {
            s_Time = 0f;
            s_Delta = 0f;
        }

        internal static void StopPlay()
        {
            s_Delta = 0f;
        }

        internal static void BeginFrame(bool playing)
        {
            s_FrameStartReal = s_Real.Elapsed.TotalSeconds;
            s_FrameCount++;
            if (!playing) return;
            s_Time += s_Delta;
            if (s_Delta == 0f) s_Delta = (float)FrameLength;
        }

        internal static void EndFrame()
        {
            double worked = s_Real.Elapsed.TotalSeconds - s_FrameStartReal;
            double length = FrameLength;
            if (worked < length) Thread.Sleep(TimeSpan.FromSeconds(length - worked));
            else length = Math.Min(worked, maximumDeltaTime);
            s_Delta = (float)length;
        }
    }
}
