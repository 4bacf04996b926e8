/*
 * Carries a single errMsg string as a general callback result.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class GeneralCallbackResult
    {
        public string errMsg;
    }
}
