using System.Collections.Generic;

namespace EdbLogReader
{
    /// <summary>
    /// Byte-pattern search over a whole log file read into memory.
    /// </summary>
    internal static class BoyerMoore
    {
        /// <summary>
        /// Returns every offset where p_Pattern starts in p_Haystack, in ascending order; overlapping
        /// matches count. Never null; empty when p_IsStopScan is set (EdbLogCommon.IndexesOf).
        /// </summary>
        internal static List<int> LocatePos(byte[] p_Haystack, byte[] p_Pattern, bool p_IsStopScan)
        {
            return EdbLogCommon.IndexesOf(p_Haystack, p_Pattern, p_IsStopScan);
        }
    }
}
