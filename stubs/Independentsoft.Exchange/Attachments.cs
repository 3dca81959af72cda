// Stand-in for the attachment types of Independentsoft.Exchange (EWS), only the members the project
// calls. Service.CreateAttachment writes them into the mailbox store beside their item.
namespace Independentsoft.Exchange
{
    public class Attachment
    {
        public string Name { get; set; }
    }

    public class FileAttachment : Attachment
    {
        public FileAttachment(byte[] content, string name)
        {
            Content = content;
            Name = name;
        }

        public byte[] Content { get; set; }
        public string ContentId { get; set; }
        public bool IsContactPhoto { get; set; }
    }

    public class ItemAttachment : Attachment
    {
        public ItemAttachment(Item item)
        {
            Item = item;
            Name = item == null ? null : item.Subject;
        }

        public Item Item { get; set; }
    }

    public class AttachmentId
    {
        public AttachmentId(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
