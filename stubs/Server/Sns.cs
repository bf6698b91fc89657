// Stand-in for Amazon SNS's query API (version 2010-03-31): CreatePlatformEndpoint keeps one endpoint
// per device token, SetEndpointAttributes changes an endpoint's attributes. Nothing is ever sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace BrameTix.Server
{
	internal static class Sns
	{
		private const string Namespace = "http://sns.amazonaws.com/doc/2010-03-31/";

		public static async Task Handle(StandInServer server, HttpContext ctx)
		{
			var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
			var action = form?["Action"].ToString();
			switch (action)
			{
				case "CreatePlatformEndpoint":
					await CreatePlatformEndpoint(server, ctx, form);
					break;
				case "SetEndpointAttributes":
					await SetEndpointAttributes(server, ctx, form);
					break;
				default:
					await Error(ctx, 400, "InvalidAction", "The action " + action + " is not valid for this endpoint.");
					break;
			}
		}

		private static async Task CreatePlatformEndpoint(StandInServer server, HttpContext ctx, IFormCollection form)
		{
			var application = form["PlatformApplicationArn"].ToString();
			var token = form["Token"].ToString();
			// Real SNS fails with NotFound when the platform application does not exist; this stub
			// accepts any ARN that contains ":app/" and has a non-blank token.
			if (!application.Contains(":app/") || string.IsNullOrWhiteSpace(token))
			{
				await Error(ctx, 400, "InvalidParameter", "Invalid parameter: PlatformApplicationArn and Token are required.");
				return;
			}

			// Real SNS returns an existing endpoint only when its attributes also match, and
			// otherwise fails with InvalidParameter; this stub reuses any endpoint with the same
			// application and token and overwrites its attributes.
			var endpoint = server.SnsEndpoints.Values.FirstOrDefault(e => e.PlatformApplicationArn == application && e.Token == token);
			if (endpoint == null)
			{
				endpoint = new SnsEndpoint
				{
					EndpointArn = application.Replace(":app/", ":endpoint/") + "/" + Guid.NewGuid(),
					PlatformApplicationArn = application,
					Token = token
				};
				endpoint.Attributes["Token"] = token;
				endpoint.Attributes["Enabled"] = "true";
				server.SnsEndpoints[endpoint.EndpointArn] = endpoint;
			}
			if (!string.IsNullOrEmpty(form["CustomUserData"]))
				endpoint.Attributes["CustomUserData"] = form["CustomUserData"].ToString();
			foreach (var attribute in Attributes(form))
				endpoint.Attributes[attribute.Key] = attribute.Value;

			await Xml(ctx, 200, $"<CreatePlatformEndpointResponse xmlns=\"{Namespace}\"><CreatePlatformEndpointResult><EndpointArn>{SecurityElement.Escape(endpoint.EndpointArn)}</EndpointArn></CreatePlatformEndpointResult>{Metadata()}</CreatePlatformEndpointResponse>");
		}

		private static async Task SetEndpointAttributes(StandInServer server, HttpContext ctx, IFormCollection form)
		{
			if (!server.SnsEndpoints.TryGetValue(form["EndpointArn"].ToString(), out var endpoint))
			{
				await Error(ctx, 404, "NotFound", "Endpoint does not exist");
				return;
			}
			foreach (var attribute in Attributes(form))
			{
				endpoint.Attributes[attribute.Key] = attribute.Value;
				if (attribute.Key == "Token")
					endpoint.Token = attribute.Value;
			}

			await Xml(ctx, 200, $"<SetEndpointAttributesResponse xmlns=\"{Namespace}\">{Metadata()}</SetEndpointAttributesResponse>");
		}

		/// <summary>
		/// Attributes.entry.N.key / Attributes.entry.N.value pairs.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, string>> Attributes(IFormCollection form)
		{
			for (var n = 1; form.ContainsKey($"Attributes.entry.{n}.key"); n++)
				yield return new KeyValuePair<string, string>(form[$"Attributes.entry.{n}.key"].ToString(), form[$"Attributes.entry.{n}.value"].ToString());
		}

		private static string Metadata() => $"<ResponseMetadata><RequestId>{Guid.NewGuid()}</RequestId></ResponseMetadata>";

		private static Task Error(HttpContext ctx, int status, string code, string message)
		{
			return Xml(ctx, status, $"<ErrorResponse xmlns=\"{Namespace}\"><Error><Type>Sender</Type><Code>{code}</Code><Message>{SecurityElement.Escape(message)}</Message></Error><RequestId>{Guid.NewGuid()}</RequestId></ErrorResponse>");
		}

		private static Task Xml(HttpContext ctx, int status, string xml)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/xml";
			return ctx.Response.WriteAsync(xml);
		}
	}
}
