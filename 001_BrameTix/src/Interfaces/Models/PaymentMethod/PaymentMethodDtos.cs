namespace BrameTix.Interfaces.Models.PaymentMethod
{
    public class PaymentMethodFee
    {
    }

    public class PaymentGatewaySubmission
    {
    }
}
