using System;
using System.Globalization;
using Newtonsoft.Json;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Interfaces.Models.Security;

namespace BrameTix.Interfaces.Models.App
{
    /// <summary>
    /// One club account kept on the phone: the environment, the branch and the user or member it
    /// signs in as.
    /// </summary>
    public class Registration
    {
        public string Environment { get; set; }

        public Branch.Branch Branch { get; set; }

        public User User { get; set; }

        public Member.Member Member { get; set; }

        /// <summary>
        /// One per registration; a push notification's RegistrationKey names it.
        /// </summary>
        [JsonIgnore]
        public string Key => $"{Environment}|{Branch?.PublicKey}|{(User != null ? "U" + User.UserId : "M" + Member?.MemberKey)}";

        [JsonIgnore]
        public string Name => Member?.FullName ?? User?.Name;

        [JsonIgnore]
        public string LogoSource => Branch?.Logo;

        [JsonIgnore]
        public string MemberPhotoSource => Member?.PhotoThumbnailLink;

        /// <summary>
        /// The type|branchKey|id|date|environment form that a registration QR code carries.
        /// </summary>
        public string ToRegistrationToken()
        {
            var instance = User != null ? $"U|{Branch.PublicKey}|{User.UserId}" : $"M|{Branch.PublicKey}|{Member.MemberKey}";
            return $"{instance}|{DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}|{Environment}";
        }
    }
}
