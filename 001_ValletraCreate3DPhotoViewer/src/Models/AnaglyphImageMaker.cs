/*
 * Holds one shared IAnaglyph. It is made as an AnaglyphClass on the first read of SingleInstance,
 * and every later read returns that same object.
 */
using AnaglyphMaker;

namespace Valletra.Create3DPhotoViewer.Models
{
    public class AnaglyphImageMaker
    {
        #region Singleton Pattern

        /// <summary>
        /// Private, so the class itself is never instantiated; only its static property is used.
        /// </summary>
        private AnaglyphImageMaker()
        {
        }

        private static IAnaglyph _SingleInstance = null;
        public static IAnaglyph SingleInstance
        {
            get
            {
                if (_SingleInstance == null)
                {
                    _SingleInstance = new AnaglyphClass();
                }
                return _SingleInstance;
            }
        }

        #endregion
    }
}
