/*
 * Categories for message templates, as bit values. None is 1 << 20, not 0, so the default of 0 in
 * either enum names no member.
 */
namespace BrameTix.Interfaces.Models.Message
{
    public enum MessageTemplateContentType {
        None = 1 << 20,
        Transactional = 1 << 0,
        Marketing = 1 << 1,
    }

    public enum MessageTemplateType {
        NoConsent = 1 << 21,
        None = 1 << 20,
        SMS = 1 << 0,
        Email = 1 << 1,
        Telephone = 1 << 2,
        DirectMail = 1 << 3,
        Notification = 1 << 4,
        Page = 1 << 5,
    }
}
