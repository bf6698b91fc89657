/*
 * Wraps Xamarin.Forms page navigation and Rg popup navigation, and drives the sign-in flow that
 * turns a stored registration into a loaded home screen. NavigateToRegistration returns to the
 * root page, clears the UserContext, authenticates with the encrypted registration token, loads a
 * user or a member depending on the id prefix, fetches the branch, and then pushes HomePage or
 * RootPage. The phone-verification methods switch the environment to "PRD" for their calls, fetch
 * tokens and pass each one to Register, which decrypts it and adds a registration through
 * AddRegistrationInternal. State is shared through the resolved UserContext, Settings and
 * GlobalSettings.CurrentEnvironment, so an environment switch affects every later repository call.
 * Every method except Pop reports errors to AsyncErrorHandler; some then rethrow, while others
 * swallow the error.
 */
using Autofac;
using BrameTix.Api.Services;
using BrameTix.Interfaces.Models.App;
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Interfaces.Models.Message;
using BrameTix.Interfaces.Models.Security;
using BrameTix.Interfaces.Models.UI;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.Views.Base;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using ServiceStack;
using Serilog;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrameTix.Mobile.Models
{
    public class Navigator
    {
        /// <summary>
        /// Read from App.NavigationPage on every access, so if that page is replaced, all later
        /// navigation goes to the new stack.
        /// </summary>
        private INavigation Navigation => App.NavigationPage.Navigation;

        /// <summary>
        /// One static logger is shared by every instance, including the static
        /// AddRegistrationInternal.
        /// </summary>
        private static ILogger logger = Log.ForContext<Navigator>();

        /// <summary>
        /// The error is reported and then rethrown, so the caller still sees the failure.
        /// </summary>
        public async Task ShowPopup(BasePopupPage page)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(page);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// PopAllAsync clears the whole popup stack, not just the top popup.
        /// </summary>
        public async Task HidePopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Failures are reported and swallowed, so the awaiting caller cannot tell whether the page
        /// was pushed.
        /// </summary>
        public async Task Push(Page page)
        {
            try
            {
                await Navigation.PushAsync(page);
                
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Removes the top page directly with RemovePage instead of PopAsync; on an empty stack it
        /// does nothing.
        /// </summary>
        public void Pop()
        {
            Page page = Navigation.NavigationStack.LastOrDefault();
            if (page != null) Navigation.RemovePage(page);
        }

        public async Task PopAndPush(Page page)
        {
            try
            {
                // The current page is captured before the push, because after it LastOrDefault
                // would return the new page; pushing first means the stack is never left without a
                // page between the two steps.
                var currentPage = Navigation.NavigationStack.LastOrDefault();
                await Navigation.PushAsync(page);
                Navigation.RemovePage(currentPage);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Expects a serialized Notification; a null result or no stored registration with a
        /// matching Key ends quietly, and malformed JSON throws and is reported.
        /// </summary>
        public async Task NavigateToRegistrationJson(string notificationJson)
        {
            try
            {
                var notification = JsonConvert.DeserializeObject<Notification>(notificationJson);
                if (notification != null)
                {
                    var registration = Settings.RegistrationList.FirstOrDefault(r => r.Key == notification.RegistrationKey);
                    if (registration != null)
                    {
                        await NavigateToRegistration(registration, notification.TargetUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Pops to the root and resets the shared UserContext, so nothing from an earlier session's
        /// user, member or branch carries into the next sign-in.
        /// </summary>
        public async Task NavigateToRegistrationPage()
        {
            try
            {
                await Navigation.PopToRootAsync();
                Bootstrapper.Container.Resolve<UserContext>().Reset();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        public async Task NavigateToRegistration(Registration registration, string targetUrl = null)
        {
            try
            {
                // These are set inside the UIHelper.Execute lambda and read after it, so the final
                // navigation runs outside that wrapper.
                bool navigateToHome = false;
                Branch branch = null;
                await NavigateToRegistrationPage();
                await UIHelper.Execute(async () =>
                {
                    // Both environment holders are set before Authenticate, so that call and the
                    // later user, member and branch loads all see the registration's environment.
                    Bootstrapper.Container.Resolve<UserContext>().Environment = registration.Environment;
                    GlobalSettings.CurrentEnvironment = registration.Environment;
                    var result = await Repository.Authenticate(registration.ToRegistrationToken().Encrypt());
                    if (result.Success)
                    {
                        Settings.SessionId = result.Result.SessionId;
                        Settings.UserId = result.Result.UserId.Encrypt();

                        // The returned UserId is a one-letter prefix plus a number: "U42" calls
                        // LoadUser with 42, and "M17" calls LoadMember with 17. Any other prefix
                        // loads neither but still goes on to fetch the branch, and a non-numeric
                        // remainder makes Convert.ToInt32 throw.
                        if (result.Result.UserId.StartsWith("U"))
                            await LoadUser(registration, Convert.ToInt32(result.Result.UserId.Substring(1)));
                        else if (result.Result.UserId.StartsWith("M"))
                            await LoadMember(registration, Convert.ToInt32(result.Result.UserId.Substring(1)));

                        // Only the branch result decides whether navigation happens; the bool
                        // results of LoadUser and LoadMember are not checked here.
                        var branchRepository = Bootstrapper.Container.Resolve<BranchRepository>();
                        var branchResult = await UIHelper.Execute("Loading Club", () => branchRepository.GetBranch(new BranchRepository.GetBranchRequest()));
                        if (branchResult.Success)
                        {
                            branch = branchResult.Result;
                            navigateToHome = true;
                        }
                    }
                    else if (result.Exception is WebServiceException webServiceException && webServiceException.GetFieldErrors() != null)
                    {
                        //validation failure
                    }
                });
                // True only when authentication succeeded and the branch was loaded.
                if (navigateToHome)
                    await NavigateToHome(branch, targetUrl);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// On success, fills both UserContext.User and the registration's User. The endpoint
        /// registration below runs whether or not the user loaded.
        /// </summary>
        private async Task<bool> LoadUser(Registration registration, int userId)
        {
            try
            {
                var userRepository = Bootstrapper.Container.Resolve<SecurityRepository>();
                var messageRepository = Bootstrapper.Container.Resolve<MessageRepository>();
                var userContext = Bootstrapper.Container.Resolve<UserContext>();
                var result = await UIHelper.Execute("Loading User", () => userRepository.GetUserByBranchForApp(new SecurityRepository.GetUserByBranchForAppRequest
                {
                    AppUserId = userId
                }));
                if (result.Success)
                {
                    userContext.User = result.Result;
                    registration.User = result.Result;
                }
                
                // The stored endpoint ARN is registered against this user id only when one has
                // been saved.
                if (!string.IsNullOrWhiteSpace(Settings.SnsEndpointArn))
                {
                    await messageRepository.RegisterEndpoint(new MessageRepository.RegisterEndpointRequest
                    {
                        Endpoint = Settings.SnsEndpointArn,
                        UserId = userId
                    });
                }

                // Reflects only the user lookup, not the endpoint registration.
                return result.Success;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadUser, but it keys on MemberId and also writes the loaded
        /// member back into stored settings with UpdateMemberRegistration.
        /// </summary>
        private async Task<bool> LoadMember(Registration registration, int memberId)
        {
            try
            {
                var memberRepository = Bootstrapper.Container.Resolve<MemberRepository>();
                var messageRepository = Bootstrapper.Container.Resolve<MessageRepository>();
                var userContext = Bootstrapper.Container.Resolve<UserContext>();
                var result = await UIHelper.Execute("Loading Member", () => memberRepository.GetMember(new MemberRepository.GetMemberRequest
                {
                    MemberId = memberId
                }));
                if (result.Success)
                {
                    userContext.Member = result.Result;
                    registration.Member = result.Result;
                    Settings.UpdateMemberRegistration(registration, result.Result);
                }
                
                if (!string.IsNullOrWhiteSpace(Settings.SnsEndpointArn))
                {
                    await messageRepository.RegisterEndpoint(new MessageRepository.RegisterEndpointRequest
                    {
                        Endpoint = Settings.SnsEndpointArn,
                        MemberId = memberId
                    });
                }

                return result.Success;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }


        /// <summary>
        /// Members get HomePage. Everyone else gets RootPage built from the header menu, and if
        /// that request fails no page is pushed.
        /// </summary>
        private async Task NavigateToHome(Branch branch, string targetUrl = null)
        {
            try
            {
                var userContext = Bootstrapper.Container.Resolve<UserContext>();
                // Stored on the context before any page is built, so the pushed pages can read the
                // branch.
                userContext.Branch = branch;
                if (userContext.IsMember)
                    await Navigation.PushAsync(new HomePage(targetUrl));
                else
                {
                    var webRepository = Bootstrapper.Container.Resolve<WebRepository>();
                    var result = await UIHelper.Execute("Retrieving", () => webRepository.GetHeaderMenu(new WebRepository.GetHeaderMenuRequest
                    {
                        UserId = userContext.UserId,
                        MemberId = userContext.MemberId
                    }));
                    if (result.Success)
                        await Navigation.PushAsync(new RootPage(result.Result, targetUrl));
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// The current environment is saved, forced to "PRD" for the request, and restored in the
        /// finally block even when the request throws.
        /// </summary>
        public async Task<bool> RegisterPhoneNumber(string code, string number)
        {
            try
            {
                var environment = GlobalSettings.CurrentEnvironment;
                try
                {
                    GlobalSettings.CurrentEnvironment = "PRD";
                    var memberRepository = Bootstrapper.Container.Resolve<MemberRepository>();
                    int? branchId = GlobalSettings.GetAppBranchId();
                    // Fields are pipe-joined before encryption: for example, app name "MyApp",
                    // code "44", number "7700" and branch 12 give "MyApp|44|7700|12". A null
                    // branch id leaves the last field empty, as in "MyApp|44|7700|".
                    var identifier = $"{AppInfo.Name}|{code}|{number}|{branchId}".Encrypt();
                    var result = await UIHelper.Execute("Verifying", () => memberRepository.SendMemberCodeForPhoneNumberEx(new MemberRepository.SendMemberCodeForPhoneNumberExRequest
                    {
                        Identifier = identifier
                    }));
                    // True only when the call succeeded and the server's inner Result flag is
                    // true.
                    return (result.Success && result.Result.Result);
                }
                finally
                {
                    GlobalSettings.CurrentEnvironment = environment;
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Uses the same save, force to "PRD", restore pattern as RegisterPhoneNumber around the
        /// token request and registration.
        /// </summary>
        public async Task<bool> VerifyPhoneNumberCode(string code, string number, int verificationCode)
        {
            try
            {
                var environment = GlobalSettings.CurrentEnvironment;
                try
                {
                    GlobalSettings.CurrentEnvironment = "PRD";
                    var memberRepository = Bootstrapper.Container.Resolve<MemberRepository>();
                    int? branchId = GlobalSettings.GetAppBranchId();
                    // The branch id is appended only when present: code "44" with branch 12 gives
                    // "44|12", and with no branch gives "44".
                    string codeValue = $"{code}{(branchId.HasValue ? $"|{branchId}" : "")}";
                    var result = await UIHelper.Execute("Validating", () => memberRepository.GetMemberTokensForPhoneNumberV2(new MemberRepository.GetMemberTokensForPhoneNumberV2Request
                    {
                        AppName = AppInfo.Name,
                        VerificationCode = verificationCode,
                        Code = codeValue,
                        Number = number
                    }));

                    // Each returned token is registered in turn. Register changes
                    // GlobalSettings.CurrentEnvironment for each token, but the finally block
                    // restores the saved value afterwards.
                    if (result.Success && result.Result.Any())
                    {
                        await UIHelper.Execute("Validating", async () =>
                        {
                            foreach (var t in result.Result)
                                await Register(t);
                        });
                        return true;
                    }
                }
                finally
                {
                    GlobalSettings.CurrentEnvironment = environment;
                }
                // Reached when the request fails or returns no tokens.
                return false;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the added Registration, or null when the branch's user is disabled or missing,
        /// the member is deleted or missing, or the type is neither "U" nor "M".
        /// </summary>
        public async Task<Registration> Register(string id)
        {
            try
            {
                var result = await UIHelper.Execute("Registering", async () =>
                {
                    // The decrypted token is pipe-separated: type, branch key GUID, instance id,
                    // date, then an optional environment. With fewer than five fields the
                    // environment defaults to "DEV", and fewer than four fields throws.
                    var values = id.Decrypt().Split('|');
                    string instanceType = values[0];
                    string instanceId = values[2];
                    Guid branchKey = Guid.Parse(values[1]);
                    string environment = values.Length < 5 ? "DEV" : values[4];
                    // Set globally before loading so the repository calls target this environment;
                    // the value remains in place after Register returns unless a caller restores
                    // it.
                    GlobalSettings.CurrentEnvironment = environment;
                    DateTime instanceDate = Convert.ToDateTime(values[3]);

                    return await AddRegistrationInternal(instanceType, instanceId, branchKey, environment);
                });

                // Logs the whole UIHelper result wrapper, not just the registration.
                logger.Information("Register called with the following result: {Result}", result);

                return result.Result;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the branch by key, then a user or a member, and stores a registration through
        /// Settings.AddRegistration only when the loaded record qualifies.
        /// </summary>
        private static async Task<Registration> AddRegistrationInternal(string type, string instanceId, Guid branchKey, string environment)
        { 
            try
            {
                var branchRepository = Bootstrapper.Container.Resolve<BranchRepository>();
                // BranchKey is assigned on each resolved repository before its request, so the
                // calls are made for the token's branch.
                branchRepository.BranchKey = branchKey;
                var branch = await branchRepository.GetBranchByKey(new BranchRepository.GetBranchByKeyRequest { BranchKey = branchKey });
                logger.Information("Loaded branch {Branch} for registration {InstanceId}", branch, instanceId);
                Registration r = null;

                // For "U" the instance id must be a numeric user id, and a registration is added
                // only for an enabled user. For "M" it must be a member key GUID, and only a
                // member with no DeletedDate qualifies.
                if (type == "U")
                {
                    var userId = Convert.ToInt32(instanceId);
                    var securityRepository = Bootstrapper.Container.Resolve<SecurityRepository>();
                    securityRepository.BranchKey = branchKey;
                    var user = await securityRepository.GetUserByBranchForApp(new SecurityRepository.GetUserByBranchForAppRequest { AppUserId = userId });
                    if (user != null && user.Enabled)
                        r = Settings.AddRegistration(environment, branch, user);
                }
                else if (type == "M")
                {
                    var memberKey = Guid.Parse(instanceId);
                    var memberRepository = Bootstrapper.Container.Resolve<MemberRepository>();
                    memberRepository.BranchKey = branchKey;
                    var member = await memberRepository.GetMemberByKey(new MemberRepository.GetMemberByKeyRequest { MemberKey = memberKey });
                    if (member != null && !member.DeletedDate.HasValue)
                        r = Settings.AddRegistration(environment, branch, null, member);
                }

                // Null when the type is unrecognised or the loaded user or member does not
                // qualify.
                return r;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
