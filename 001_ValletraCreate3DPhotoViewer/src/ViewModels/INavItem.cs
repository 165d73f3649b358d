/*
 * Lets a navigated view model react to being activated or deactivated.
 */
namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public interface INavItem
    {
        void Activated();
        void Deactivated();
    }
}
