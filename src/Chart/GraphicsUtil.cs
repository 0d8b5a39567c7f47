/*
 * Draws chart bars as stacks of nested vertical gradients through the native GradientFill call.
 * drawBarGradient first turns a negative-height bar into a positive one, then calls
 * GradientFill.Fill for up to five rectangles, each inset two more pixels on every side. Fill
 * packs the corners and colors into the Win32Helper structures and borrows the Graphics' HDC for
 * the native call. It returns the HDC before drawing anything through the Graphics.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QuavoRix.Chart
{
    public sealed class GraphicsUtil
    {
        public static void drawBarGradient(Graphics gr, Rectangle rect, Color c1, Color c2)
        {
            Color startCol, endCol;
            int wid = 2;

            bool flip = false;
            // A negative height is made positive and Y moved back by it, less wid: Y=100,
            // Height=-30 gives Y=72, Height=30. For the bars ChartGraphics passes, the swapped
            // colors keep the c1 end next to the zero line, as for upward bars.
            if (rect.Height < 0)
            {
                rect.Height = -rect.Height;
                rect.Y = rect.Y - rect.Height + wid;
                flip = true;
            }

            Rectangle rt = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);

            //draw the outer body
            startCol = c1;
            endCol = c2;
            if (flip) { SwapColor(ref startCol, ref endCol); }

            // Fill puts its first color at the top, so an unflipped bar runs from c2 at the top to
            // c1 at the bottom.
            GraphicsUtil.GradientFill.Fill(gr, rt, endCol, startCol,
                GraphicsUtil.GradientFill.FillDirection.TopToBottom);
            // A bar under five pixels high gets only this outer layer. Taller bars get four more
            // layers, each inset by wid on every side, so a 30-pixel bar has layers 30, 26, 22, 18
            // and 14 high.
            if (rt.Height < 5) return;

            //draw the body
            startCol = c1;
            // The colors are reset and swapped again before every layer, so each layer repeats the
            // same gradient over a smaller area.
            endCol = c2;
            if (flip) { SwapColor(ref startCol, ref endCol); }
            rt.X += wid; rt.Y += wid; rt.Width -= wid * 2; rt.Height -= wid * 2;

            GraphicsUtil.GradientFill.Fill(gr, rt, endCol, startCol,
                GraphicsUtil.GradientFill.FillDirection.TopToBottom);

            //draw the outer-outer shadow
            startCol = c1;
            endCol = c2;
            if (flip) { SwapColor(ref startCol, ref endCol); }
            rt.X += wid; rt.Y += wid; rt.Width -= wid * 2; rt.Height -= wid * 2;
            GraphicsUtil.GradientFill.Fill(gr, rt, endCol, startCol,
                GraphicsUtil.GradientFill.FillDirection.TopToBottom);

            //draw the inner-outer shadow
            startCol = c1;
            endCol = c2;
            if (flip) { SwapColor(ref startCol, ref endCol); }
            rt.X += wid; rt.Y += wid; rt.Width -= wid * 2; rt.Height -= wid * 2;
            GraphicsUtil.GradientFill.Fill(gr, rt, endCol, startCol,
                GraphicsUtil.GradientFill.FillDirection.TopToBottom);

            //draw the inner body
            startCol = c1;
            endCol = c2;
            if (flip) { SwapColor(ref startCol, ref endCol); }
            rt.X += wid; rt.Y += wid; rt.Width -= wid * 2; rt.Height -= wid * 2;
            GraphicsUtil.GradientFill.Fill(gr, rt, endCol, startCol,
                GraphicsUtil.GradientFill.FillDirection.TopToBottom); 
        }

        public static void SwapColor(ref Color color1, ref Color color2)
        {
            Color tempColor = color2;
            color2 = color1;
            color1 = tempColor;
        }



        
        public sealed class GradientFill
        {
            /// <summary>
            /// The values equal GRADIENT_FILL_RECT_H and GRADIENT_FILL_RECT_V, so Fill passes the
            /// enum straight through as the native mode.
            /// </summary>
            public enum FillDirection
            {
                LeftToRight = 0x00000000,
                TopToBottom = 0x00000001,
            }

            /// <summary>
            /// Fills rc with a two-vertex gradient through the native call; on failure it falls
            /// back to a solid startColor fill, drawn after the HDC is released.
            /// </summary>
            public static bool Fill(Graphics gr, Rectangle rc,
                Color startColor, Color endColor, FillDirection fillDir)
            {
                Win32Helper.TRIVERTEX[] tris = new Win32Helper.TRIVERTEX[2];
                // Two vertices, top-left and bottom-right, make one gradient rectangle;
                // GRADIENT_RECT(0, 1) names them by index into tris.
                tris[0] = new Win32Helper.TRIVERTEX(rc.X, rc.Y, startColor);
                tris[1] = new Win32Helper.TRIVERTEX(rc.Right, rc.Bottom, endColor);

                Win32Helper.GRADIENT_RECT[] mesh =
                    new Win32Helper.GRADIENT_RECT[] { new Win32Helper.GRADIENT_RECT(0, 1) };

                // While the HDC is held, the Graphics is not drawn with, so the native call sits
                // between GetHdc and ReleaseHdc.
                IntPtr hdc = gr.GetHdc();
                bool ret = Win32Helper.GradientFill(hdc,
                    tris, (uint)tris.Length, mesh, (uint)mesh.Length, (uint)fillDir);
                gr.ReleaseHdc(hdc);
                if (!ret) { gr.FillRectangle(new SolidBrush(startColor), rc); }

                return ret;
            }
        }

        public sealed class Win32Helper
        {
            public struct TRIVERTEX
            {
                public int x;
                public int y;
                public ushort Red;
                public ushort Green;
                public ushort Blue;
                public ushort Alpha;

                public TRIVERTEX(int x, int y, Color color)
                    : this(x, y, color.R, color.G, color.B, color.A) { }

                public TRIVERTEX(int x, int y,
                    ushort red, ushort green, ushort blue, ushort alpha)
                {
                    this.x = x; this.y = y;
                    // GradientFill takes 16-bit channels. Shifting each 8-bit value left by 8 puts
                    // it in the high byte, so 116 becomes 29696 and 255 becomes 65280.
                    this.Red = (ushort)(red << 8);
                    this.Green = (ushort)(green << 8);
                    this.Blue = (ushort)(blue << 8);
                    this.Alpha = (ushort)(alpha << 8);
                }
            }

            public struct GRADIENT_RECT
            {
                public System.UInt32 UpperLeft;
                public System.UInt32 LowerRight;

                public GRADIENT_RECT(System.UInt32 ul, System.UInt32 lr)
                {
                    this.UpperLeft = ul; this.LowerRight = lr;
                }
            }

            public const int GRADIENT_FILL_RECT_H = 0;
            public const int GRADIENT_FILL_RECT_V = 0x00000001;

            /// <summary>
            /// SetLastError lets a caller read the native error code through
            /// Marshal.GetLastWin32Error after a false return.
            /// </summary>
            [DllImport("coredll.dll", SetLastError=true)]
            public static extern bool GradientFill(IntPtr hdc,
                TRIVERTEX[] pVertex, uint dwNumVertex,
                GRADIENT_RECT[] pMesh, uint dwNumMesh,
                uint dwMode);
        }
    }
}
