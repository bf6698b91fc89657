// Stand-in for the club's members web site: the login redirect that turns an API session into the
// site's ss-id cookie, the portal pages (a booking page offers its bookings for the phone's
// calendar), the join and register pages, a report (PDF), file attachments and the branch logo (PNG).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using BrameTix.Mobile.Helpers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Routing;

namespace BrameTix.Server
{
	internal static class Site
	{
		public const string CookieName = "ss-id";

		private const int JoinOnline = 1;

		private const int RegistrationForm = 4;

		public static void Map(IEndpointRouteBuilder web, StandInServer server)
		{
			web.MapGet("/Login.mvc/Authenticate", ctx => Login(server, ctx));

			web.MapGet("/Branch.mvc/RedirectToOnlineJoining/{branchId:int}", ctx =>
				JoinPage(server, ctx, server.Branch(RouteInt(ctx, "branchId")), JoinOnline));

			web.MapGet("/Branch.mvc/RedirectToRegister/{branchId:int}", ctx =>
				JoinPage(server, ctx, server.Branch(RouteInt(ctx, "branchId")), RegistrationForm));

			web.MapMethods("/Branch.mvc/CompleteJoining/{branchId:int}", new[] { "GET", "POST" }, ctx =>
				CompleteJoining(server, ctx, server.Branch(RouteInt(ctx, "branchId"))));

			web.MapGet("/Branch.mvc/Logo/{branchId:int}", ctx =>
			{
				var branch = server.Branch(RouteInt(ctx, "branchId"));
				if (branch == null)
				{
					ctx.Response.StatusCode = 404;
					return Task.CompletedTask;
				}
				return Send(ctx, "image/png", Png(32, 32, branch.AppInfo.ExtWebTintBackColor));
			});

			web.MapGet("/Terms.mvc/Branch/{branchId:int}", ctx =>
			{
				var branch = server.Branch(RouteInt(ctx, "branchId"));
				return branch == null
					? Html(ctx, 404, Page("Not found", null, "<p>No such club.</p>"))
					: Html(ctx, 200, Page("Terms and conditions of " + branch.Name, branch, $"<p id=\"terms\">{E(branch.Terms)}</p>"));
			});

			web.MapGet("/Report.mvc/PrintReport/{name}", ctx => Report(server, ctx, (string)ctx.Request.RouteValues["name"]));

			web.MapGet("/FileAttachment.mvc/Download/{id:int}", ctx =>
			{
				var session = SiteSession(server, ctx);
				var id = RouteInt(ctx, "id");
				AttachmentData attachment;
				lock (server.Sync) attachment = server.Data.Attachments.FirstOrDefault(a => a.FileAttachmentId == id);
				if (session == null || attachment == null || attachment.BranchId != session.BranchId)
				{
					ctx.Response.StatusCode = session == null ? 401 : 404;
					return Task.CompletedTask;
				}
				ctx.Response.Headers["Content-Disposition"] = $"inline; filename=\"{attachment.Filename}\"";
				return Send(ctx, attachment.MimeType, Encoding.UTF8.GetBytes(attachment.Content));
			});

			// The portal pages the header menu links to.
			web.MapGet("/{**path}", ctx =>
			{
				var session = SiteSession(server, ctx);
				if (session == null)
					return Html(ctx, 401, Page("Signed out", null, "<p id=\"signed-out\">Please open the club from the app to sign in.</p>"));
				var pathAndQuery = ctx.Request.Path.Value + ctx.Request.QueryString.Value;
				var item = Flatten(server.Branch(session.BranchId).HeaderMenu)
					.FirstOrDefault(i => string.Equals(i.Url, pathAndQuery, StringComparison.OrdinalIgnoreCase));
				return item == null
					? Html(ctx, 404, Page("Not found", server.Branch(session.BranchId), "<p>There is no such page.</p>"))
					: Html(ctx, 200, Portal(server, ctx, session, item.Name));
			});
		}

		private static Task Login(StandInServer server, HttpContext ctx)
		{
			var query = ctx.Request.Query;
			var session = server.FindSession(query["ss-id"].ToString());
			string userId = null;
			try
			{
				userId = query["userId"].ToString().Decrypt();
			}
			catch (Exception)
			{
			}
			if (session == null || userId != session.AppUserId)
				return Html(ctx, 401, Page("Signed out", null, "<p id=\"signed-out\">Your session has ended. Please open the club again from the app.</p>"));

			ctx.Response.Cookies.Append(CookieName, session.Id, new CookieOptions { Path = "/", HttpOnly = true, SameSite = SameSiteMode.Lax });

			var returnUrl = query["returnUrl"].ToString();
			if (string.IsNullOrWhiteSpace(returnUrl))
				return Html(ctx, 200, Portal(server, ctx, session, "Home"));

			var target = OnSite(ctx.Request, returnUrl);
			if (target == null)
				return Html(ctx, 400, Page("Not allowed", server.Branch(session.BranchId), "<p>The return address is not on this site.</p>"));
			ctx.Response.Redirect(target);
			return Task.CompletedTask;
		}

		/// <summary>
		/// The signed-in person's page: who they are, and one link of each kind the app handles.
		/// </summary>
		private static string Portal(StandInServer server, HttpContext ctx, Session session, string title)
		{
			var site = BaseUrl(ctx.Request);
			var branch = server.Branch(session.BranchId);
			string who;
			if (session.MemberId.HasValue)
			{
				var member = server.Member(session.MemberId.Value);
				who = $"<p id=\"member\">{E(member.FullName)}</p><p id=\"card\">{E(member.CardNumber ?? "No Card Registered")}</p>";
			}
			else
			{
				who = $"<p id=\"user\">{E(server.User(session.UserId.Value).Name)}</p>";
			}

			var shareUrl = branch.AppInfo.Has(JoinOnline) ? $"{site}/Branch.mvc/RedirectToOnlineJoining/{branch.BranchId}" : branch.Website;
			var links = new List<(string Id, string Href, string Text)>
			{
				("report", $"{site}/Report.mvc/PrintReport/Summary", "Summary (PDF)")
			};
			lock (server.Sync)
			{
				links.AddRange(server.Data.Attachments.Where(a => a.BranchId == branch.BranchId)
					.Select(a => ($"attachment-{a.FileAttachmentId}", $"{site}/FileAttachment.mvc/Download/{a.FileAttachmentId}", a.Filename)));
				links.AddRange(server.Data.Bookings
					.Where(b => b.BranchId == branch.BranchId && string.Equals(b.Page, ctx.Request.Path.Value, StringComparison.OrdinalIgnoreCase))
					.Select(b => ($"calendar-{b.BookingId}", "cmcalendar://add/?" + Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(new { b.Name, b.StartDate, b.EndDate })), "Add to calendar: " + b.Name)));
			}
			links.Add(("share", $"cmshare://?title={Uri.EscapeDataString(branch.Name)}&url={Uri.EscapeDataString(shareUrl)}&text={Uri.EscapeDataString("Join me at " + branch.Name)}", "Share"));
			links.Add(("qrcode", $"{site}/cmqrcode", "My card"));
			links.Add(("goback", $"{site}/cmgoback/", "Back"));
			links.Add(("logout", $"{site}/cmlogout", "Sign out"));
			links.Add(("email", $"mailto:{branch.Email}", "Email the club"));
			links.Add(("phone", $"tel:{branch.Telephone}", "Call the club"));
			links.Add(("website", branch.Website, "Club website"));
			var n = 0;
			links.AddRange(Flatten(branch.HeaderMenu).Select(i => ($"menu-{++n}", Absolute(site, i.Url), i.Name)));
			links.Add(("totop", ctx.Request.GetEncodedUrl().Split('#')[0] + "#top", "Top"));

			return Page(title, branch, who + "<ul>" + string.Concat(links.Select(l => $"<li><a id=\"{l.Id}\" href=\"{A(l.Href)}\">{E(l.Text)}</a></li>")) + "</ul>");
		}

		/// <summary>
		/// The join page (JoinOnline) or the register page (RegistrationForm), when the branch offers it.
		/// </summary>
		private static Task JoinPage(StandInServer server, HttpContext ctx, BranchData branch, int feature)
		{
			if (branch == null || !branch.AppInfo.Has(feature))
				return Html(ctx, 404, Page("Not found", branch, "<p>This club does not offer that online.</p>"));

			var site = BaseUrl(ctx.Request);
			var joining = feature == JoinOnline;
			var title = (joining ? branch.AppInfo.JoinText : branch.AppInfo.RegisterText) is string text && text.Length > 0 ? text : (joining ? "Join" : "Register");
			var other = joining
				? (branch.AppInfo.Has(RegistrationForm) ? $"<a id=\"register\" href=\"{site}/Branch.mvc/RedirectToRegister/{branch.BranchId}\">Register instead</a>" : "")
				: (branch.AppInfo.Has(JoinOnline) ? $"<a id=\"join\" href=\"{site}/Branch.mvc/RedirectToOnlineJoining/{branch.BranchId}\">Join instead</a>" : "");
			var body =
				$"<p id=\"club\">{E(branch.Name)}</p>" +
				$"<form id=\"{(joining ? "join-form" : "register-form")}\" method=\"get\" action=\"{site}/Branch.mvc/CompleteJoining/{branch.BranchId}\">" +
				"<label>Full name <input name=\"name\" /></label> <label>Mobile phone <input name=\"phone\" /></label> " +
				$"<button type=\"submit\">{E(title)}</button></form>" +
				"<ul>" +
				$"<li><a id=\"terms\" href=\"{site}/Terms.mvc/Branch/{branch.BranchId}\">Terms and conditions</a></li>" +
				$"<li>{other}</li>" +
				$"<li><a id=\"website\" href=\"{A(branch.Website)}\">Club website</a></li>" +
				$"<li><a id=\"goback\" href=\"{site}//cmgoback/\">Cancel</a></li>" +
				$"<li><a id=\"totop\" href=\"{A(ctx.Request.GetEncodedUrl().Split('#')[0])}#top\">Top</a></li>" +
				"</ul>";
			return Html(ctx, 200, Page(title + " - " + branch.Name, branch, body));
		}

		/// <summary>
		/// Creates the member from the join or register form and hands the app their registration
		/// token through the cmgoback/register-member/ link.
		/// </summary>
		private static async Task CompleteJoining(StandInServer server, HttpContext ctx, BranchData branch)
		{
			if (branch == null || !(branch.AppInfo.Has(JoinOnline) || branch.AppInfo.Has(RegistrationForm)))
			{
				await Html(ctx, 404, Page("Not found", branch, "<p>This club does not take members online.</p>"));
				return;
			}
			var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
			var name = (form?["name"].ToString() is string f && f.Length > 0 ? f : ctx.Request.Query["name"].ToString()).Trim();
			var phone = (form?["phone"].ToString() is string p && p.Length > 0 ? p : ctx.Request.Query["phone"].ToString()).Trim();
			if (name.Length == 0 || phone.Count(char.IsDigit) < 6)
			{
				await Html(ctx, 400, Page("Join " + branch.Name, branch, "<p id=\"error\">Please give your full name and mobile phone number.</p>"));
				return;
			}
			var member = server.AddMember(branch.BranchId, name, StandInServer.NormalizePhone(branch.DialCode, phone));
			ctx.Response.Redirect($"{BaseUrl(ctx.Request)}//cmgoback/register-member/{server.RegistrationToken(member)}");
		}

		private static Task Report(StandInServer server, HttpContext ctx, string name)
		{
			var session = SiteSession(server, ctx);
			if (session == null || name != "Summary")
			{
				ctx.Response.StatusCode = session == null ? 401 : 404;
				return Task.CompletedTask;
			}
			var branch = server.Branch(session.BranchId);
			var lines = new List<string> { branch.Name + " - Summary" };
			if (session.MemberId.HasValue)
			{
				var member = server.Member(session.MemberId.Value);
				lines.Add("Member: " + member.FullName);
				lines.Add("Card: " + (member.CardNumber ?? "No Card Registered"));
				lines.Add("Joined: " + member.JoinedDate?.ToString("d MMMM yyyy", CultureInfo.InvariantCulture));
			}
			else
			{
				lines.Add("User: " + server.User(session.UserId.Value).Name);
				lock (server.Sync)
					lines.Add("Members: " + server.Data.Members.Count(m => m.BranchId == branch.BranchId && !m.DeletedDate.HasValue));
			}
			lines.Add("Printed: " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + " UTC");
			ctx.Response.Headers["Content-Disposition"] = "inline; filename=\"Summary.pdf\"";
			return Send(ctx, "application/pdf", Pdf(lines));
		}

		// ---- helpers ----

		public static string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";

		/// <summary>
		/// A site-relative link ("/x") made absolute on this site; other links as they are.
		/// </summary>
		public static string Absolute(string site, string url)
		{
			return url != null && url.StartsWith("/") && !url.StartsWith("//") ? site + url : url;
		}

		/// <summary>
		/// The absolute form of a return URL when it points at this site, else null.
		/// </summary>
		private static string OnSite(HttpRequest request, string url)
		{
			if (url.StartsWith("/") && !url.StartsWith("//"))
				return BaseUrl(request) + url;
			if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
				return string.Equals(uri.Authority, request.Host.Value, StringComparison.OrdinalIgnoreCase) ? url : null;
			return url.Contains(':') ? null : BaseUrl(request) + "/" + url;
		}

		private static Session SiteSession(StandInServer server, HttpContext ctx)
		{
			return server.FindSession(ctx.Request.Cookies[CookieName]);
		}

		private static int RouteInt(HttpContext ctx, string name) => int.Parse((string)ctx.Request.RouteValues[name]);

		private static IEnumerable<MenuItemData> Flatten(IEnumerable<MenuItemData> items)
		{
			return items.SelectMany(i => new[] { i }.Concat(Flatten(i.HeaderMenuItems ?? new List<MenuItemData>())));
		}

		private static string Page(string title, BranchData branch, string body)
		{
			var style = branch == null ? "" : $" style=\"background:{branch.AppInfo.ExtWebBackgroundColor};color:{branch.AppInfo.ExtWebTextColor}\"";
			return $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{E(title)}</title></head><body{style}><h1 id=\"top\">{E(title)}</h1>{body}</body></html>";
		}

		/// <summary>
		/// Text for HTML content.
		/// </summary>
		private static string E(string text) => WebUtility.HtmlEncode(text ?? "");

		/// <summary>
		/// A link for an href: its parts are already escaped, so only quotes and angle brackets are
		/// encoded and the &amp; between query parameters stays as it is.
		/// </summary>
		private static string A(string href) => (href ?? "").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");

		private static Task Html(HttpContext ctx, int status, string html)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/html; charset=utf-8";
			return ctx.Response.WriteAsync(html);
		}

		private static Task Send(HttpContext ctx, string contentType, byte[] bytes)
		{
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength = bytes.Length;
			return ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// A one-page PDF (Helvetica, one line per entry) with a correct cross-reference table.
		/// </summary>
		private static byte[] Pdf(IList<string> lines)
		{
			var text = new StringBuilder("BT /F1 14 Tf 72 770 Td 20 TL\n");
			foreach (var line in lines)
				text.Append('(').Append((line ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
			text.Append("ET");
			var content = text.ToString();
			var latin1 = Encoding.Latin1;

			var objects = new[]
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
				"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
				$"<< /Length {latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream"
			};
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = new List<int>();
			for (var i = 0; i < objects.Length; i++)
			{
				offsets.Add(latin1.GetByteCount(pdf.ToString()));
				pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
			}
			var xref = latin1.GetByteCount(pdf.ToString());
			pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
			foreach (var offset in offsets)
				pdf.Append($"{offset:D10} 00000 n \n");
			pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
			return latin1.GetBytes(pdf.ToString());
		}

		/// <summary>
		/// A PNG filled with one "#RRGGBB" colour.
		/// </summary>
		private static byte[] Png(int width, int height, string color)
		{
			var rgb = Convert.FromHexString((color ?? "#000000").TrimStart('#').PadRight(6, '0').Substring(0, 6));
			var raw = new MemoryStream();
			for (var y = 0; y < height; y++)
			{
				raw.WriteByte(0);
				for (var x = 0; x < width; x++)
					raw.Write(rgb, 0, 3);
			}
			var compressed = new MemoryStream();
			using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				zlib.Write(raw.ToArray());

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8; // bit depth
			header[9] = 2; // RGB
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", compressed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			var length = new byte[4];
			WriteInt(length, 0, data.Length);
			png.Write(length);
			var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(typed);
			var crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32(typed));
			png.Write(crc);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint Crc32(byte[] data)
		{
			var crc = 0xFFFFFFFFu;
			foreach (var b in data)
			{
				crc ^= b;
				for (var k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return ~crc;
		}
	}
}
