// Stand-in for the Android SDK's Android.Net.Uri: an immutable URI parsed as Android parses it
// (scheme:[//authority]path[?query][#fragment]), with its builder and query parameters.
using System;
using System.Text;

namespace Android.Net
{
	/// <summary>
	/// Reads the text in the order fragment, scheme, query, authority, path, keeping each part
	/// encoded; Builder reassembles those parts into new text and parses it again.
	/// </summary>
	public class Uri
	{
		private readonly string text;

		private Uri(string text)
		{
			this.text = text;
			var rest = text;
			var hash = rest.IndexOf('#');
			if (hash >= 0)
			{
				EncodedFragment = rest.Substring(hash + 1);
				rest = rest.Substring(0, hash);
			}

			var colon = rest.IndexOf(':');
			if (colon > 0 && rest.IndexOfAny(new[] { '/', '?' }) is var stop && (stop < 0 || colon < stop))
			{
				Scheme = rest.Substring(0, colon);
				rest = rest.Substring(colon + 1);
			}

			// Unlike Android, a URI whose part after the scheme does not start with '/', such as
			// mailto:, is still split into path and query here; Android treats it as opaque,
			// giving a null path and throwing on GetQueryParameter.
			var question = rest.IndexOf('?');
			if (question >= 0)
			{
				EncodedQuery = rest.Substring(question + 1);
				rest = rest.Substring(0, question);
			}

			if (rest.StartsWith("//"))
			{
				var slash = rest.IndexOf('/', 2);
				EncodedAuthority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
				rest = slash < 0 ? "" : rest.Substring(slash);
			}

			EncodedPath = rest;
		}

		public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

		public string Scheme { get; }

		internal string EncodedAuthority { get; }

		internal string Authority => Decode(EncodedAuthority);

		/// <summary>
		/// The authority without user information and port, or null.
		/// </summary>
		public string Host => Authority?.Substring(Authority.LastIndexOf('@') + 1).Split(':')[0];

		internal string EncodedPath { get; }

		public string Path => Decode(EncodedPath);

		internal string EncodedQuery { get; }

		internal string EncodedFragment { get; }

		/// <summary>
		/// The decoded value of the first query parameter with that name ('+' reads as a space),
		/// or null.
		/// </summary>
		public string GetQueryParameter(string key)
		{
			if (EncodedQuery == null)
			{
				return null;
			}

			foreach (var pair in EncodedQuery.Split('&'))
			{
				var equals = pair.IndexOf('=');
				var name = equals < 0 ? pair : pair.Substring(0, equals);
				if (Decode(name) == key)
				{
					return equals < 0 ? "" : Decode(pair.Substring(equals + 1).Replace('+', ' '));
				}
			}

			return null;
		}

		public Builder BuildUpon() => new Builder(this);

		public override string ToString() => text;

		public override bool Equals(object obj) => obj is Uri other && other.text == text;

		public override int GetHashCode() => text.GetHashCode();

		private static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

		/// <summary>
		/// Encodes as Android's Uri.encode: all but letters, digits and "_-!.~'()*", and any
		/// characters allowed.
		/// </summary>
		internal static string Encode(string s, string allow = "")
		{
			var result = new StringBuilder();
			foreach (var b in Encoding.UTF8.GetBytes(s))
			{
				var c = (char)b;
				if (b < 128 && (char.IsLetterOrDigit(c) || "_-!.~'()*".IndexOf(c) >= 0 || allow.IndexOf(c) >= 0))
				{
					result.Append(c);
				}
				else
				{
					result.Append('%').Append(b.ToString("X2"));
				}
			}

			return result.ToString();
		}

		public class Builder
		{
			private readonly string scheme;
			private readonly string authority;
			private readonly string path;
			private readonly string fragment;
			private string query;

			internal Builder(Uri uri)
			{
				scheme = uri.Scheme;
				authority = uri.EncodedAuthority;
				path = uri.EncodedPath;
				query = uri.EncodedQuery;
				fragment = uri.EncodedFragment;
			}

			public Builder AppendQueryParameter(string key, string value)
			{
				var pair = Encode(key) + "=" + Encode(value);
				query = string.IsNullOrEmpty(query) ? pair : query + "&" + pair;
				return this;
			}

			public Uri Build()
			{
				var text = new StringBuilder();
				if (scheme != null)
				{
					text.Append(scheme).Append(':');
				}

				if (authority != null)
				{
					text.Append("//").Append(authority);
				}

				text.Append(path);
				if (query != null)
				{
					text.Append('?').Append(query);
				}

				if (fragment != null)
				{
					text.Append('#').Append(fragment);
				}

				return new Uri(text.ToString());
			}
		}
	}
}
