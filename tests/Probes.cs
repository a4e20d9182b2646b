using System;
using System.Drawing;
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

        public Bitmap Screen
        {
            get { return BackBuffer.m_bitmap; }
        }

        public void Frame()
        {
            ProcessNextFrame(false);
        }
    }

    internal class StylusProbe : StylusApplication
    {
        public Bitmap Screen
        {
            get { return BackBuffer.m_bitmap; }
        }

        public void Frame()
        {
            ProcessNextFrame(false);
        }
    }

    internal static class Pixels
    {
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

        public static bool White(Color c)
        {
            return c.R > 128 && c.G > 128 && c.B > 128;
        }
    }
}
