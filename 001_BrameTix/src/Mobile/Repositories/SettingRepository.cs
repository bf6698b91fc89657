/*
 * Reads and writes user settings by key through POSTs on the inherited Client. GetUserSetting
 * returns the value wrapped in ValueTypeResult<string>, and SetUserSetting sends Key and Value
 * with no reply body.
 */
using System.Threading.Tasks;
using BrameTix.Api.Services;
using ServiceStack;

namespace BrameTix.Mobile.Repositories
{
    public class SettingRepository : Repository
    {
        [Route("/api/Setting/GetUserSetting")]
        public class GetUserSettingRequest : IReturn<ValueTypeResult<string>>
        {
            public string Key { get; set; }
        }

        public Task<ValueTypeResult<string>> GetUserSetting(GetUserSettingRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Setting/SetUserSetting")]
        public class SetUserSettingRequest : IReturnVoid
        {
            /// <summary>
            /// Value is a string, so a setting of any other type must be turned into text by the
            /// caller before it is sent.
            /// </summary>
            public string Key { get; set; }

            public string Value { get; set; }
        }

        public Task SetUserSetting(SetUserSettingRequest request)
        {
            return Client.PostAsync(request);
        }
    }
}
