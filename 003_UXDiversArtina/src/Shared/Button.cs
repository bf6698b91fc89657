namespace UXDivers.Artina.Shared
{
	/// <summary>
	/// The kit's button; pages name it so the kit's button styles can target it.
	/// </summary>
	public class Button : Xamarin.Forms.Button
	{
	}
}
