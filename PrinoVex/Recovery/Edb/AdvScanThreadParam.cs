/*
 * Bundles what one advance-scan worker is handed: a start offset, an end offset, the FileStream to
 * read and a ManualResetEvent. The constructor sets all four public fields. StartOffset, EndOffset
 * and DoneEvent read three of them back, while the stream is reachable only through the public
 * m_fileStream field.
 */
using System.IO;
using System.Threading;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class stores the parameters needed for the Advance scan threads.
    /// </summary>
    public class AdvScanThreadParam
    {
        public long m_lngStartOffset;
        public long m_lngEndOffset;
        public FileStream m_fileStream;
        public ManualResetEvent m_objDonEvent;

        public AdvScanThreadParam(long p_lngStartOffset, long p_lngEndOffset, 
            FileStream p_FileStream, ManualResetEvent p_objDoneEvent) 
        {
            this.m_lngStartOffset = p_lngStartOffset;
            this.m_lngEndOffset = p_lngEndOffset;
            this.m_fileStream = p_FileStream;
            this.m_objDonEvent = p_objDoneEvent;
      
        }

        public long StartOffset
        {
            get 
            {
                return this.m_lngStartOffset;
            }
        }

        public long EndOffset
        {
            get
            {
                return this.m_lngEndOffset;
            }
        }
        
        public ManualResetEvent DoneEvent
        {
            get
            {
                return this.m_objDonEvent;
            }
        }
    }
}
