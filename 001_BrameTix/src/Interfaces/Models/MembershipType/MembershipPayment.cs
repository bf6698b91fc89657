namespace BrameTix.Interfaces.Models.MembershipType
{
    public class MembershipPayment
    {
    }
}
