/*
 * Subclasses TapjoyRuntimeCallbacks, overriding only GetFyberUserId, which returns string.Empty.
 */
using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }

}
