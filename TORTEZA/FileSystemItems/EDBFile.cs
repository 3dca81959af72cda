using System;
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// An EDB that lies in pieces inside a disk image: its size, and the offsets and sizes of its
    /// extents (and those of its .stm), in file order. The readers take it from
    /// CreateParam.m_objFileObject.
    /// </summary>
    [Serializable]
    public class EDBFile
    {
        public long ActualSize;
        public List<long> Offsets = new List<long>();
        public List<long> Sizes = new List<long>();
        public List<long> STMOffsets = new List<long>();
        public List<long> STMSizes = new List<long>();
    }
}
