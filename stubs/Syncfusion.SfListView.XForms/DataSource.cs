// Stand-in for Syncfusion.DataSource (package not served here): the collection an SfListView shows.
using System.Collections;

namespace Syncfusion.DataSource
{
	public class DataSource
	{
		public IEnumerable Source { get; set; }
	}
}
