/*
 * Fetches payment gateways and requests payment tokens from the API, posting each nested request
 * through the inherited client. Route gives each request's path, and IReturn fixes the result type
 * of the matching method. A gateway id taken from the lookup or the country listing can then be
 * passed to GetPaymentTokenRequest.
 */
using BrameTix.Interfaces.Models.PaymentGateway;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrameTix.Interfaces.Processors;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class PaymentGatewayRepository : Repository
    {
        public Task<PaymentGateway> GetPaymentGatewayById(GetPaymentGatewayByIdRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<IEnumerable<PaymentGateway>> GetAllPublicCreatablePaymentGatewaysForCountry(GetAllPublicCreatablePaymentGatewaysForCountryRequest request)
        {
            return Client.PostAsync(request);
        }

        public Task<GatewayPaymentToken> GetPaymentToken(GetPaymentTokenRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/PaymentGateway/GetPaymentGatewayById")]
        public class GetPaymentGatewayByIdRequest : IReturn<PaymentGateway>
        {
            public int PaymentGatewayId { get; set; }
        }

        /// <summary>
        /// CountryCode is posted exactly as given, with no trimming, case change or null check on
        /// this side.
        /// </summary>
        [Route("/api/PaymentGateway/GetAllPublicCreatablePaymentGatewaysForCountry")]
        public class GetAllPublicCreatablePaymentGatewaysForCountryRequest : IReturn<IEnumerable<PaymentGateway>>
        {
            public string CountryCode { get; set; }
        }

        /// <summary>
        /// Amount is a decimal, so a value such as 12.50 is posted without binary rounding. Adhoc,
        /// Description and IdempotencyKey are passed through unchanged.
        /// </summary>
        [Route("/api/PaymentGateway/GetPaymentToken")]
        public class GetPaymentTokenRequest : IReturn<GatewayPaymentToken>
        {
            public int PaymentGatewayId { get; set; }

            public decimal Amount { get; set; }

            public bool Adhoc { get; set; }

            public string Description { get; set; }

            public string IdempotencyKey { get; set; }
        }
    }
}
