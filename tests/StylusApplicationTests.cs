using System.Drawing;
using Xunit;

namespace Fenbelia.Tests
{
    public class StylusApplicationTests
    {
        [Fact]
        public void FrameIsClearedAndShowsText()
        {
            StylusProbe app = new StylusProbe();
            app.Frame();

            Assert.Equal(Color.Black.ToArgb(), app.Screen.GetPixel(0, 0).ToArgb());
            Assert.True(Pixels.Count(new Rectangle(0, 160, 240, 12), (x, y) => Pixels.White(app.Screen.GetPixel(x, y))) > 20);
        }
    }
}
