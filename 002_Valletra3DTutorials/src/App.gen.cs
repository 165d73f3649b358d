/*
 * Creates the application and calls Run on an STA thread, as WPF requires; App.OnStartup executes
 * inside Run.
 */
namespace Valletra._3DTutorials {
    public partial class App {
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.STAThreadAttribute()]
        public static void Main() {
            Valletra._3DTutorials.App app = new Valletra._3DTutorials.App();
            app.Run();
        }
    }
}
