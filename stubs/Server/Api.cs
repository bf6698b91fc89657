// Stand-in for the club's ServiceStack API and for Amazon SNS's query API: the routes the app's
// repositories post to (JSON in, JSON out, ServiceStack-style error status), and the two SNS actions
// SNSUtils calls (form in, SNS XML out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using BrameTix.Mobile.Helpers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BrameTix.Server
{
	internal static class Api
	{
		private const int JoinOnline = 1;

		private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			PropertyNamingPolicy = null,
			Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		public static void Map(IEndpointRouteBuilder web, StandInServer server)
		{
			web.MapPost("/auth", async ctx => await Reply(ctx, Authenticate(server, ctx, await Body(ctx))));

			web.MapPost("/api/Branch/GetBranch", async ctx =>
			{
				var session = ApiSession(server, ctx);
				await Reply(ctx, session == null ? NotSignedIn() : Ok(BranchReply(ctx, server.Branch(session.BranchId))));
			});

			web.MapPost("/api/Branch/GetBranchByKey", async ctx =>
			{
				var body = await Body(ctx);
				var key = GuidOf(body, "BranchKey") ?? HeaderBranchKey(ctx);
				var branch = key.HasValue ? server.Branch(key.Value) : null;
				await Reply(ctx, branch == null ? Error(404, "NotFound", "Branch not found.") : Ok(BranchReply(ctx, branch)));
			});

			web.MapPost("/api/Branch/GetBranchAppInfo", async ctx =>
			{
				var id = IntOf(await Body(ctx), "Id") ?? 0;
				var info = server.Branch(id)?.AppInfo ?? server.Data.AppInfos.FirstOrDefault(a => a.Id == id);
				await Reply(ctx, info == null ? Error(404, "NotFound", "No app info for branch " + id + ".") : Ok(AppInfoReply(info)));
			});

			web.MapPost("/api/Security/GetUserByBranchForApp", async ctx =>
			{
				var body = await Body(ctx);
				var branch = RequestBranch(server, ctx);
				if (branch == null)
				{
					await Reply(ctx, NotSignedIn());
					return;
				}
				var user = server.User(IntOf(body, "AppUserId") ?? 0);
				await Reply(ctx, user == null || user.BranchId != branch.BranchId
					? Error(404, "NotFound", "User not found.")
					: Ok(UserReply(server, user)));
			});

			web.MapPost("/api/Member/GetMember", async ctx =>
			{
				var body = await Body(ctx);
				var session = ApiSession(server, ctx);
				if (session == null)
				{
					await Reply(ctx, NotSignedIn());
					return;
				}
				var member = server.Member(IntOf(body, "MemberId") ?? 0);
				if (member == null || member.BranchId != session.BranchId)
					await Reply(ctx, Error(404, "NotFound", "Member not found."));
				else if (session.MemberId.HasValue && session.MemberId != member.MemberId)
					await Reply(ctx, Error(403, "Forbidden", "A member can only read their own details."));
				else
					await Reply(ctx, Ok(MemberReply(server, member)));
			});

			web.MapPost("/api/Member/GetMemberByKey", async ctx =>
			{
				var body = await Body(ctx);
				var branch = RequestBranch(server, ctx);
				if (branch == null)
				{
					await Reply(ctx, NotSignedIn());
					return;
				}
				var key = GuidOf(body, "MemberKey");
				var member = key.HasValue ? server.Member(key.Value) : null;
				await Reply(ctx, member == null || member.BranchId != branch.BranchId
					? Error(404, "NotFound", "Member not found.")
					: Ok(MemberReply(server, member)));
			});

			web.MapPost("/api/Member/SendMemberCodeForPhoneNumberEx", async ctx =>
			{
				var parts = Fields(StrOf(await Body(ctx), "Identifier"));
				if (parts == null || parts.Length < 3)
				{
					await Reply(ctx, Error(400, "InvalidIdentifier", "The identifier is not valid.", ("InvalidIdentifier", "Identifier", "The identifier is not valid.")));
					return;
				}
				var phone = StandInServer.NormalizePhone(parts[1], parts[2]);
				var members = server.MembersWithPhone(phone, BranchFilter(parts.Length > 3 ? parts[3] : null));
				if (members.Count > 0)
				{
					var sms = server.SmsOutbox[phone] = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
					// The message as it reaches the phone.
					Console.WriteLine($"SMS to {phone}: Your verification code is {sms}");
				}
				await Reply(ctx, Ok(new { Result = members.Count > 0 }));
			});

			web.MapPost("/api/Member/GetMemberTokensForPhoneNumberV2", async ctx =>
			{
				var body = await Body(ctx);
				var code = (StrOf(body, "Code") ?? "").Split('|');
				var phone = StandInServer.NormalizePhone(code[0], StrOf(body, "Number"));
				var tokens = new List<string>();
				if (server.SmsOutbox.TryGetValue(phone, out var sent) && int.Parse(sent) == (IntOf(body, "VerificationCode") ?? -1))
				{
					tokens = server.MembersWithPhone(phone, BranchFilter(code.Length > 1 ? code[1] : null))
						.Select(server.RegistrationToken)
						.ToList();
				}
				await Reply(ctx, Ok(tokens));
			});

			web.MapPost("/api/Message/RegisterEndpoint", async ctx =>
			{
				var body = await Body(ctx);
				var session = ApiSession(server, ctx);
				var endpoint = StrOf(body, "Endpoint");
				var userId = IntOf(body, "UserId");
				var memberId = IntOf(body, "MemberId");
				if (session == null)
					await Reply(ctx, NotSignedIn());
				else if (string.IsNullOrWhiteSpace(endpoint))
					await Reply(ctx, Error(400, "ValidationError", "Endpoint is required.", ("NotEmpty", "Endpoint", "Endpoint is required.")));
				else if ((userId.HasValue && userId != session.UserId) || (memberId.HasValue && memberId != session.MemberId))
					await Reply(ctx, Error(403, "Forbidden", "The endpoint can only be registered for the signed-in user or member."));
				else
				{
					server.RegisteredEndpoints.Enqueue(new EndpointRegistration { Endpoint = endpoint, BranchId = session.BranchId, UserId = userId, MemberId = memberId });
					ctx.Response.StatusCode = 204;
				}
			});

			web.MapPost("/api/Web/GetHeaderMenu", async ctx =>
			{
				var session = ApiSession(server, ctx);
				await Reply(ctx, session == null ? NotSignedIn() : Ok(new { HeaderMenuItems = server.Branch(session.BranchId).HeaderMenu }));
			});

			// SNS: the service URL is the server's base URL; "/sns" is served the same way.
			web.MapPost("/", ctx => Sns.Handle(server, ctx));
			web.MapPost("/sns", ctx => Sns.Handle(server, ctx));
		}

		private static (int Status, object Body) Authenticate(StandInServer server, HttpContext ctx, JsonObject body)
		{
			var provider = StrOf(body, "provider");
			switch (provider?.ToLowerInvariant())
			{
				case null:
				case "":
				{
					var session = ApiSession(server, ctx);
					return session == null ? NotSignedIn() : Ok(AuthReply(server, session));
				}
				case "credentials":
				{
					var userName = StrOf(body, "UserName");
					var password = StrOf(body, "Password");
					if (string.IsNullOrWhiteSpace(userName))
						return Error(400, "ValidationError", "User name is required.", ("NotEmpty", "UserName", "User name is required."));
					UserData user;
					lock (server.Sync) user = server.Data.Users.FirstOrDefault(u => string.Equals(u.UserName, userName.Trim(), StringComparison.OrdinalIgnoreCase));
					if (user == null)
						return Error(401, "Unauthorized", "Invalid user name or password.", ("InvalidUserName", "UserName", "Unknown user name."));
					if (user.Password != password)
						return Error(401, "Unauthorized", "Invalid user name or password.", ("InvalidPassword", "Password", "Wrong password."));
					if (!user.Enabled)
						return Error(401, "AccountDisabled", "This account is disabled.");
					return Ok(AuthReply(server, server.NewSession(user.BranchId, user.UserId, null)));
				}
				case "appauth":
				{
					var parts = Fields(StrOf(body, "AccessToken"));
					var branch = parts != null && parts.Length >= 4 && Guid.TryParse(parts[1], out var key) ? server.Branch(key) : null;
					if (branch == null)
						return Error(401, "InvalidToken", "The registration token is not valid.");
					if (parts[0] == "U" && int.TryParse(parts[2], out var userId))
					{
						var user = server.User(userId);
						if (user == null || user.BranchId != branch.BranchId)
							return Error(401, "Unauthorized", "This user is not registered with " + branch.Name + ".");
						if (!user.Enabled)
							return Error(401, "AccountDisabled", "This account is disabled.");
						return Ok(AuthReply(server, server.NewSession(branch.BranchId, user.UserId, null)));
					}
					if (parts[0] == "M" && Guid.TryParse(parts[2], out var memberKey))
					{
						var member = server.Member(memberKey);
						if (member == null || member.BranchId != branch.BranchId)
							return Error(401, "Unauthorized", "This member is not registered with " + branch.Name + ".");
						if (member.DeletedDate.HasValue)
							return Error(401, "MemberDeleted", "This membership has been removed.");
						return Ok(AuthReply(server, server.NewSession(branch.BranchId, null, member.MemberId)));
					}
					return Error(401, "InvalidToken", "The registration token is not valid.");
				}
				case "logout":
				{
					var session = ApiSession(server, ctx);
					if (session != null)
						server.Sessions.TryRemove(session.Id, out _);
					return Ok(new { SessionId = (string)null, UserId = (string)null, UserName = (string)null });
				}
				default:
					return Error(400, "NotSupported", "Unknown auth provider '" + provider + "'.");
			}
		}

		// ---- replies ----

		private static object AuthReply(StandInServer server, Session session)
		{
			var name = session.UserId.HasValue ? server.User(session.UserId.Value)?.UserName : server.Member(session.MemberId ?? 0)?.FullName;
			return new { SessionId = session.Id, UserId = session.AppUserId, UserName = name };
		}

		private static object BranchReply(HttpContext ctx, BranchData branch)
		{
			var site = Site.BaseUrl(ctx.Request);
			return new
			{
				branch.BranchId,
				PublicKey = branch.BranchKey,
				branch.Name,
				Logo = Site.Absolute(site, branch.Logo),
				LogoThumbnail = Site.Absolute(site, branch.Logo),
				CompanyEmail = branch.Email,
				branch.Telephone,
				branch.Website,
				SiteUrl = site,
				branch.AppInfo.AppFeature,
				branch.AppInfo.ExtWebTintBackColor,
				branch.AppInfo.ExtWebBackgroundColor,
				branch.AppInfo.ExtWebTextColor
			};
		}

		private static object AppInfoReply(AppInfoData info)
		{
			return new
			{
				info.ExtWebTintBackColor,
				info.ExtWebBackgroundColor,
				info.ExtWebTextColor,
				info.AddText,
				info.JoinText,
				info.RegisterText,
				info.TitleText,
				info.AppFeature
			};
		}

		private static object UserReply(StandInServer server, UserData user)
		{
			var branch = server.Branch(user.BranchId);
			return new
			{
				user.UserId,
				user.UserName,
				user.Name,
				user.Email,
				user.Enabled,
				user.BranchId,
				BranchName = branch.Name,
				branch.BranchKey
			};
		}

		private static object MemberReply(StandInServer server, MemberData member)
		{
			return new
			{
				member.MemberId,
				member.MemberKey,
				member.BranchId,
				server.Branch(member.BranchId).BranchKey,
				member.FullName,
				member.CardNumber,
				member.MobilePhone,
				member.EmailAddress,
				member.JoinedDate,
				member.DeletedDate
			};
		}

		private static (int, object) Ok(object body) => (200, body);

		private static (int, object) NotSignedIn() => Error(401, "Unauthorized", "Not authenticated.");

		private static (int, object) Error(int status, string code, string message, params (string Code, string Field, string Message)[] errors)
		{
			return (status, new
			{
				ResponseStatus = new
				{
					ErrorCode = code,
					Message = message,
					Errors = errors.Select(e => new { ErrorCode = e.Code, FieldName = e.Field, e.Message }).ToList()
				}
			});
		}

		private static Task Reply(HttpContext ctx, (int Status, object Body) reply)
		{
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			return ctx.Response.WriteAsync(JsonSerializer.Serialize(reply.Body, Json));
		}

		// ---- request reading ----

		private static async Task<JsonObject> Body(HttpContext ctx)
		{
			using (var reader = new StreamReader(ctx.Request.Body))
			{
				var text = await reader.ReadToEndAsync();
				if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
				try
				{
					return JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject ?? new JsonObject();
				}
				catch (JsonException)
				{
					return new JsonObject();
				}
			}
		}

		private static string StrOf(JsonObject body, string name)
		{
			return body[name] is JsonValue value && value.TryGetValue<string>(out var text) ? text : null;
		}

		private static int? IntOf(JsonObject body, string name)
		{
			if (!(body[name] is JsonValue value)) return null;
			if (value.TryGetValue<int>(out var number)) return number;
			return value.TryGetValue<string>(out var text) && int.TryParse(text, out number) ? number : (int?)null;
		}

		private static Guid? GuidOf(JsonObject body, string name)
		{
			return Guid.TryParse(StrOf(body, name), out var key) && key != Guid.Empty ? key : (Guid?)null;
		}

		private static Guid? HeaderBranchKey(HttpContext ctx)
		{
			return Guid.TryParse(ctx.Request.Headers["X-BranchKey"].ToString(), out var key) ? key : (Guid?)null;
		}

		private static Session ApiSession(StandInServer server, HttpContext ctx)
		{
			// Only the X-ss-pid header is read here; a ServiceStack host also accepts the session
			// id from its ss-id and ss-pid cookies.
			return server.FindSession(ctx.Request.Headers["X-ss-pid"].ToString());
		}

		/// <summary>
		/// The branch a request is about: the X-BranchKey header's, else the session's.
		/// </summary>
		private static BranchData RequestBranch(StandInServer server, HttpContext ctx)
		{
			var key = HeaderBranchKey(ctx);
			if (key.HasValue) return server.Branch(key.Value);
			var session = ApiSession(server, ctx);
			return session == null ? null : server.Branch(session.BranchId);
		}

		/// <summary>
		/// A positive branch id narrows a phone lookup to that branch; none, -1 (myclub) or -2 (mobile)
		/// look in every branch.
		/// </summary>
		private static int? BranchFilter(string text)
		{
			return int.TryParse(text, out var id) && id > 0 ? id : (int?)null;
		}

		private static string[] Fields(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			try
			{
				return text.Decrypt().Split('|');
			}
			catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
			{
				return null;
			}
		}
	}
}
