/*
 * A read-only name and URL pair exposed by each implementing menu entry.
 */
namespace BrameTix.Mobile.ViewModel.MainMenu
{
    public interface IMenuItem
    {
        string Name { get; }
        string Url { get; }
    }
}
