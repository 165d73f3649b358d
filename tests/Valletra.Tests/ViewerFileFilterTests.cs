using System.Linq;
using Valletra.Create3DPhotoViewer.Properties;
using Xunit;

namespace Valletra.Tests
{
    /// <summary>
    /// The file dialogs' filters, whose FilterIndex the import step reads as a layout and the save
    /// step as a format.
    /// </summary>
    [Collection(ProgramCollection.Name)]
    public class ViewerFileFilterTests
    {
        [Fact]
        public void SaveFilterListsTheSevenFormatsAndImportFilterTheFourLayoutsInOrder()
        {
            // Jpg, Bmp, Png, Jps, side by side, over/under and MPO, as SavedImageFormat counts them.
            Assert.Equal(new[] { "*.jpg", "*.bmp", "*.png", "*.jps", "*.jpg", "*.jpg", "*.mpo" }, Patterns(Resources.PreviewImg_ImageFilter));
            // Pair or stereo file, side by side, over/under and 2D.
            Assert.Equal(new[] { Patterns(Resources.ImportImg_AllImageFilter)[0], Patterns(Resources.ImportImg_SidebySideImageFilter)[0],
                Patterns(Resources.ImportImg_OverUnderImageFilter)[0], Patterns(Resources.ImportImg_2DImageFilter)[0] },
                Patterns(Resources.ImportImg_AllImageFilter));
        }

        private static string[] Patterns(string filter)
        {
            return filter.Split('|').Where((part, i) => i % 2 == 1).ToArray();
        }
    }
}
