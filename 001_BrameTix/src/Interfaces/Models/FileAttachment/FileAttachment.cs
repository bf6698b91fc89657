namespace BrameTix.Interfaces.Models.FileAttachment
{
    public class FileAttachment
    {
    }

    public class FileAttachmentData
    {
    }
}
