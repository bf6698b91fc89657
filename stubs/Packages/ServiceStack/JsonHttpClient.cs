// Stand-in for ServiceStack's client (ServiceStack.Client): JsonHttpClient posts a request DTO as JSON
// to the base URI plus the DTO's [Route] path and reads the JSON reply into the DTO's IReturn<T> type.
using System;
using Android;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ServiceStack
{
	public interface IServiceClient : IDisposable
	{
		Task<TResponse> PostAsync<TResponse>(IReturn<TResponse> requestDto);

		Task PostAsync(IReturnVoid requestDto);
	}

	public class JsonHttpClient : IServiceClient
	{
		/// <summary>
		/// Makes the handler of the HttpClient a client creates when none was given to it.
		/// </summary>
		public static Func<HttpMessageHandler> GlobalHttpMessageHandlerFactory { get; set; }

		public JsonHttpClient(string baseUri)
		{
			BaseUri = baseUri;
		}

		public string BaseUri { get; }

		public HttpClient HttpClient { get; set; }

		/// <summary>
		/// Sent as request headers with every request.
		/// </summary>
		public NameValueCollection Headers { get; } = new NameValueCollection();

		/// <summary>
		/// Sent as ?version=N when not 0.
		/// </summary>
		public int Version { get; set; }

		public Action<HttpRequestMessage> RequestFilter { get; set; }

		public Action<HttpResponseMessage> ResponseFilter { get; set; }

		public async Task<TResponse> PostAsync<TResponse>(IReturn<TResponse> requestDto)
		{
			using (var response = await SendAsync(requestDto).ConfigureAwait(false))
			{
				var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				using (var reader = new JsonTextReader(new StringReader(body)))
				{
					return JsonSerializer.Create().Deserialize<TResponse>(reader);
				}
			}
		}

		public async Task PostAsync(IReturnVoid requestDto)
		{
			using (await SendAsync(requestDto).ConfigureAwait(false))
			{
			}
		}

		private async Task<HttpResponseMessage> SendAsync(object requestDto)
		{
			// A request DTO with no [Route] makes First throw InvalidOperationException here;
			// ServiceStack's own client instead posts such a DTO to its predefined /json/reply/
			// route named after the request type.
			var route = requestDto.GetType().GetCustomAttributes<RouteAttribute>(true).First();
			var url = BaseUri.TrimEnd('/') + route.Path;
			if (Version != 0)
			{
				url += "?version=" + Version;
			}

			var json = new StringWriter();
			JsonSerializer.Create().Serialize(json, requestDto);

			var request = new HttpRequestMessage(HttpMethod.Post, url)
			{
				Content = new StringContent(json.ToString(), Encoding.UTF8, "application/json")
			};
			request.Headers.Accept.ParseAdd("application/json");
			foreach (string name in Headers)
			{
				request.Headers.TryAddWithoutValidation(name, Headers.GetValues(name));
			}

			RequestFilter?.Invoke(request);

			if (HttpClient == null)
			{
				HttpClient = new HttpClient(GlobalHttpMessageHandlerFactory?.Invoke() ?? new HttpClientHandler());
			}

			HttpResponseMessage response;
			// A request in flight is work the phone is doing.
			Phone.BeginRequest();
			try
			{
				using (request)
				{
					response = await HttpClient.SendAsync(request).ConfigureAwait(false);
				}
			}
			finally
			{
				Phone.EndRequest();
			}

			ResponseFilter?.Invoke(response);

			if (!response.IsSuccessStatusCode)
			{
				using (response)
				{
					throw await ToException(response).ConfigureAwait(false);
				}
			}

			return response;
		}

		private static async Task<WebServiceException> ToException(HttpResponseMessage response)
		{
			ResponseStatus status = null;
			try
			{
				var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				using (var reader = new JsonTextReader(new StringReader(body)))
				{
					status = JsonSerializer.Create().Deserialize<ErrorReply>(reader)?.ResponseStatus;
				}
			}
			catch (JsonException)
			{
			}

			var message = string.IsNullOrEmpty(status?.Message) ? response.ReasonPhrase : status.Message;
			return new WebServiceException(message)
			{
				StatusCode = (int)response.StatusCode,
				StatusDescription = response.ReasonPhrase,
				ErrorCode = status?.ErrorCode ?? response.StatusCode.ToString(),
				ResponseStatus = status
			};
		}

		public void Dispose()
		{
			HttpClient?.Dispose();
		}

		private class ErrorReply
		{
			public ResponseStatus ResponseStatus { get; set; }
		}
	}
}
