/*
 * Enumerations for member status, member type, gender and membership state. Members with the same
 * name have different numbers across them: Expired is 3 in MemberType but 2 in MembershipState, so
 * an integer cast from one to the other lands on the wrong member.
 */
namespace BrameTix.Interfaces.Models.Member
{
    public enum ExternalStatus
    {
        Off = 0,
        Active = 1,
        Pending = 2,
        CancelledInsideContract = 3,
        CancelledOutsideContract = 4,
        WithDebtRecovery = 5,
        Suspended = 6
    }

    public enum MemberType
    {
        Prospect = 0,
        Active = 1,
        Cancelled = 2,
        Expired = 3,
        Suspended = 4,
        ClubCancelled = 5,
        DropOut = 6
    }

    public enum Gender
    {
        Unknown = 0,
        Male,
        Female,
        Other,
        PreferNotToSay,
    }

    public enum MembershipState
    {
        Prospect = 0,
        Active = 1,
        Expired = 2,
        Cancelled = 3,
        PaymentRequired = 4,
        Suspended = 5
    }
}
