/*
 * Declares which operations a custom attribute applies to and which kind of entity it targets. All
 * is Insert | Update, which is 3, and excludes Public.
 */
namespace BrameTix.Interfaces.Models.CustomAttribute
{
    public enum CustomAttributeModeFlags
    {
        All = Insert | Update,
        Insert = 1 << 0,
        Update = 1 << 1,
        Public = 1 << 2
    }
    
    public enum CustomAttributeTarget
    {
        Member,
        PaymentMethod,
        Membership,
        MembershipReview,
        PaymentGateway,
        PaymentGatewayType,
        User,
        Booking,
        Staff
    }
}
