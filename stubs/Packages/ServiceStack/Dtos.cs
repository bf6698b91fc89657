// Stand-in for ServiceStack's interfaces and DTOs (ServiceStack.Interfaces): the route and return
// markers that request DTOs carry, the Authenticate service's request and reply, and the error status
// a failed reply carries.
using System;
using System.Collections.Generic;

namespace ServiceStack
{
	public interface IReturn
	{
	}

	public interface IReturn<T> : IReturn
	{
	}

	public interface IReturnVoid : IReturn
	{
	}

	/// <summary>
	/// The path a request DTO is posted to, relative to the client's base URI.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RouteAttribute : Attribute
	{
		public RouteAttribute(string path)
		{
			Path = path;
		}

		public string Path { get; }
	}

	[Route("/auth")]
	public class Authenticate : IReturn<AuthenticateResponse>
	{
		public string provider { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public bool? RememberMe { get; set; }

		public string AccessToken { get; set; }
	}

	public class AuthenticateResponse
	{
		public string SessionId { get; set; }

		public string UserId { get; set; }

		public string UserName { get; set; }

		public ResponseStatus ResponseStatus { get; set; }
	}

	public class ResponseStatus
	{
		public string ErrorCode { get; set; }

		public string Message { get; set; }

		public List<ResponseError> Errors { get; set; }
	}

	public class ResponseError
	{
		public string ErrorCode { get; set; }

		public string FieldName { get; set; }

		public string Message { get; set; }
	}

	/// <summary>
	/// A non-2xx reply from the service.
	/// </summary>
	public class WebServiceException : Exception
	{
		public WebServiceException(string message) : base(message)
		{
		}

		public int StatusCode { get; set; }

		public string StatusDescription { get; set; }

		public string ErrorCode { get; set; }

		public ResponseStatus ResponseStatus { get; set; }

		/// <summary>
		/// The reply's per-field errors; empty when it had none.
		/// </summary>
		public List<ResponseError> GetFieldErrors()
		{
			return ResponseStatus?.Errors ?? new List<ResponseError>();
		}
	}
}
