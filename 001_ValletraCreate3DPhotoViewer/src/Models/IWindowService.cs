/*
 * Opens, closes and queries windows and dialogs by name string; view models here close dialogs by
 * passing a DialogBoxType name.
 */
using Valletra.Create3DPhotoViewer.ViewModels;

namespace Valletra.Create3DPhotoViewer.Models
{
    public interface IWindowService
    {
        bool IsShowing(string winName);  
        bool? ShowDialog(string winName);
        bool? ShowDialog(string winName, BaseViewModel vm);
        void CloseDialog(string winName);
        void CloseDialog(string winName, bool? result);
        void ShowWindow(string winName);
        void CloseWindow(string winName);
    }
}
