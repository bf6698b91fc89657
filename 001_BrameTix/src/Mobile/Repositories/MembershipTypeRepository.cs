/*
 * Fetches the public membership types by posting a field-less request to the MembershipType route
 * through the inherited Client, and returns the client's task for the caller to await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrameTix.Interfaces.Models.MembershipType;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class MembershipTypeRepository : Repository
    {
        [Route("/api/MembershipType/GetPublicMembershipTypes")]
        public class GetPublicMembershipTypesRequest : IReturn<IEnumerable<MembershipTypeHolder>>
        {
        }

        public Task<IEnumerable<MembershipTypeHolder>> GetPublicMembershipTypes(GetPublicMembershipTypesRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
