/*
 * Groups string constants for assembly metadata; because they are const, their values are copied
 * into any referencing code at compile time.
 */
using System.Reflection;

namespace UXDivers.Artina
{
	public static class AssemblyGlobal
	{
		public const string Company    = "UXDivers";
		public const string ProductLine = "Artina";

		public const string Year = "2016";

		public const string AssemblyVersion = "1.5.0.*";
		public const string Copyright = "UXDivers - 2016";

		public const string Configuration = "Unkown";

	}
}
