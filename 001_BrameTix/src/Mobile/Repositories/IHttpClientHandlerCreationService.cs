/*
 * Lets platform code supply the HttpClientHandler that callers build their HTTP client with.
 */
using System.Net.Http;

namespace BrameTix.Mobile.Repositories
{
    public interface IHttpClientHandlerCreationService
    {
        HttpClientHandler GetInsecureHandler();
    }
}
