// Stand-in for ServiceStack's PCL HttpUtility (ServiceStack.Pcl): query string parsing, handed on to
// System.Web.HttpUtility.
using System.Collections.Specialized;

namespace ServiceStack.Pcl
{
	public static class HttpUtility
	{
		public static NameValueCollection ParseQueryString(string query)
		{
			return System.Web.HttpUtility.ParseQueryString(query);
		}
	}
}
