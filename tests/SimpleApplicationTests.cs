/*
 * Tests SimpleApplication through SimpleProbe in two ways. Some tests call its frame handler
 * directly and read pixels from the 240 by 320 back buffer. Others run the real window loop with
 * Harness.Run, whose script taps or presses keys on chosen ticks. The run tests judge the result
 * by the tick on which Run returned, because Harness.Run forces an end at tick 100 if the program
 * never closes itself.
 */
using System.Drawing;
using System.Windows.Forms;
using GapiDrawNet;
using Xunit;

namespace Fenbelia.Tests
{
    public class SimpleApplicationTests
    {
        /// <summary>
        /// This background colour is expected both in open background and where the taskbar's key
        /// colour lets the background show through.
        /// </summary>
        private static readonly int Grey = Color.FromArgb(128, 128, 128).ToArgb();

        [Fact]
        public void FrameShowsBackgroundTurningKeyedImageBandAndTaskbar()
        {
            SimpleProbe app = new SimpleProbe();
            app.Frame();
            // The clone is needed because Screen is the single back buffer bitmap that the next
            // frame redraws in place. Without the copy, both names would hold the second frame.
            Bitmap first = (Bitmap)app.Screen.Clone();
            app.Frame();
            Bitmap second = app.Screen;
            Rectangle all = new Rectangle(0, 0, 240, 320);

            Assert.Equal(Grey, second.GetPixel(5, 60).ToArgb());
            // The image: its colour shows, it moves between frames above the band, and its key
            // colour (magenta) is left out.
            Assert.True(Harness.Count(all, (x, y) => second.GetPixel(x, y) == Color.FromArgb(60, 140, 220)) > 100);
            Assert.True(Harness.Count(new Rectangle(0, 0, 240, 130), (x, y) => first.GetPixel(x, y) != second.GetPixel(x, y)) > 0);
            Assert.Equal(0, Harness.Count(all, (x, y) => Magenta(second.GetPixel(x, y))));
            // The centre band darkens the background by half.
            Assert.InRange(second.GetPixel(5, 140).R, 60, 68);
            // The taskbar at the top right: minimize and close squares, its keyed corner.
            Assert.Equal(Color.FromArgb(70, 110, 160).ToArgb(), second.GetPixel(240 - 60, 12).ToArgb());
            Assert.Equal(Color.FromArgb(190, 50, 50).ToArgb(), second.GetPixel(239, 12).ToArgb());
            Assert.Equal(Grey, second.GetPixel(240 - 72, 23).ToArgb());

            // This also counts pixels that are only near magenta, with red and blue each more than
            // 60 above green, so blended edges of the key colour fail the test as well.
            bool Magenta(Color c)
            {
                return c.R - c.G > 60 && c.B - c.G > 60;
            }
        }

        [Fact]
        public void TapOnRotateTurnsDisplayAndMovesButtonsToNewEdge()
        {
            SimpleProbe app = new SimpleProbe();
            GapiDisplayMode turned = GapiDisplayMode.Portrait;
            int ended = Harness.Run(app, tick =>
            {
                if (tick == 1)
                {
                    // In portrait, this tap lands 36 pixels in from the right edge of the 240-wide
                    // display.
                    app.Tap(240 - 36, 12);
                }
                else if (tick == 2)
                {
                    turned = app.Mode;
                    // Close now sits at the landscape right edge.
                    app.Tap(320 - 12, 12);
                }
            });

            Assert.Equal(GapiDisplayMode.Landscape, turned);
            // A close tap at tick 2 should end Run within a few ticks. An end at tick 100 would
            // mean the tap missed.
            Assert.InRange(ended, 2, 5);
        }

        [Fact]
        public void KeyOneEndsRunAndOtherKeysDoNot()
        {
            SimpleProbe app = new SimpleProbe();
            int ended = Harness.Run(app, tick =>
            {
                if (tick == 1)
                {
                    app.Press(Keys.D2);
                }
                else if (tick == 5)
                {
                    // Keys.D1 is KeyList.vkA. The earlier D2 (vkB) press must not end the run, so
                    // the end has to fall on tick 5 or shortly after.
                    app.Press(Keys.D1);
                }
            });

            Assert.InRange(ended, 5, 8);
        }
    }
}
