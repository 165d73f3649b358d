/*
 * Declares what a splash screen exposes: a start notification, build text, an image path and two
 * display-time values.
 */
namespace Valletra.Create3DPhotoViewer.Models
{
    public interface ISplash
    {
        void SplashStarted();
        string BuildInfo
        {
            get;
        }

        string ImagePath
        {
            get;
        }

        long MinDisplayTime
        {
            get;
            set;
        }

        long RemainingDisplayTime
        {
            get;
        }
    }
}
