/*
 * Sums performance samples field by field into long running totals, so an average sample can be
 * read at any time. Each Add call counts one sample, and Average divides every total by that
 * count.
 */
namespace TTSDK
{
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
            _count += 1;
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
                // With no samples it returns the type's default value instead of dividing by zero.
                if(_count == 0)
                    return default(PeformanceInfo);

                // Integer division truncates, and each mean is cast back to int. For example, FPS
                // samples 59 and 60 give 119 / 2 = 59.
                return new PeformanceInfo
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
