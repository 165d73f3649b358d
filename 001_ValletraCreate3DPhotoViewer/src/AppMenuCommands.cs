namespace Valletra.Create3DPhotoViewer
{
    /// <summary>
    /// Menu actions passed to OnMenuCommand together with the current mode.
    /// </summary>
    public enum AppMenuCommands 
    {
        OpenCommonImage, //Open a common image file
        OpenMPOImage,
        OpenJPSImage,
        OpenSidebySideImage,
        OpenOverUnderImage,
        Open2DImage,

        SaveImage,
        Preference,
        Help,
        Tutorial, //View the Help topics
        CheckForUpdate,
        OnlineRegistration, //Register product online
        SendFeedback, //Send feedback to Valletra
        /// <summary>
        /// Name as used by callers; keep it as is.
        /// </summary>
        PurseInfo, //Purchase Valletra products online
        Buy3DGlasses,// Purchase 3D Glasses link
        About, //Show About box
        Promotion //Show the promotion window
    } 
}
