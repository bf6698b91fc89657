/*
 * Declares services that platform code supplies: the app identifier, opening a document from a
 * stream, camera and calendar permission checks and requests, and sharing a URL.
 */
using System.IO;
using System.Threading.Tasks;

namespace BrameTix.Mobile.Interfaces
{
    public interface INativeService
    {
        string GetAppIdentifier();

        void OpenDocument(string path, Stream stream);

        Task<bool> CameraPermissionGranted();

        Task<bool> RequestCameraPermission();

        Task<bool> CalendarReadPermissionGranted();

        Task<bool> CalendarWritePermissionGranted();

        Task<bool> RequestCalendarReadPermission();

        Task<bool> RequestCalendarWritePermission();

        Task LaunchShare(string url);
    }
}
