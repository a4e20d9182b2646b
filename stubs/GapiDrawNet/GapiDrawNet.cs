// Stand-in for the GapiDrawNet graphics library, which no registry serves: a plain replacement
// on Windows Forms and System.Drawing, written from the two Fenbelia programs, with only the
// members that they call.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace GapiDrawNet
{
    public class GapiDraw
    {
    }

    public enum GapiDisplayMode
    {
        Portrait,
        Landscape
    }

    [Flags]
    public enum BltOptions
    {
        BLT_KEYSRC = 1,
        BLT_ROTATIONEX = 2
    }

    [Flags]
    public enum BltFastOptions
    {
        BLTFAST_KEYSRC = 1
    }

    public enum DrawTextOptions
    {
        TEXT_LEFT,
        TEXT_CENTER,
        CenterTop
    }

    public enum FillRectOptions
    {
        Clear
    }

    public struct GDRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public GDRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public struct GDBLTFX
    {
        public int dwRotationAngle;
        public int dwRotationScale;
    }

    public static class KeyList
    {
        public const int vkUp = (int)Keys.Up;
        public const int vkDown = (int)Keys.Down;
        public const int vkLeft = (int)Keys.Left;
        public const int vkRight = (int)Keys.Right;
        /// <summary>
        /// In this stub, vkA and vkB are the keyboard keys 1 and 2. GapiDraw instead takes them
        /// from the device's own hardware buttons.
        /// </summary>
        public const int vkA = (int)Keys.D1;
        public const int vkB = (int)Keys.D2;
    }

    public static class GapiUtility
    {
        // Packs like the Windows RGB macro: red in the low byte.
        public static int RGB(int red, int green, int blue) => red | (green << 8) | (blue << 16);

        public static bool IsLeftButton(MouseButtons button) => button == MouseButtons.Left;

        internal static Color ToColor(int color, int alpha = 255) => Color.FromArgb(alpha, color & 0xff, (color >> 8) & 0xff, (color >> 16) & 0xff);

        internal static string PathOf(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
    }

    public class GapiBitmapFont
    {
        private static readonly Graphics m_measure = Graphics.FromImage(new Bitmap(1, 1));
        internal Font m_font;

        public GapiBitmapFont(GapiDraw draw)
        {
        }

        // The font's pixel height; the placeholder image has no glyphs, so a System.Drawing font
        // of that height draws the text.
        public int Height => (int)m_font.Size;

        public int GetHeight() => Height;

        public void CreateFontSimple(string file)
        {
            using (Image image = Image.FromFile(GapiUtility.PathOf(file)))
            {
                m_font = new Font(FontFamily.GenericSansSerif, image.Height, GraphicsUnit.Pixel);
            }
        }

        internal int TextWidth(string text) => (int)m_measure.MeasureString(text, m_font, PointF.Empty, StringFormat.GenericTypographic).Width;
    }

    public class GapiSurface
    {
        internal Bitmap m_bitmap;
        private readonly ImageAttributes m_colorKey = new ImageAttributes();

        public GapiSurface(GapiDraw draw)
        {
        }

        public int Width => m_bitmap.Width;

        public int Height => m_bitmap.Height;

        public int GetWidth() => Width;

        public int GetHeight() => Height;

        public void CreateSurface(string file)
        {
            using (Image image = Image.FromFile(GapiUtility.PathOf(file)))
            {
                m_bitmap = new Bitmap(image);
            }
        }

        internal void CreateSurface(int width, int height)
        {
            m_bitmap = new Bitmap(width, height);
        }

        public void SetColorKeyFromBottomLeftCorner()
        {
            Color key = m_bitmap.GetPixel(0, m_bitmap.Height - 1);
            m_colorKey.SetColorKey(key, key);
        }

        public void FillRect(int color)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            {
                g.Clear(GapiUtility.ToColor(color));
            }
        }

        public void FillRect(int color, FillRectOptions options)
        {
            FillRect(color);
        }

        // Blends the colour over what is there: an opacity of 255 covers it, 128 is about half.
        public void FillRect(ref GDRect rect, int color, int opacity)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            using (Brush brush = new SolidBrush(GapiUtility.ToColor(color, opacity)))
            {
                g.FillRectangle(brush, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
            }
        }

        public void DrawRect(ref GDRect rect, int color)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            using (Pen pen = new Pen(GapiUtility.ToColor(color)))
            {
                g.DrawRectangle(pen, rect.Left, rect.Top, rect.Right - rect.Left - 1, rect.Bottom - rect.Top - 1);
            }
        }

        public void DrawLine(int x1, int y1, int x2, int y2, int color)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            using (Pen pen = new Pen(GapiUtility.ToColor(color)))
            {
                g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        public void SetPixel(int x, int y, int color)
        {
            m_bitmap.SetPixel(x, y, GapiUtility.ToColor(color));
        }

        // White text; TEXT_LEFT starts it at x, the other options centre it on x. y is its top.
        public void DrawText(int x, int y, string text, GapiBitmapFont font, DrawTextOptions options)
        {
            if (options != DrawTextOptions.TEXT_LEFT)
            {
                x -= font.TextWidth(text) / 2;
            }
            using (Graphics g = Graphics.FromImage(m_bitmap))
            {
                g.DrawString(text, font.m_font, Brushes.White, x, y, StringFormat.GenericTypographic);
            }
        }

        // BLT_ROTATIONEX turns the source by dwRotationAngle hundredths of a degree and scales it
        // by dwRotationScale per cent, centred on this surface.
        public void Blt(GapiSurface source, BltOptions options, ref GDBLTFX fx)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            {
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.TranslateTransform(Width / 2f, Height / 2f);
                if ((options & BltOptions.BLT_ROTATIONEX) != 0)
                {
                    g.RotateTransform(fx.dwRotationAngle / 100f);
                    g.ScaleTransform(fx.dwRotationScale / 100f, fx.dwRotationScale / 100f);
                }
                source.DrawOn(g, -source.Width / 2, -source.Height / 2, (options & BltOptions.BLT_KEYSRC) != 0);
            }
        }

        public void BltFast(int x, int y, GapiSurface source, BltFastOptions options)
        {
            using (Graphics g = Graphics.FromImage(m_bitmap))
            {
                source.DrawOn(g, x, y, (options & BltFastOptions.BLTFAST_KEYSRC) != 0);
            }
        }

        // A keyed draw leaves out the pixels of the colour key.
        private void DrawOn(Graphics g, int x, int y, bool keyed)
        {
            g.DrawImage(m_bitmap, new Rectangle(x, y, Width, Height), 0, 0, Width, Height,
                GraphicsUnit.Pixel, keyed ? m_colorKey : null);
        }
    }

    public class GapiDisplay
    {
        private readonly GapiBitmapFont m_systemFont = new GapiBitmapFont(null)
        {
            m_font = new Font(FontFamily.GenericSansSerif, 8, GraphicsUnit.Pixel)
        };

        /// <summary>
        /// The display always starts at 240 by 320 here, while GapiDraw reports the size of the
        /// device's screen.
        /// </summary>
        public int Width { get; internal set; } = 240;

        public int Height { get; internal set; } = 320;

        public GapiDisplayMode Mode { get; internal set; }

        public int GetWidth() => Width;

        public int GetTextWidth(string text) => m_systemFont.TextWidth(text);

        public GapiBitmapFont GetSystemFontPtr() => m_systemFont;

        /// <summary>
        /// This stub returns the same font as GetSystemFontPtr, so text drawn with it has no
        /// border, unlike GapiDraw's separate bordered system font.
        /// </summary>
        public GapiBitmapFont GetSystemFontBorderPtr() => m_systemFont;
    }

    // Frame time and rate, measured between the frame loop's real frames.
    public class GapiTimer
    {
        private readonly Stopwatch m_watch = new Stopwatch();
        private double m_frameTime;

        internal void NextFrame()
        {
            if (m_watch.IsRunning)
            {
                m_frameTime = m_watch.Elapsed.TotalMilliseconds;
            }
            m_watch.Restart();
        }

        public double GetActualFrameTimeMS() => m_frameTime;

        public double GetActualFrameRate() => m_frameTime > 0 ? 1000 / m_frameTime : 0;
    }

    public class GapiApplication
    {
        private const int FrameInterval = 15;
        private Form m_window;
        private System.Windows.Forms.Timer m_frameTimer;
        protected GapiDisplay gapiDisplay = new GapiDisplay();

        public GapiApplication() : this(new GapiDraw())
        {
        }

        public GapiApplication(GapiDraw draw)
        {
            GapiDraw = draw;
            BackBuffer = new GapiSurface(draw);
            BackBuffer.CreateSurface(gapiDisplay.Width, gapiDisplay.Height);
        }

        public string Title { get; set; }

        protected GapiDraw GapiDraw { get; private set; }

        protected GapiSurface BackBuffer { get; private set; }

        protected GapiTimer Timer { get; } = new GapiTimer();

        // Opens the window, then shows a frame every FrameInterval ms until the window closes.
        public void Run()
        {
            m_window = new Form();
            m_window.Text = Title;
            m_window.KeyDown += (sender, e) => KeyDown(e);
            m_window.KeyUp += (sender, e) => KeyUp(e);
            m_window.MouseDown += (sender, e) => StylusDown(e.Location, e);
            m_window.MouseUp += (sender, e) => StylusUp(e.Location, e);
            m_window.MouseMove += (sender, e) => StylusMove(e.Location, e);
            FitWindow();
            CreateSurfaces(gapiDisplay);
            m_frameTimer = new System.Windows.Forms.Timer();
            m_frameTimer.Interval = FrameInterval;
            m_frameTimer.Tick += (sender, e) =>
            {
                Timer.NextFrame();
                ProcessNextFrame(Timer.GetActualFrameTimeMS() > FrameInterval);
                m_window.Invalidate();
            };
            m_frameTimer.Start();
            Application.Run(m_window);
            Dispose();
        }

        public virtual void Dispose()
        {
            m_frameTimer.Dispose();
        }

        protected void Shutdown()
        {
            m_window.Close();
        }

        protected void Minimize()
        {
            m_window.WindowState = FormWindowState.Minimized;
        }

        // Switches between portrait and landscape; the back buffer and the window follow, and
        // the surfaces are made again for the new size.
        protected void RotateDisplay()
        {
            int width = gapiDisplay.Width;
            gapiDisplay.Width = gapiDisplay.Height;
            gapiDisplay.Height = width;
            gapiDisplay.Mode = gapiDisplay.Mode == GapiDisplayMode.Portrait ? GapiDisplayMode.Landscape : GapiDisplayMode.Portrait;
            BackBuffer.CreateSurface(gapiDisplay.Width, gapiDisplay.Height);
            FitWindow();
            CreateSurfaces(gapiDisplay);
        }

        protected virtual void CreateSurfaces(GapiDisplay gapiDisplay)
        {
        }

        protected virtual void ProcessNextFrame(bool frameOverflow)
        {
        }

        protected virtual void KeyDown(KeyEventArgs e)
        {
        }

        protected virtual void KeyUp(KeyEventArgs e)
        {
        }

        protected virtual void StylusDown(Point p, MouseEventArgs e)
        {
        }

        protected virtual void StylusUp(Point p, MouseEventArgs e)
        {
        }

        protected virtual void StylusMove(Point p, MouseEventArgs e)
        {
        }

        // The window's client area is the display, and its background the back buffer.
        private void FitWindow()
        {
            m_window.ClientSize = new Size(gapiDisplay.Width, gapiDisplay.Height);
            m_window.BackgroundImage = BackBuffer.m_bitmap;
        }
    }
}
