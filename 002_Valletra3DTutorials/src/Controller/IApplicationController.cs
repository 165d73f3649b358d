namespace Valletra._3DTutorials.Controller
{
    /// <summary>
    /// The tutorial page to show; stored as its number in the RequiredCategory setting.
    /// </summary>
    public enum TutorialCategory
    {
        /// <summary>
        /// The stored default; shown as the photo page.
        /// </summary>
        None = 0,
        Photo,
        Video,
        PhotoAnyway,
        VideoAnyway
    }

    /// <summary>
    /// What the main window asks of the application.
    /// </summary>
    public interface IApplicationController
    {
        /// <summary>
        /// The category that the latest launch asked for.
        /// </summary>
        TutorialCategory RequiredCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the user's choices when the main window closes.
        /// </summary>
        void OnMainWindowClosing();
    }
}
