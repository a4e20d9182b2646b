/*
 * Runs a GapiDraw.Net demo whose Main creates the GapiDraw object, titles the app and starts its
 * run loop. CreateSurfaces loads the image, bitmap font and taskbar surfaces and lays out three
 * 24-pixel button rectangles along the taskbar at the screen's right edge. ProcessNextFrame
 * redraws the whole back buffer on each call: a gray fill, a rotating and pulsing image, a band
 * with two centered text lines, frame-time and frame-rate labels, then the taskbar. StylusDown
 * hit-tests taps against the button rectangles set up in CreateSurfaces, and the rotation state
 * lives in two static fields advanced once per frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GapiDrawNet;

namespace Fenbelia
{
    /// <summary>
    /// Summary description for SimpleApplication.
    /// </summary>
    public class SimpleApplication : GapiApplication
    {
        private GapiSurface  m_ipaq;
        private GapiSurface  m_taskbar;
        private GapiBitmapFont m_font;
        private GDRect m_btnMinimize;
        private GDRect m_btnRotate;
        private GDRect m_btnClose;
        /// <summary>
        /// Rotation angle for the blit, raised by 100 per frame and reset to 0 on reaching 36000,
        /// so it repeats every 360 frames.
        /// </summary>
        private static int nRotAngle = 0;
        /// <summary>
        /// Phase in degrees, kept in the range -360 to below 360; at 5 per frame one full cycle
        /// takes 144 frames.
        /// </summary>
        private static double nRotScale = -360.0;
        private static void Main()
        {
            GapiDraw draw = new GapiDraw();
            GapiApplication app = new SimpleApplication(draw);
            app.Title = "Simple Application";
            app.Run();
        }
        public SimpleApplication(GapiDraw draw) : base(draw)
        {
        }
        public override void Dispose()
        {
            // Call Simple Base
            base.Dispose();
        }

        protected override void CreateSurfaces(GapiDisplay gapiDisplay)
        {
            // m_ipaq
            m_ipaq = new GapiSurface(this.GapiDraw);
            
            // m_taskbar
            m_taskbar = new GapiSurface(this.GapiDraw);
            
            // m_font
            m_font = new GapiBitmapFont(this.GapiDraw);

            // Create surfaces and load bitmaps
            m_ipaq.CreateSurface("ipaq.png");
            // The pixel color at the bottom-left corner becomes the key that the BLT_KEYSRC and
            // BLTFAST_KEYSRC blits below skip.
            m_ipaq.SetColorKeyFromBottomLeftCorner();

            m_font.CreateFontSimple("SimpleFont.png");

            m_taskbar.CreateSurface("taskbar.png");
            m_taskbar.SetColorKeyFromBottomLeftCorner();
            
            // Initialize buttons
            int taskBarLeft = gapiDisplay.GetWidth() - m_taskbar.GetWidth();
            // The taskbar sits flush with the right edge, e.g. a 240-wide display and a 72-wide
            // taskbar give buttons spanning 168-192, 192-216 and 216-240.
            int btnMinLeft = taskBarLeft;
            int btnRotateLeft = btnMinLeft + 24;
            int btnCloseLeft = btnRotateLeft + 24;
            // left, top, right, bottom
            m_btnMinimize = new GDRect(btnMinLeft, 0, btnMinLeft + 24, m_taskbar.Height);
            m_btnRotate = new GDRect(btnRotateLeft, 0, btnRotateLeft + 24, m_taskbar.Height);
            m_btnClose = new GDRect(btnCloseLeft, 0, btnCloseLeft + 24, m_taskbar.Height);

        }
        protected override void ProcessNextFrame(bool frameOverflow)
        {
            double dFrameTime;
            double dFrameRate;
            String strFrame;
            String strRate;
            int dwWidth = BackBuffer.GetWidth();
            int dwHeight = BackBuffer.GetHeight();
            
            // Clear the background
            BackBuffer.FillRect(GapiUtility.RGB(128, 128, 128));

            //
            // Draw rotating image
            //
            GDBLTFX fx = new GDBLTFX();

            int dwRotationScale;
            // The phase is turned to radians; sin gives -1..1, and cos of that lies between cos(1)
            // and 1, so the scale runs from about 123 (phase 90) to 160 (phase 0).
            dwRotationScale = (int) (80 + 80 * Math.Cos(Math.Sin(nRotScale * 3.14159 / 180)));
            nRotScale += 5;
            if (nRotScale >= 360) nRotScale = -360;
            nRotAngle += 100;
            if (nRotAngle >= 36000) nRotAngle = 0;
            fx.dwRotationAngle = nRotAngle;
            fx.dwRotationScale = dwRotationScale;

            // No destination rectangle is given, so the fx angle and scale fully control how the
            // keyed image is drawn.
            BackBuffer.Blt(m_ipaq, BltOptions.BLT_KEYSRC | BltOptions.BLT_ROTATIONEX, ref fx);

            // "simple message" goes in the middle
            GDRect rect;
            // The band reaches the font height plus 10 above and below the vertical centre, e.g.
            // height 320 and font 16 give rows 134 to 186.
            rect = new GDRect(0, (dwHeight >> 1) - m_font.Height - 10,
                dwWidth, (dwHeight >> 1) + m_font.GetHeight() + 10);
            BackBuffer.FillRect(ref rect, 0, 128);

            dFrameTime = Timer.GetActualFrameTimeMS();
            strFrame = "Frame Time (ms) " + dFrameTime.ToString("{##.000}");
            // The two labels sit 40 and 20 pixels above the bottom, below the centred band.
            DrawFrameInfo(BackBuffer, dwHeight - 40, strFrame, GapiUtility.RGB(170, 90, 60));

            dFrameRate = Timer.GetActualFrameRate();
            strRate = "Frame Rate " + dFrameRate.ToString("{##.000}");
            DrawFrameInfo(BackBuffer, dwHeight - 20, strRate, GapiUtility.RGB(90, 60, 170));

            // The first line ends just above the centre and the second starts at it, so both fall
            // inside the band.
            BackBuffer.DrawText(dwWidth >> 1, (dwHeight >> 1) - m_font.GetHeight(), "Welcome to GapiDraw.Net", m_font, DrawTextOptions.TEXT_CENTER);                                    
            BackBuffer.DrawText(dwWidth >> 1, dwHeight >> 1, gapiDisplay.Mode.ToString(), m_font, DrawTextOptions.TEXT_CENTER);                                    

            //
            // Draw Stylus Buttons
            //
            BackBuffer.BltFast( dwWidth - m_taskbar.Width, 0, m_taskbar, BltFastOptions.BLTFAST_KEYSRC);

        }
        protected override void KeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // The A key exits the application, like the close button.
            if (e.KeyValue == KeyList.vkA)
            {
                Shutdown();
            }
        }

        protected override void KeyUp(System.Windows.Forms.KeyEventArgs e)
        {
        }
        protected override void StylusDown(Point p, System.Windows.Forms.MouseEventArgs e)
        {
            // The minimize button minimizes the window. A tap there stops the checks below, and
            // because the edges are inclusive, x = btnRotateLeft falls to minimize.
            if (PointInRectangle(ref m_btnMinimize, p))
            {
                Minimize();
            }
            else if (PointInRectangle(ref m_btnRotate, p))
            {
                // A tap on x = btnCloseLeft still matches the rotate rectangle first, since edges
                // are shared.
                RotateDisplay();
            }
            else if (PointInRectangle(ref m_btnClose, p))
            {
                Shutdown();
            }

        }

        protected override void StylusUp(Point p, System.Windows.Forms.MouseEventArgs e)
        {
        }
        protected override void StylusMove(Point p, System.Windows.Forms.MouseEventArgs e)
        {
        }

        private bool PointInRectangle (ref GDRect rect, Point p)
        {
            // Both edges count as inside, so a 24-wide rectangle accepts 25 x values.
            return ( (p.X >= rect.Left) &&
                     (p.X <= rect.Right) &&
                     (p.Y >= rect.Top) &&
                     (p.Y <= rect.Bottom) );
        }
        private void DrawFrameInfo(GapiSurface surface, int dwY, String pText, int color)
        {
            // Text starts 30 pixels in; the box spans from x 0 to 3 pixels past the text, from one
            // row above dwY to 8 rows below, filled with the given color and outlined with 0.
            int dwX = 30;
            int textWidth = gapiDisplay.GetTextWidth(pText);

            GDRect rect = new GDRect(0, dwY - 1, dwX + textWidth + 3, dwY + 8);
            surface.FillRect(ref rect, color, 128);
            surface.DrawRect(ref rect, 0);
            surface.DrawText(
                dwX, 
                dwY, 
                pText, 
                gapiDisplay.GetSystemFontBorderPtr(), 
                DrawTextOptions.TEXT_LEFT);

        }

    }
}
