/*
 * A sticky note item: the shared message fields plus creation time, flag, colour, and position and
 * size values.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class NoteItem : GenericMessageItem
    {
        public DateTime CreationTime { get; set; }
        public DateTime FlagDueBy { get; set; }
        public int FlagStatus { get; set; }
        public int Color { get; set; }
        public int Height { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public NoteID Note_ID { get; set; }
    }
}
