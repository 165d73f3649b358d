/*
 * Contract between the view models and the application. In the files shown, view models use it to
 * switch app modes, reach the window service to close their dialogs, read and write the shared
 * depth and rotation increments, and read the entered product key when composing redirect
 * addresses.
 */
using System;
using System.Runtime.CompilerServices;
using Valletra.Create3DPhotoViewer.Utils.UTrace;
using System.Windows.Controls;
using Valletra.Create3DPhotoViewer.Utils;
using System.Windows;
using System.Windows.Media;

using Valletra.Create3DPhotoViewer.Models;

namespace Valletra.Create3DPhotoViewer.Controller
{
    public interface IApplicationController
    {
        /// <summary>
        /// The caller passes the mode it is leaving and the mode to enter, for example
        /// TrialRunStart to ImportImage when the trial screen moves on; the current mode may be
        /// null.
        /// </summary>
        void ChangeMode(AppMode? curMode, AppMode targetMode);

        void GoToPreviousMode();

        string GetStringResource(string name);

        void OnFullScreenChanged(bool isFullScreen);

        void CloseApp();

        bool OnMenuCommand(AppMode mode, AppMenuCommands cmd);

        event EventHandler AppClosing;

        AnaglyphImageData ProjectData
        {
            get;
        }

        string LatestFolderPath
        {
            get;
            set;
        }

        string LatestSaveAsFolderPath
        {
            get;
            set;
        }

        IWindowService WindowService
        {
            get;
        }

        int ImgDepthIncrement
        {
            get;
            set;
        }

        double ImgRotationalIncrement
        {
            get;
            set;
        }

        ImageSource PreviewImgSrc
        {
            get;
            set;
        }

        string EnteredProductKey
        {
            get;
            set;
        }
    }
}
