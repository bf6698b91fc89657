/*
 * Identifies a payment gateway by explicit number. The numbers skip 5 and 11, so casting either to
 * GatewayType gives a value that Enum.IsDefined rejects. Because every number is explicit, adding
 * a member never renumbers the existing ones.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BrameTix.Interfaces.Models.PaymentGateway
{
    public enum GatewayType
    {
        Stripe = 1,
        GoCardlessPro = 2,
        Dfc = 3,
        SmartDebit = 4,
        Harlands = 6,
        SageOne = 7,
        NuPay = 8,
        EFT = 9,
        PesaPal = 10,
        PayPalSms = 12,
        PayChoiceCreditCard = 13,
        PayChoiceBankAccount = 14,
        eDebitCreditCard = 15,
        eDebitBankAccount = 16,
        DoBillingPayFastCreditCard = 17,
        DoBillingNedBankEFTBankAccount = 18,
        HarlandsCloud = 19,
        IntegraPayCreditCard = 20,
        IntegraPayBankAccount = 21,
        Payfast = 22
    }
}
