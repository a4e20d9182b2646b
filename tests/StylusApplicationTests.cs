/*
 * Tests StylusApplication through StylusProbe. Single frames are rendered directly to check the
 * black clear, the text lines and the red crosshair left by a tap. One run under Harness.Run
 * checks that releasing key 1 turns the display to landscape and releasing key 2 ends the loop.
 */
using System.Drawing;
using System.Windows.Forms;
using GapiDrawNet;
using Xunit;

namespace Fenbelia.Tests
{
    public class StylusApplicationTests
    {
        private static readonly int Red = Color.FromArgb(255, 0, 0).ToArgb();

        [Fact]
        public void FrameIsClearedAndShowsText()
        {
            StylusProbe app = new StylusProbe();
            app.Frame();

            Assert.Equal(Color.Black.ToArgb(), app.Screen.GetPixel(0, 0).ToArgb());
            // The text starts on the row at y 160, half the portrait height. It counts as shown
            // when more than 20 pixels in that 12-pixel band are light.
            Assert.True(Harness.WhitePixels(app.Screen, new Rectangle(0, 160, 240, 12)) > 20);
        }

        [Fact]
        public void HeldArrowKeyChangesKeysLineUntilReleased()
        {
            StylusProbe app = new StylusProbe();
            int none = LitKeysLine();
            app.Press(Keys.Up);
            int held = LitKeysLine();
            app.Release(Keys.Up);
            int released = LitKeysLine();

            Assert.True(held > none);
            Assert.Equal(none, released);

            // The keys line sits 24 pixels below the first text line. Each count renders a fresh
            // frame first, so it reflects the key state at that moment.
            int LitKeysLine()
            {
                app.Frame();
                return Harness.WhitePixels(app.Screen, new Rectangle(0, 160 + 24, 240, 12));
            }
        }

        [Fact]
        public void OnlyLeftButtonStylusDrawsCrosshairThroughItsPoint()
        {
            StylusProbe app = new StylusProbe();
            app.Tap(50, 60, MouseButtons.Right);
            app.Frame();
            // (50, 5) lies on the column that a crosshair at x 50 would cover, so no red there
            // shows the right-button tap was ignored.
            Assert.NotEqual(Red, app.Screen.GetPixel(50, 5).ToArgb());

            app.Tap(50, 60, MouseButtons.Left);
            app.Frame();
            // The vertical line through x 50 and the horizontal line through y 60 both have to
            // reach near the edges.
            Assert.Equal(Red, app.Screen.GetPixel(50, 5).ToArgb());
            Assert.Equal(Red, app.Screen.GetPixel(5, 60).ToArgb());
        }

        [Fact]
        public void KeyOneReleasedRotatesAndKeyTwoReleasedEndsRun()
        {
            StylusProbe app = new StylusProbe();
            GapiDisplayMode turned = GapiDisplayMode.Portrait;
            int ended = Harness.Run(app, tick =>
            {
                if (tick == 1)
                {
                    // These keys act on release, so KeyUp alone, with no KeyDown, must rotate the
                    // display and end the run.
                    app.Release(Keys.D1);
                }
                else if (tick == 2)
                {
                    turned = app.Mode;
                    app.Release(Keys.D2);
                }
            });

            Assert.Equal(GapiDisplayMode.Landscape, turned);
            Assert.InRange(ended, 2, 5);
        }
    }
}
