/*
 * Base class for the mobile API repositories. Each instance builds one ServiceStack JSON client
 * pointed at the current environment's API URL, optionally carrying the stored session, and
 * subclasses post request DTOs through it. A request filter adds the branch key to outgoing calls,
 * and Dispose releases the client, which is why the static helpers wrap instances in using blocks.
 * Static helpers also build site URLs for the same environment and wrap login, logout and session
 * checks in UIHelper.Execute, each on a short-lived Repository.
 */
using System;
using System.Threading.Tasks;
using BrameTix.Api.Services;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using ServiceStack;
using System.Net.Http;
using System.Web;

namespace BrameTix.Mobile.Repositories
{
    public class Repository : IDisposable
    {
        public Repository()
        {
            Client = CreateClient();
        }

        /// <summary>
        /// Passing false builds a client with no session headers, as the static login calls
        /// require.
        /// </summary>
        public Repository(bool authenticate)
        {
            Client = CreateClient(authenticate);
        }

        private void ResponseFilter(HttpResponseMessage obj)
        {}

        /// <summary>
        /// Runs on every outgoing request, so a BranchKey set after construction still takes
        /// effect. When BranchKey is null, no header is added.
        /// </summary>
        private void RequestFilter(HttpRequestMessage obj)
        {
            if (BranchKey != null)
            {
                obj.Headers.Add("X-BranchKey",BranchKey.ToString());
            } 
        }
        
        public Guid? BranchKey { get; set; }

        protected IServiceClient Client { get; }

        /// <summary>
        /// The session id is read from Settings only once, here. A repository built before login
        /// therefore keeps sending no session, and one built before logout keeps the old session,
        /// so create a new instance after either. The X-ss-pid header with X-ss-opt set to perm
        /// tells ServiceStack to use the permanent session id, and the 10-second timeout applies to
        /// every call through this client.
        /// </summary>
        protected IServiceClient CreateClient(bool authenticate = true)
        {
            var client = new JsonHttpClient(GlobalSettings.GetApiUrl(GlobalSettings.CurrentEnvironment))
            {
                HttpClient = new HttpClient() {Timeout = TimeSpan.FromSeconds(10)}
            };

            client.Version = 1;

            if (authenticate && !string.IsNullOrWhiteSpace(Settings.SessionId))
            {
                client.Headers.Add("X-ss-pid", Settings.SessionId);
                client.Headers.Add("X-ss-opt", "perm");
            }

            client.RequestFilter = RequestFilter;
            client.ResponseFilter = ResponseFilter;

            return client;
        }

        public static string GetSiteUrl(string url)
        {
            return $"{GlobalSettings.GetSiteUrl(GlobalSettings.CurrentEnvironment)}{url}";
        }

        public static string GetSiteUrl()
        {
            return $"{GlobalSettings.GetSiteUrl(GlobalSettings.CurrentEnvironment)}" ?? "";
        }

        /// <summary>
        /// Each value is URL-encoded, so a session id of "a b" becomes "a+b". When targetUrl is
        /// null or blank, no returnUrl parameter is appended.
        /// </summary>
        public static string GetSiteHomeUrl(string sessionId, string userId, string targetUrl = null)
        {
            return $"{GlobalSettings.GetSiteUrl(GlobalSettings.CurrentEnvironment)}/Login.mvc/Authenticate?ss-id={HttpUtility.UrlEncode(sessionId)}&userId={HttpUtility.UrlEncode(userId)}" + (string.IsNullOrWhiteSpace(targetUrl)?"":$"&returnUrl={HttpUtility.UrlEncode(targetUrl)}");
        }

        /// <summary>
        /// For branchId 42 the result ends in /Branch.mvc/RedirectToOnlineJoining/42, and
        /// GetSiteRegister builds the same shape with RedirectToRegister.
        /// </summary>
        public static string GetSiteOnlineJoining(int branchId)
        {
            return $"{GlobalSettings.GetSiteUrl(GlobalSettings.CurrentEnvironment)}/Branch.mvc/RedirectToOnlineJoining/{branchId}";
        }

        public static string GetSiteRegister(int branchId)
        {
            return $"{GlobalSettings.GetSiteUrl(GlobalSettings.CurrentEnvironment)}/Branch.mvc/RedirectToRegister/{branchId}";
        }

        public static string GetSignUpUrl()
        {
            return "https://www.signup.example/pricing.php?show=all";
        }

        public static async Task<ExecuteResult<AuthenticateResponse>> Authenticate(string username, string password)
        {
            return await UIHelper.Execute("Authenticating", async () =>
            {         
                // A client without session headers keeps any stored, possibly stale, session from
                // being sent along with the credentials.
                using(var repo = new Repository(false))
                {
                    return await repo.Client.PostAsync(new Authenticate
                    {
                        provider = "credentials",
                        UserName = username,
                        Password = password,
                        RememberMe = true
                    }); 
                }             
            });
        }

        public static async Task<ExecuteResult<AuthenticateResponse>> Authenticate(string accessToken)
        {
            return await UIHelper.Execute("Authenticating", async () =>
            {
                using(var repo = new Repository(false))
                {
                    return await repo.Client.PostAsync(new Authenticate
                    {
                        provider = "appAuth",
                        AccessToken = accessToken,
                        RememberMe = true
                    });
                }                               
            });
        }

        public static async Task<ExecuteResult<AuthenticateResponse>> LogOut()
        {
            return await UIHelper.Execute("Logging Out", async () =>
            {
                using(var repo = new Repository())
                {
                    var result = await repo.Client.PostAsync(new Authenticate
                    {
                        provider = "logout"
                    });
                  
                    // Security settings are reset only after the logout post returns, so the
                    // request itself still carries the session. If the post throws, this reset is
                    // skipped.
                    Settings.ResetSecurity();
                          
                    return result;
                }                 
            });
        }

        public static async Task<ExecuteResult<bool>> SessionIsValid()
        {
            return await UIHelper.Execute("Validating User", async () =>
            {
                using(var repo = new Repository())
                {
                    // Posting an empty Authenticate yields true only when the call completes
                    // without throwing. What the caller sees on failure is decided by
                    // UIHelper.Execute.
                    await repo.Client.PostAsync(new Authenticate());

                    return true;
                }                 
            });
        }

        /// <summary>
        /// The null-conditional call lets Dispose run even if the client was never created.
        /// </summary>
        public void Dispose()
        {
            Client?.Dispose();
        }
    }
}
