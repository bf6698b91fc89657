/*
 * Wraps the server's branch endpoints as typed calls. Each nested request class names its route
 * through ServiceStack's Route attribute and its reply type through IReturn<T> or IReturnVoid.
 * Each method hands that object to the inherited Client's PostAsync. Every call is a POST, even
 * for reads. Each method returns the client's task without awaiting it, so the caller awaits the
 * reply and sees its outcome. The methods share no state beyond Client, and none of them needs
 * another to be called first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrameTix.Api.Services;
using BrameTix.Interfaces.Models.Branch;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class BranchRepository : Repository
    {
        /// <summary>
        /// Username and Password travel as fields of the POST body, and the reply wraps the new
        /// branch's Guid in ValueTypeResult.
        /// </summary>
        [Route("/api/Branch/RegisterBranch")]
        public class RegisterBranchRequest : IReturn<ValueTypeResult<Guid>>
        {
            public string Username { get; set; }

            public string Password { get; set; }
        }

        public Task<ValueTypeResult<Guid>> RegisterBranch(RegisterBranchRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Branch/GetBranchByKey")]
        public class GetBranchByKeyRequest : IReturn<Branch>
        {
            public Guid BranchKey { get; set; }
        }

        public Task<Branch> GetBranchByKey(GetBranchByKeyRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Branch/GetBranchAppInfo")]
        public class GetBranchAppInfoRequest : IReturn<BranchAppInfo>
        {
            public int Id { get; set; }
        }

        public Task<BranchAppInfo> GetBranchAppInfo(GetBranchAppInfoRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Takes the same single Id field and gives the same reply type as GetBranchAppInfoRequest;
        /// only the route differs, so using the wrong one still compiles.
        /// </summary>
        [Route("/api/Branch/GetBranchAppInfoForBuild")]
        public class GetBranchAppInfoForBuildRequest : IReturn<BranchAppInfo>
        {
            public int Id { get; set; }
        }

        public Task<BranchAppInfo> GetBranchAppInfoForBuild(GetBranchAppInfoForBuildRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Carries no fields, so the route alone selects the call.
        /// </summary>
        [Route("/api/Branch/GetBranch")]
        public class GetBranchRequest : IReturn<Branch>
        {
        }

        public Task<Branch> GetBranch(GetBranchRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Branch/Search")]
        public class SearchRequest : IReturn<IEnumerable<BranchSearchResult>>
        {
            public string Tag { get; set; }

            public string Location { get; set; }
        }

        public Task<IEnumerable<BranchSearchResult>> Search(SearchRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Branch/GetSupportedHardwareKeys")]
        public class GetSupportedHardwareKeysRequest : IReturn<string[]>
        {
        }

        public Task<string[]> GetSupportedHardwareKeys(GetSupportedHardwareKeysRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// IReturnVoid declares no reply body, so RegisterHardware and UnRegisterHardware give a
        /// plain Task that completes when the post does.
        /// </summary>
        [Route("/api/Branch/RegisterHardware")]
        public class RegisterHardwareRequest : IReturnVoid
        {
            public string HardwareId { get; set; }
        }

        public Task RegisterHardware(RegisterHardwareRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Branch/UnRegisterHardware")]
        public class UnRegisterHardwareRequest : IReturnVoid
        {
            public string HardwareId { get; set; }
        }

        public Task UnRegisterHardware(UnRegisterHardwareRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
