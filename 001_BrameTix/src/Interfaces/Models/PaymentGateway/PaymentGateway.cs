namespace BrameTix.Interfaces.Models.PaymentGateway
{
    public class PaymentGateway
    {
    }
}
