namespace BrameTix.Interfaces.Processors
{
    public class GatewayPaymentToken
    {
    }
}
