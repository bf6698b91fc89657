// Stand-in for AndroidX.Core.Content.FileProvider: shares the app's files as content:// URIs
// (content://{authority}/{root name}/{path}) under the roots its paths resource declares
// (files-path: the app's files folder, which Xamarin.Android makes HOME; cache-path: its cache,
// which it makes TMPDIR). The resource "@xml/name" is read from Resources/xml/name.xml beside the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Uri = Android.Net.Uri;

namespace AndroidX.Core.Content
{
	public class FileProvider : ContentProvider
	{
		private List<(string Name, string Folder)> roots;

		public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			var provider = Android.Device.Provider(authority) as FileProvider
				?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
			var path = System.IO.Path.GetFullPath(file.Path);
			var root = provider.Roots().Where(r => path == r.Folder || path.StartsWith(r.Folder + "/"))
				.OrderByDescending(r => r.Folder.Length).FirstOrDefault();
			if (root.Name == null)
			{
				throw new ArgumentException("Failed to find configured root that contains " + path);
			}

			var relative = path.Substring(root.Folder.Length).TrimStart('/');
			return Uri.Parse("content://" + Uri.Encode(authority) + "/" + Uri.Encode(root.Name) + "/" + Uri.Encode(relative, "/"));
		}

		/// <summary>
		/// Opens the file a URI from GetUriForFile names, for reading.
		/// </summary>
		public override ParcelFileDescriptor OpenFile(Uri uri, string mode)
		{
			var path = uri.Path ?? "";
			var slash = path.IndexOf('/', 1);
			var name = slash < 0 ? path.TrimStart('/') : path.Substring(1, slash - 1);
			var root = Roots().FirstOrDefault(r => r.Name == name);
			if (root.Name == null || slash < 0)
			{
				throw new ArgumentException("Unable to find configured root for " + uri);
			}

			var file = System.IO.Path.GetFullPath(System.IO.Path.Combine(root.Folder, path.Substring(slash + 1)));
			if (!file.StartsWith(root.Folder + "/"))
			{
				throw new UnauthorizedAccessException("Resolved path jumped beyond configured root");
			}

			return ParcelFileDescriptor.Open(file);
		}

		private List<(string Name, string Folder)> Roots()
		{
			if (roots != null)
			{
				return roots;
			}

			var resource = GetType().GetCustomAttributes<MetaDataAttribute>()
				.FirstOrDefault(m => m.Name == "android.support.FILE_PROVIDER_PATHS")?.Resource
				?? throw new ArgumentException("Missing android.support.FILE_PROVIDER_PATHS meta-data");
			var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "xml", resource.Substring("@xml/".Length) + ".xml");
			var found = new List<(string, string)>();
			foreach (var element in XDocument.Load(file).Root.Elements())
			{
				// Only files-path and cache-path roots count in this stub; AndroidX also reads
				// external-path, external-files-path and external-cache-path, which are skipped
				// here.
				var folder = element.Name.LocalName == "files-path" ? Android.Phone.FilesDirectory
					: element.Name.LocalName == "cache-path" ? System.IO.Path.GetTempPath()
					: null;
				if (folder != null)
				{
					var full = System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, (string)element.Attribute("path") ?? ""));
					found.Add(((string)element.Attribute("name"), full.TrimEnd('/')));
				}
			}

			return roots = found;
		}
	}
}
