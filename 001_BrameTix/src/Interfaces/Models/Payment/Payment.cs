/*
 * Payment method and payment type codes, both starting at 1. Recurring is 5 as a PaymentMethod but
 * 3 as a PaymentType, so the two cannot be swapped by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using BrameTix.Interfaces.Models.PaymentGateway;
using BrameTix.Interfaces.Models.Membership;

namespace BrameTix.Interfaces.Models.Payment
{
    public enum PaymentMethod
    {
        Unpaid = 1,
        Cash,
        Card,
        Cheque,
        Recurring,
        Failed,
        Bacs,
        Account
    }

	public enum PaymentType
	{
		Deposit = 1,
		MemberPayment = 2,
        Recurring = 3,
        Purchase = 4,
	}
}
