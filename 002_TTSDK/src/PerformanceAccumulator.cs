/*
 * Running totals of performance samples. Add counts one sample and adds each field into a 64-bit
 * sum. Average divides every sum by the count with integer division and narrows the result to int,
 * returning default when nothing was added.
 */
namespace TTSDK
{
    /// <summary>
    /// Being a struct, it is copied on assignment, so Add must be called on the stored variable and
    /// not on a copy.
    /// </summary>
    internal struct PerformanceAccumulator
    {
        private long _count;
        private long _currentFps;
        private long _maxMemory;
        private long _totalMemory;
        private long _memoryRatio;
        private long _totalPss;
        private long _dalvikPss;
        private long _nativePss;
        internal long Count => _count;
        internal void Add(PeformanceInfo info)
        {
            _count++;
            _currentFps += info.CurrentFPS;
            _maxMemory += info.MaxMemory;
            _totalMemory += info.TotalMemory;
            _memoryRatio += info.MemoryRatio;
            _totalPss += info.TotalPss;
            _dalvikPss += info.DalvikPss;
            _nativePss += info.NativePss;
        }
        internal PeformanceInfo Average
        {
            get
            {
                // For example, FPS samples of 59, 60 and 60 sum to 179, which averages to 59
                // because 179 / 3 truncates.
                return _count == 0
                    ? default
                    : new PeformanceInfo
                    {
                        CurrentFPS = (int)(_currentFps / _count),
                        MaxMemory = (int)(_maxMemory / _count),
                        TotalMemory = (int)(_totalMemory / _count),
                        MemoryRatio = (int)(_memoryRatio / _count),
                        TotalPss = (int)(_totalPss / _count),
                        DalvikPss = (int)(_dalvikPss / _count),
                        NativePss = (int)(_nativePss / _count),
                    };
            }
        }
    }
}
