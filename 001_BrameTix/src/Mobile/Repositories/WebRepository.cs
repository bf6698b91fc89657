/*
 * Fetches the header menu by posting GetHeaderMenuRequest to its routed endpoint through the
 * inherited client. UserId and MemberId are nullable, so either may be left out of the request.
 */
using BrameTix.Interfaces.Models.UI;
using ServiceStack;
using System.Threading.Tasks;

namespace BrameTix.Mobile.Repositories
{
    public class WebRepository : Repository
    {
        public Task<HeaderMenu> GetHeaderMenu(GetHeaderMenuRequest request)
        {
            return Client.PostAsync(request);
        }

        [Route("/api/Web/GetHeaderMenu")]
        public class GetHeaderMenuRequest : IReturn<HeaderMenu>
        {
            public int? UserId { get; set; }

            public int? MemberId { get; set; }
        }
    }
}
