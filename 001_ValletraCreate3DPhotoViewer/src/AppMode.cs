namespace Valletra.Create3DPhotoViewer
{
    //Define the working state of current Window
    public enum AppMode
    {
        /// <summary>
        /// Working states of the main window, passed to ChangeMode.
        /// </summary>
        InvalidMode,    //No mode yet; the default of NavViewManager.CurrentMode.
        General,        //Still General mode.
        ImportImage,    //Splash mode
        EditImage,    // Output mode
        FirstRunStart,  //first launch register window
        TrialRunStart,  //_trial launch register window
    }
}
