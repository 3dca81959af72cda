/*
 * Pairs a set of page header fields with a raw byte array for the page body, whose size the caller
 * chooses.
 */
using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Because this is a struct, default(EdbPage) skips the constructor and leaves pageBody null.
    /// </summary>
    internal struct EdbPage
    {
        internal struct Header
        {
            internal int CheckSumPriority;
            internal int PageNumber;
            internal long LastModified;
            internal int PreviousPageNumber;
            internal int NextPageNumber;
            internal int FDPno;
            internal Int16 FreePageSpace;
            internal Int16 PageCommittedSpace;
            internal Int16 MicFree;
            internal Int16 TagMicFree;
            internal Int32 Flags;
        }

        internal EdbPage.Header m_pgHead;
        internal byte[] pageBody;

        /// <summary>
        /// The body starts zero-filled; a negative intBodySize throws OverflowException.
        /// </summary>
        internal EdbPage(int intBodySize)
        {
            pageBody = new byte[intBodySize];
            m_pgHead = new EdbPage.Header();
        }
    }
}
