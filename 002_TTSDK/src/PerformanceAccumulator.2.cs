/*
 * Sums PeformanceInfo samples field by field and reports their whole-number mean. Add increments
 * the count and each running total. Average divides every total by the count using integer
 * division, which truncates toward zero. Because this is a struct, each copy keeps its own totals.
 */
namespace TTSDK
{
    internal struct PerformanceAccumulator
    {
        /// <summary>
        /// Totals are kept as long so that long runs of summed samples have more room than the int
        /// fields they are built from.
        /// </summary>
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
                // Returning default avoids dividing by zero when no sample has been added.
                if (_count == 0)
                {
                    return default;
                }

                // Example: FPS samples 59, 60 and 60 give _currentFps 179, and 179 / 3 averages to
                // 59.
                return new PeformanceInfo
                {
                    CurrentFPS = (int)(_currentFps / _count),
                    MaxMemory = (int)(_maxMemory / _count),
                    TotalMemory = (int)(_totalMemory / _count),
                    MemoryRatio = (int)(_memoryRatio / _count),
                    TotalPss = (int)(_totalPss / _count),
                    DalvikPss = (int)(_dalvikPss / _count),
                    NativePss = (int)(_nativePss / _count)
                };
            }
        }
    }
}
