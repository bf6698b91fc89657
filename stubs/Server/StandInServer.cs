// Stand-in for the club's API, web site and push service: the server's state (seed data from
// data.json, sessions, the SMS outbox, SNS endpoints) and starting it, on its own or in-process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using BrameTix.Mobile.Helpers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BrameTix.Server
{
	public class AppInfoData
	{
		public int Id { get; set; }
		public string ExtWebTintBackColor { get; set; }
		public string ExtWebBackgroundColor { get; set; }
		public string ExtWebTextColor { get; set; }
		public string AddText { get; set; }
		public string JoinText { get; set; }
		public string RegisterText { get; set; }
		public string TitleText { get; set; }
		public int AppFeature { get; set; }

		public bool Has(int feature) => (AppFeature & feature) == feature;
	}

	public class MenuItemData
	{
		public string Name { get; set; }
		public string Url { get; set; }
		public string Image { get; set; }
		public List<MenuItemData> HeaderMenuItems { get; set; } = new List<MenuItemData>();
	}

	public class BranchData
	{
		public int BranchId { get; set; }
		public Guid BranchKey { get; set; }
		public string Name { get; set; }
		public string Logo { get; set; }
		public string Email { get; set; }
		public string Telephone { get; set; }
		public string Website { get; set; }
		public string DialCode { get; set; }
		public string Terms { get; set; }
		public AppInfoData AppInfo { get; set; }
		public List<MenuItemData> HeaderMenu { get; set; } = new List<MenuItemData>();
	}

	public class UserData
	{
		public int UserId { get; set; }
		public int BranchId { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
		public bool Enabled { get; set; }
	}

	public class MemberData
	{
		public int MemberId { get; set; }
		public Guid MemberKey { get; set; }
		public int BranchId { get; set; }
		public string FullName { get; set; }
		public string CardNumber { get; set; }
		public string MobilePhone { get; set; }
		public string EmailAddress { get; set; }
		public DateTime? JoinedDate { get; set; }
		public DateTime? DeletedDate { get; set; }
	}

	public class AttachmentData
	{
		public int FileAttachmentId { get; set; }
		public int BranchId { get; set; }
		public string Filename { get; set; }
		public string MimeType { get; set; }
		public string Content { get; set; }
	}

	/// <summary>
	/// A class or court booking, offered for the phone's calendar on its portal page.
	/// </summary>
	public class BookingData
	{
		public int BookingId { get; set; }
		public int BranchId { get; set; }
		public string Page { get; set; }
		public string Name { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
	}

	public class ServerData
	{
		public List<AppInfoData> AppInfos { get; set; } = new List<AppInfoData>();
		public List<BranchData> Branches { get; set; } = new List<BranchData>();
		public List<UserData> Users { get; set; } = new List<UserData>();
		public List<MemberData> Members { get; set; } = new List<MemberData>();
		public List<AttachmentData> Attachments { get; set; } = new List<AttachmentData>();
		public List<BookingData> Bookings { get; set; } = new List<BookingData>();
	}

	/// <summary>
	/// A signed-in user or member of one branch.
	/// </summary>
	public class Session
	{
		public string Id { get; set; }
		public int BranchId { get; set; }
		public int? UserId { get; set; }
		public int? MemberId { get; set; }
		public DateTime Created { get; set; }

		/// <summary>
		/// "U" + user id or "M" + member id, as AuthenticateResponse.UserId carries it.
		/// </summary>
		public string AppUserId => UserId.HasValue ? "U" + UserId : "M" + MemberId;
	}

	public class SnsEndpoint
	{
		public string EndpointArn { get; set; }
		public string PlatformApplicationArn { get; set; }
		public string Token { get; set; }
		public ConcurrentDictionary<string, string> Attributes { get; } = new ConcurrentDictionary<string, string>();
	}

	/// <summary>
	/// One RegisterEndpoint call: the push endpoint tied to a user or member of a branch.
	/// </summary>
	public class EndpointRegistration
	{
		public string Endpoint { get; set; }
		public int BranchId { get; set; }
		public int? UserId { get; set; }
		public int? MemberId { get; set; }
	}

	public sealed class StandInServer : IAsyncDisposable
	{
		private WebApplication app;

		public StandInServer(ServerData data)
		{
			Data = data;
		}

		/// <summary>
		/// Base URL the server is bound to, e.g. "http://127.0.0.1:41234" (no trailing slash). It is
		/// the API URL, the site URL and the SNS service URL alike.
		/// </summary>
		public string Url { get; private set; }

		public ServerData Data { get; }

		/// <summary>
		/// Lock taken around every read or change of Data's lists.
		/// </summary>
		public object Sync { get; } = new object();

		/// <summary>
		/// The environment written into the registration tokens this server hands out.
		/// </summary>
		public string Environment { get; set; } = "PRD";

		/// <summary>
		/// Phone number in international form ("+447700900123") to the last 6-digit code sent to it.
		/// </summary>
		public ConcurrentDictionary<string, string> SmsOutbox { get; } = new ConcurrentDictionary<string, string>();

		/// <summary>
		/// Live sessions by session id (the X-ss-pid header and the site's ss-id cookie).
		/// </summary>
		public ConcurrentDictionary<string, Session> Sessions { get; } = new ConcurrentDictionary<string, Session>();

		/// <summary>
		/// SNS platform endpoints by endpoint ARN.
		/// </summary>
		public ConcurrentDictionary<string, SnsEndpoint> SnsEndpoints { get; } = new ConcurrentDictionary<string, SnsEndpoint>();

		/// <summary>
		/// RegisterEndpoint calls, in order.
		/// </summary>
		public ConcurrentQueue<EndpointRegistration> RegisteredEndpoints { get; } = new ConcurrentQueue<EndpointRegistration>();

		public static ServerData LoadData(string path = null)
		{
			path = path ?? Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "data.json");
			return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), new JsonSerializerOptions
			{
				PropertyNameCaseInsensitive = true,
				ReadCommentHandling = JsonCommentHandling.Skip
			});
		}

		/// <summary>
		/// Starts a server with a fresh copy of data.json on the given URL; port 0 picks a free one.
		/// </summary>
		public static async Task<StandInServer> StartAsync(string url = "http://127.0.0.1:0", string dataPath = null)
		{
			var server = new StandInServer(LoadData(dataPath));
			var builder = WebApplication.CreateBuilder(new WebApplicationOptions
			{
				ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
				ContentRootPath = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location)
			});
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			server.app = builder.Build();
			server.Map(server.app);
			await server.app.StartAsync();
			server.Url = server.app.Urls.First().TrimEnd('/');
			return server;
		}

		/// <summary>
		/// Runs the server from the command line (--urls, --Environment for the tokens' environment)
		/// until it is stopped.
		/// </summary>
		public static async Task RunAsync(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			if (string.IsNullOrEmpty(builder.Configuration["urls"]))
				builder.WebHost.UseUrls("http://127.0.0.1:5080");
			var server = new StandInServer(LoadData());
			server.Environment = builder.Configuration["TokenEnvironment"] ?? server.Environment;
			server.app = builder.Build();
			server.Map(server.app);
			await server.app.StartAsync();
			server.Url = server.app.Urls.First().TrimEnd('/');
			Console.WriteLine($"BrameTix stand-in server on {server.Url} (API, site and SNS)");
			await server.app.WaitForShutdownAsync();
		}

		private void Map(WebApplication web)
		{
			Api.Map(web, this);
			Site.Map(web, this);
		}

		public async Task StopAsync()
		{
			if (app != null)
			{
				await app.StopAsync();
				await app.DisposeAsync();
				app = null;
			}
		}

		public ValueTask DisposeAsync() => new ValueTask(StopAsync());

		// ---- data helpers shared by the API and the site ----

		public BranchData Branch(int branchId) => Data.Branches.FirstOrDefault(b => b.BranchId == branchId);

		public BranchData Branch(Guid branchKey) => Data.Branches.FirstOrDefault(b => b.BranchKey == branchKey);

		public UserData User(int userId)
		{
			lock (Sync) return Data.Users.FirstOrDefault(u => u.UserId == userId);
		}

		public MemberData Member(int memberId)
		{
			lock (Sync) return Data.Members.FirstOrDefault(m => m.MemberId == memberId);
		}

		public MemberData Member(Guid memberKey)
		{
			lock (Sync) return Data.Members.FirstOrDefault(m => m.MemberKey == memberKey);
		}

		public Session NewSession(int branchId, int? userId, int? memberId)
		{
			var session = new Session
			{
				Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
				BranchId = branchId,
				UserId = userId,
				MemberId = memberId,
				Created = DateTime.UtcNow
			};
			Sessions[session.Id] = session;
			return session;
		}

		public Session FindSession(string sessionId)
		{
			if (string.IsNullOrWhiteSpace(sessionId)) return null;
			return Sessions.TryGetValue(sessionId, out var session) ? session : null;
		}

		/// <summary>
		/// The encrypted "M|branchKey|memberKey|date|environment" token that registers this member.
		/// </summary>
		public string RegistrationToken(MemberData member)
		{
			return $"M|{Branch(member.BranchId).BranchKey.ToString().ToUpperInvariant()}|{member.MemberKey.ToString().ToUpperInvariant()}|{DateTime.UtcNow:yyyy-MM-dd}|{Environment}".Encrypt();
		}

		/// <summary>
		/// The encrypted "U|branchKey|userId|date|environment" token that registers this user.
		/// </summary>
		public string RegistrationToken(UserData user)
		{
			return $"U|{Branch(user.BranchId).BranchKey.ToString().ToUpperInvariant()}|{user.UserId}|{DateTime.UtcNow:yyyy-MM-dd}|{Environment}".Encrypt();
		}

		/// <summary>
		/// Country code and national number as one international number: "+44" and "07700 900123"
		/// give "+447700900123". A number already starting with + is kept as it is.
		/// </summary>
		public static string NormalizePhone(string code, string number)
		{
			var digits = new string((number ?? "").Where(c => char.IsDigit(c) || c == '+').ToArray());
			if (digits.StartsWith("+")) return "+" + digits.Substring(1).Replace("+", "");
			digits = digits.Replace("+", "");
			if (digits.StartsWith("0")) digits = digits.Substring(1);
			var country = new string((code ?? "").Where(char.IsDigit).ToArray());
			return "+" + country + digits;
		}

		/// <summary>
		/// Live members (not deleted) whose mobile phone is this international number, in the branch
		/// when one is given.
		/// </summary>
		public List<MemberData> MembersWithPhone(string phone, int? branchId)
		{
			lock (Sync)
			{
				return Data.Members
					.Where(m => !m.DeletedDate.HasValue && m.MobilePhone != null
						&& NormalizePhone(null, m.MobilePhone) == phone
						&& (!branchId.HasValue || m.BranchId == branchId.Value))
					.ToList();
			}
		}

		/// <summary>
		/// Adds a member who joined through the site and returns it.
		/// </summary>
		public MemberData AddMember(int branchId, string fullName, string mobilePhone)
		{
			lock (Sync)
			{
				var member = new MemberData
				{
					MemberId = Data.Members.Count == 0 ? 1 : Data.Members.Max(m => m.MemberId) + 1,
					MemberKey = Guid.NewGuid(),
					BranchId = branchId,
					FullName = fullName,
					MobilePhone = mobilePhone,
					JoinedDate = DateTime.UtcNow.Date
				};
				member.CardNumber = $"{branchId}{member.MemberId:D5}";
				Data.Members.Add(member);
				return member;
			}
		}
	}
}
