/*
 * Registers an endpoint string with the server by a POST through the inherited Client; UserId and
 * MemberId are nullable, so either can be left unset in the request.
 */
using System.Threading.Tasks;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class MessageRepository : Repository
    {
        [Route("/api/Message/RegisterEndpoint")]
        public class RegisterEndpointRequest : IReturnVoid
        {
            public string Endpoint { get; set; }

            public int? UserId { get; set; }

            public int? MemberId { get; set; }
        }

        public Task RegisterEndpoint(RegisterEndpointRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
