// Stand-in for the item types of Independentsoft.Exchange (EWS), only the members the project calls.
// They only carry what the client sets; Service.CreateItem writes them into the mailbox store.
using System;
using System.Collections.Generic;

namespace Independentsoft.Exchange
{
    public class ItemId
    {
        public ItemId() { }

        public ItemId(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public override string ToString()
        {
            return Id;
        }
    }

    public class Item
    {
        public ItemId ItemId { get; set; }
        public string Subject { get; set; }
        public Body Body { get; set; }
        public IList<string> Categories { get; } = new List<string>();
        public Importance Importance { get; set; }
        public Sensitivity Sensitivity { get; set; }
        public IList<ExtendedProperty> ExtendedProperties { get; } = new List<ExtendedProperty>();
        public IList<Attachment> Attachments { get; } = new List<Attachment>();
    }

    public class MimeContent
    {
        public MimeContent(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class Message : Item
    {
        public Message() { }

        public Message(MimeContent mimeContent)
        {
            MimeContent = mimeContent;
        }

        public MimeContent MimeContent { get; set; }
        public Mailbox From { get; set; }
        public IList<Mailbox> ToRecipients { get; } = new List<Mailbox>();
        public IList<Mailbox> CcRecipients { get; } = new List<Mailbox>();
        public IList<Mailbox> BccRecipients { get; } = new List<Mailbox>();
        public bool IsRead { get; set; }
        public IList<MessageFlag> MessageFlags { get; } = new List<MessageFlag>();
        public FlagStatus FlagStatus { get; set; }
        public FlagIcon FlagIcon { get; set; }
        public string FlagRequest { get; set; }
        public DateTime FlagCompleteTime { get; set; }
        public DateTime DeferredDeliveryTime { get; set; }
        public DateTime DeferredSendTime { get; set; }
        public IList<InternetMessageHeader> InternetMessageHeaders { get; } = new List<InternetMessageHeader>();
    }

    public class Appointment : Item
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeZoneDefinition StartTimeZone { get; set; }
        public TimeZoneDefinition EndTimeZone { get; set; }
        public TimeZone MeetingTimeZone { get; set; }
        public bool IsAllDayEvent { get; set; }
        public string Location { get; set; }
        public BusyStatus BusyStatus { get; set; }
        public IList<Attendee> RequiredAttendees { get; } = new List<Attendee>();
        public IList<Attendee> OptionalAttendees { get; } = new List<Attendee>();
        public Recurrence Recurrence { get; set; }
        public string RecurrencePattern { get; set; }
        public bool IsResponseRequested { get; set; }
        public DateTime ReminderDueBy { get; set; }
        public bool ReminderIsSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReminderOverrideDefault { get; set; }
        public bool ReminderPlaySound { get; set; }
        public string ReminderSoundFile { get; set; }
    }

    public class Task : Item
    {
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime CommonStartDate { get; set; }
        public DateTime CommonEndDate { get; set; }
        public TaskStatus Status { get; set; }
        public double PercentComplete { get; set; }
        public bool IsTeamTask { get; set; }
        public string Owner { get; set; }
        public int ActualWork { get; set; }
        public int TotalWork { get; set; }
        public string Mileage { get; set; }
        public string BillingInformation { get; set; }
        public IList<string> Companies { get; } = new List<string>();
        public bool IsPrivate { get; set; }
        public Priority Priority { get; set; }
        public TaskRecurrence Recurrence { get; set; }
        public bool ReminderIsSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public bool ReminderPlaySound { get; set; }
        public string ReminderSoundFile { get; set; }
        public DateTime ReminderTime { get; set; }
    }

    public class Journal : Item
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Duration { get; set; }
        public string Type { get; set; }
        public string TypeDescription { get; set; }
        public IList<string> Contacts { get; } = new List<string>();
        public IList<string> Companies { get; } = new List<string>();
        public bool IsPrivate { get; set; }
        public bool ReminderIsSet { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
    }

    public class Note : Item
    {
        public NoteColor Color { get; set; }
    }

    public class ContactGroup : Item
    {
    }

    public class DistributionList : ContactGroup
    {
        public string DisplayName { get; set; }
        public IList<DistributionListMember> Members { get; } = new List<DistributionListMember>();
    }

    public class DistributionListMember
    {
        public DistributionListMember(Mailbox mailbox)
        {
            Mailbox = mailbox;
        }

        public Mailbox Mailbox { get; set; }
    }

    public class Contact : Item
    {
        public string AssistantName { get; set; }
        public string AssistantPhone { get; set; }
        public DateTime Birthday { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessFax { get; set; }
        public string BusinessHomePage { get; set; }
        public string BusinessPhone { get; set; }
        public string BusinessPhone2 { get; set; }
        public string CallbackPhone { get; set; }
        public string CarPhone { get; set; }
        public IList<string> Children { get; } = new List<string>();
        public IList<string> Companies { get; } = new List<string>();
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string Email1Address { get; set; }
        public string Email1DisplayAs { get; set; }
        public string Email1DisplayName { get; set; }
        public string Email1Type { get; set; }
        public string Email2Address { get; set; }
        public string Email2DisplayAs { get; set; }
        public string Email2DisplayName { get; set; }
        public string Email2Type { get; set; }
        public string Email3Address { get; set; }
        public string Email3DisplayAs { get; set; }
        public string Email3DisplayName { get; set; }
        public string Email3Type { get; set; }
        public string FileAs { get; set; }
        public Gender Gender { get; set; }
        public string Generation { get; set; }
        public string GivenName { get; set; }
        public string HomeAddress { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressCountry { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeFax { get; set; }
        public string HomePhone { get; set; }
        public string HomePhone2 { get; set; }
        public string InstantMessengerAddress1 { get; set; }
        public string JobTitle { get; set; }
        public string Manager { get; set; }
        public string MiddleName { get; set; }
        public string MobilePhone { get; set; }
        public string Nickname { get; set; }
        public string OfficeLocation { get; set; }
        public string OtherAddress { get; set; }
        public string OtherAddressCity { get; set; }
        public string OtherAddressCountry { get; set; }
        public string OtherAddressPostalCode { get; set; }
        public string OtherAddressState { get; set; }
        public string OtherAddressStreet { get; set; }
        public string OtherFax { get; set; }
        public string OtherPhone { get; set; }
        public string Pager { get; set; }
        public string PrimaryPhone { get; set; }
        public string Profession { get; set; }
        public string RadioPhone { get; set; }
        public SelectedMailingAddress SelectedMailingAddress { get; set; }
        public string SpouseName { get; set; }
        public string Surname { get; set; }
        public string Title { get; set; }
        public DateTime WeddingAnniversary { get; set; }
    }

    public class Body
    {
        public Body(string text) : this(text, BodyType.Text) { }

        public Body(string text, BodyType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; set; }
        public BodyType Type { get; set; }
    }

    public class Mailbox
    {
        public Mailbox() { }

        public Mailbox(string emailAddress)
        {
            EmailAddress = emailAddress;
        }

        public Mailbox(string emailAddress, string name)
        {
            EmailAddress = emailAddress;
            Name = name;
        }

        public string EmailAddress { get; set; }
        public string Name { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class Attendee
    {
        public Attendee(string emailAddress)
        {
            Mailbox = new Mailbox(emailAddress);
        }

        public Mailbox Mailbox { get; set; }
    }

    public class Category
    {
    }

    public class Flag
    {
        public FlagStatus Status { get; set; }
        public DateTime DueDate { get; set; }
    }

    public class Reminder
    {
    }

    public class InternetMessageHeader
    {
        public InternetMessageHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class TimeZone
    {
        public TimeZone(StandardTimeZone standardTimeZone)
        {
            StandardTimeZone = standardTimeZone;
        }

        public StandardTimeZone StandardTimeZone { get; set; }
    }

    public enum StandardTimeZone
    {
        None
    }

    public class TimeZoneDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public enum ConflictResolution
    {
    }

    public enum SendMeetingRequestsAndCancellationsMode
    {
    }

    public enum MessageFlag
    {
        Unsent,
        IsReadReceiptRequested
    }

    public enum BodyType
    {
        Text,
        HTML
    }

    public enum Importance
    {
        None,
        Low,
        Normal,
        High,
        UNDEFINED = None,
        LOW = Low,
        NORMAL = Normal,
        HIGH = High
    }

    public enum Sensitivity
    {
        None,
        Normal,
        Personal,
        Private,
        Confidential,
        NORMAL = Normal,
        PERSONAL = Personal,
        PRIVATE = Private,
        CONFIDENTIAL = Confidential
    }

    public enum FlagStatus
    {
        None,
        NotFlagged = None,
        NO_FLAG = None,
        Flagged,
        FLAGGED = Flagged,
        Complete,
        COMPLETED = Complete
    }

    public enum FlagIcon
    {
        None,
        Purple,
        Orange,
        Green,
        Blue,
        Red,
        Pink
    }

    public enum BusyStatus
    {
        None,
        Free,
        Tentative,
        Busy
    }

    public enum NoteColor
    {
        None,
        Blue,
        Green,
        Pink,
        Yellow,
        White
    }

    public enum TaskStatus
    {
        None,
        NotStarted,
        InProgress,
        Completed,
        WaitingForSomeoneElse,
        Deferred
    }

    public enum Priority
    {
        None,
        Low,
        Normal,
        High
    }

    public enum Gender
    {
        None,
        UNDEFINED = None,
        MALE,
        FEMALE
    }

    public enum SelectedMailingAddress
    {
        NONE,
        BUSINESS,
        HOME,
        OTHER
    }
}
