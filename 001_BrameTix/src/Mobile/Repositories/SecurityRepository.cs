/*
 * Wraps the security endpoints as typed POST calls through the inherited Client. Account
 * activation and password change send their fields and expect no reply body, while the two user
 * lookups return a User. Methods return the client's task unawaited and keep no state.
 */
using System.Threading.Tasks;
using BrameTix.Interfaces.Models.Security;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class SecurityRepository : Repository
    {
        [Route("/api/Security/ActivateAccount")]
        public class ActivateAccountRequest : IReturnVoid
        {
            /// <summary>
            /// NewPassword and ConfirmPassword are both sent exactly as given, and nothing here
            /// compares them before the post.
            /// </summary>
            public bool AgreedToTerms { get; set; }

            public string UserName { get; set; }

            public string NewPassword { get; set; }

            public string ConfirmPassword { get; set; }
        }

        /// <summary>
        /// Activates a user account and sets a new password.
        /// </summary>
        public Task ActivateAccount(ActivateAccountRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Security/ChangePassword")]
        public class ChangePasswordRequest : IReturnVoid
        {
            public string NewPassword { get; set; }

            public string ConfirmPassword { get; set; }
        }

        /// <summary>
        /// Sets the current user's password.
        /// </summary>
        public Task ChangePassword(ChangePasswordRequest request)
        {
            return Client.PostAsync(request);
        }

        /// <summary>
        /// Carries no fields, so the route alone selects the call; GetUserByBranchForAppRequest
        /// differs only by adding AppUserId.
        /// </summary>
        [Route("/api/Security/GetUserByBranch")]
        public class GetUserByBranchRequest : IReturn<User>
        {
        }

        /// <summary>
        /// Gets the current user by branch.
        /// </summary>
        public Task<User> GetUserByBranch(GetUserByBranchRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Security/GetUserByBranchForApp")]
        public class GetUserByBranchForAppRequest : IReturn<User>
        {
            public int AppUserId { get; set; }
        }

        public Task<User> GetUserByBranchForApp(GetUserByBranchForAppRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
