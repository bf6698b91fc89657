/*
 * Lists the outcomes of a member access check, numbered from 1. The default value 0 matches none
 * of them.
 */
using BrameTix.Interfaces.Models.Member;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BrameTix.Interfaces.Models.MembershipType;

namespace BrameTix.Interfaces.Models.Membership
{
    public enum MemberAccess
    {
        AccessAllowed = 1,
        NoAccess = 2,
        NoMultiSiteAccess = 3,
        NoSessions = 4,
        NoScheduleAccess = 5,
        NoAccessTimeLimitExceeded = 6
    }
}
