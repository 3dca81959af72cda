using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>Base of the records that are not mail items (chats, calls, text messages); writers read them by reflection.</summary>
    [Serializable]
    public class GenericEntity
    {
    }
}
