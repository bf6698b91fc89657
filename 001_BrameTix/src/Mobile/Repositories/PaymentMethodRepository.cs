/*
 * Wraps the payment method endpoints as typed POST calls through the inherited Client, with each
 * nested request class fixing its route and reply type. One call asks for a sign-up link given
 * success and cancel URLs, and another turns a sign-up token into a wrapped int. Two further calls
 * list payments for processing. The first returns PaymentMethodFee items for a gateway and due
 * date, and the second returns PaymentGatewaySubmission items up to an optional end date. Methods
 * return the client's task unawaited and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrameTix.Api.Services;
using BrameTix.Interfaces.Models.PaymentMethod;
using Newtonsoft.Json;
using ServiceStack;
using PaymentMethodFee = BrameTix.Interfaces.Models.PaymentMethod.PaymentMethodFee;

namespace BrameTix.Mobile.Repositories
{
    public class PaymentMethodRepository : Repository
    {
        [Route("/api/PaymentMethod/GetPaymentMethodSignUpLink")]
        public class GetPaymentMethodSignUpLinkRequest : IReturn<ValueTypeResult<string>>
        {
            public int PaymentGatewayId { get; set; }

            public int Id { get; set; }

            public string SuccessUrl { get; set; }

            public string CancelUrl { get; set; }
        }

        public Task<ValueTypeResult<string>> GetPaymentMethodSignUpLink(GetPaymentMethodSignUpLinkRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/PaymentMethod/GetPaymentsForProcessing")]
        public class GetPaymentsForProcessingRequest : IReturn<IEnumerable<PaymentMethodFee>>
        {
            public bool IsSandbox { get; set; }

            public int PaymentGatewayId { get; set; }

            public DateTime DueDate { get; set; }
        }

        public Task<IEnumerable<PaymentMethodFee>> GetPaymentsForProcessing(GetPaymentsForProcessingRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// EndDate is nullable, unlike DueDate in GetPaymentsForProcessingRequest, so this request
        /// can be sent without a date.
        /// </summary>
        [Route("/api/PaymentMethod/GetPaymentsByGatewayForProcessing")]
        public class GetPaymentsByGatewayForProcessingRequest : IReturn<IEnumerable<PaymentGatewaySubmission>>
        {
            public bool IsSandbox { get; set; }

            public DateTime? EndDate { get; set; }
        }

        public Task<IEnumerable<PaymentGatewaySubmission>> GetPaymentsByGatewayForProcessing(GetPaymentsByGatewayForProcessingRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/PaymentMethod/ProcessSignUpToken")]
        public class ProcessSignUpTokenRequest : IReturn<ValueTypeResult<int>>
        {
            public int PaymentGatewayId { get; set; }

            public int MemberId { get; set; }

            public string Token { get; set; }
        }

        public Task<ValueTypeResult<int>> ProcessSignUpToken(ProcessSignUpTokenRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
