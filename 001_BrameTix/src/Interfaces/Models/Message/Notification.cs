namespace BrameTix.Interfaces.Models.Message
{
    /// <summary>
    /// A push message; RegistrationKey names the registration it opens, at TargetUrl.
    /// </summary>
    public class Notification
    {
        public string RegistrationKey { get; set; }

        public string TargetUrl { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public int MessageId { get; set; }
    }
}
