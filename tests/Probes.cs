using System;
using System.Drawing;
using System.Windows.Forms;
using GapiDrawNet;

namespace Fenbelia.Tests
{
    // Reach the programs' protected handlers and their back buffer.
    internal class SimpleProbe : SimpleApplication
    {
        public SimpleProbe() : base(new GapiDraw())
        {
            CreateSurfaces(gapiDisplay);
        }

        public Bitmap Screen => BackBuffer.m_bitmap;

        public GapiDisplayMode Mode => gapiDisplay.Mode;

        public void Frame() => ProcessNextFrame(false);

        public void Tap(int x, int y) => StylusDown(new Point(x, y), new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

        public void Press(Keys key) => KeyDown(new KeyEventArgs(key));
    }

    internal class StylusProbe : StylusApplication
    {
        public Bitmap Screen => BackBuffer.m_bitmap;

        public GapiDisplayMode Mode => gapiDisplay.Mode;

        public void Frame() => ProcessNextFrame(false);

        public void Tap(int x, int y, MouseButtons button) => StylusDown(new Point(x, y), new MouseEventArgs(button, 1, x, y, 0));

        public void Release(Keys key) => KeyUp(new KeyEventArgs(key));

        public void Press(Keys key) => KeyDown(new KeyEventArgs(key));
    }

    internal static class Harness
    {
        // Runs the application, calling script with each tick's number every 20 ms inside its
        // window's loop, and returns the tick that Run ended on. A run still going at tick 100
        // is ended, so that a job which fails to end it fails its test instead of hanging.
        public static int Run(GapiApplication app, Action<int> script)
        {
            int ticks = 0;
            using (Timer timer = new Timer())
            {
                timer.Interval = 20;
                timer.Tick += (sender, e) =>
                {
                    script(++ticks);
                    if (ticks == 100)
                    {
                        Application.Exit();
                    }
                };
                timer.Start();
                app.Run();
            }
            return ticks;
        }

        public static int Count(Rectangle area, Func<int, int, bool> match)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    if (match(x, y))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public static int WhitePixels(Bitmap bitmap, Rectangle area)
        {
            return Count(area, (x, y) =>
            {
                Color c = bitmap.GetPixel(x, y);
                return c.R > 128 && c.G > 128 && c.B > 128;
            });
        }
    }
}
