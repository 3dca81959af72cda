/*
 * One member of a distribution list: its display name, e-mail address and address type.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
        public string Type { get; set; }
    }
}
