using System.Collections.Generic;

namespace EdbLogReader
{
    /// <summary>
    /// Byte-pattern search over a whole log file read into memory (Boyer-Moore-Horspool).
    /// </summary>
    internal static class BoyerMoore
    {
        /// <summary>
        /// Returns every offset where p_Pattern starts in p_Haystack, in ascending order; overlapping
        /// matches count. Never null: an empty list when nothing matches, when either array is
        /// null or empty, or when p_IsStopScan is set.
        /// </summary>
        internal static List<int> LocatePos(byte[] p_Haystack, byte[] p_Pattern, bool p_IsStopScan)
        {
            List<int> positions = new List<int>();
            if (p_IsStopScan || p_Haystack == null || p_Pattern == null || p_Pattern.Length == 0 || p_Pattern.Length > p_Haystack.Length)
                return positions;

            int last = p_Pattern.Length - 1;
            int[] shift = new int[256];
            for (int i = 0; i < shift.Length; i++)
                shift[i] = p_Pattern.Length;
            for (int i = 0; i < last; i++)
                shift[p_Pattern[i]] = last - i;

            int pos = 0;
            while (pos <= p_Haystack.Length - p_Pattern.Length)
            {
                int j = last;
                while (j >= 0 && p_Haystack[pos + j] == p_Pattern[j])
                    j--;
                if (j < 0)
                    positions.Add(pos);
                pos += shift[p_Haystack[pos + last]];
            }
            return positions;
        }
    }
}
