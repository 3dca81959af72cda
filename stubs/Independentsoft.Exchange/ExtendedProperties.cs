// Stand-in for the extended (MAPI) property types of Independentsoft.Exchange (EWS), only the
// members the project calls. They carry what the client sets.
using System;

namespace Independentsoft.Exchange
{
    public class ExtendedProperty
    {
        public ExtendedProperty(PropertyTag tag, string value)
        {
            Tag = tag;
            Value = value;
        }

        public ExtendedProperty(PropertyTag tag, DateTime value)
            : this(tag, value.ToString("yyyy-MM-ddTHH:mm:ssZ"))
        {
        }

        public ExtendedProperty(PropertyName name, DateTime value)
        {
            Name = name;
            Value = value.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        public PropertyTag Tag { get; set; }
        public PropertyName Name { get; set; }
        public string Value { get; set; }
    }

    public class PropertyTag
    {
        public PropertyTag(int tag, MapiPropertyType type)
        {
            Tag = tag;
            Type = type;
        }

        public int Tag { get; set; }
        public MapiPropertyType Type { get; set; }
    }

    public class PropertyName
    {
        public PropertyName(string name, StandardPropertySet propertySet, MapiPropertyType type)
        {
            Name = name;
            PropertySet = propertySet;
            Type = type;
        }

        public string Name { get; set; }
        public StandardPropertySet PropertySet { get; set; }
        public MapiPropertyType Type { get; set; }
    }

    public enum StandardPropertySet
    {
        PublicStrings
    }

    public enum MapiPropertyType
    {
        PT_UNICODE,
        PT_SYSTIME
    }

    public static class MapiPropertyTag
    {
        public static readonly PropertyTag PR_CLIENT_SUBMIT_TIME = new PropertyTag(0x0039, MapiPropertyType.PT_SYSTIME);
        public static readonly PropertyTag PR_DEFERRED_DELIVERY_TIME = new PropertyTag(0x000F, MapiPropertyType.PT_SYSTIME);
        public static readonly PropertyTag PR_DEFERRED_SEND_TIME = new PropertyTag(0x3FEF, MapiPropertyType.PT_SYSTIME);
        public static readonly PropertyTag PR_MESSAGE_DELIVERY_TIME = new PropertyTag(0x0E06, MapiPropertyType.PT_SYSTIME);
        public static readonly PropertyTag PR_FORM_CATEGORY = new PropertyTag(0x3304, MapiPropertyType.PT_UNICODE);
        public static readonly PropertyTag PR_SENDER_EMAIL_ADDRESS = new PropertyTag(0x0C1F, MapiPropertyType.PT_UNICODE);
        public static readonly PropertyTag PR_SENT_REPRESENTING_EMAIL_ADDRESS = new PropertyTag(0x0065, MapiPropertyType.PT_UNICODE);
        public static readonly PropertyTag PR_SENT_REPRESENTING_NAME = new PropertyTag(0x0042, MapiPropertyType.PT_UNICODE);
        public static readonly PropertyTag PR_CAL_REMINDER_NEXT_TIME = new PropertyTag(0x0E62, MapiPropertyType.PT_SYSTIME);
    }
}
