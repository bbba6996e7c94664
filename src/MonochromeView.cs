/*
 * Shows a copy of a byte range as a one-bit-per-pixel picture, with each byte as eight pixels and
 * nByteWidth bytes per row. SetData copies the bytes and resets the view. The '+' and '-' keys
 * change the row width, Left and Right shift where the first row starts, and Up, Down, PageUp and
 * PageDown scroll by rows. RecalculateImage rebuilds the bitmap whenever the width or shift
 * changes, while scrolling only moves where it is drawn. The bottom-right corner shows the
 * hexadecimal index of the top-left byte.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace oneganizer
{
    public partial class MonochromeView : Control
    {
        /// <summary>
        /// nByteWidth is the number of bytes per row, at least 1. nOffset, from 0 to nByteWidth-1,
        /// is the number of empty bytes before the data on the first row. nLineOffset is the number
        /// of rows scrolled past.
        /// </summary>
        byte[] aData;
        int nByteWidth;
        int nOffset;
        int nLineOffset;

        Bitmap displayImage;

        public MonochromeView()
        {
            InitializeComponent();
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Graphics g = pe.Graphics;

            // The control is opaque, so the earlier picture and offset are cleared first.
            g.Clear(Color.Black);
            // Each bitmap row is one pixel high, so drawing at -nLineOffset scrolls by whole rows.
            g.DrawImage(displayImage, new Point(0, -nLineOffset));

            // Index of the first byte in the top row. Width 4, shift 1 and 3 rows scrolled give
            // 3*4-1 = 11, shown as B.
            string sOffset = string.Format("{0:X}", nLineOffset * nByteWidth - nOffset);
            SizeF size = g.MeasureString(sOffset, Font);
            g.DrawString(sOffset, Font, Brushes.White, new PointF(Width - size.Width, Height - size.Height));
        }

        /// <summary>
        /// Copies nSize bytes starting at nIndex, so later changes to the caller's array do not
        /// appear.
        /// </summary>
        public void SetData(byte[] aData, int nIndex, int nSize)
        {
            this.aData = new byte[nSize];
            Array.Copy(aData, nIndex, this.aData, 0, nSize);

            nByteWidth = 1;
            nOffset = 0;
            nLineOffset = 0;
            RecalculateImage();
            Invalidate();
        }

        private void RecalculateImage()
        {
            // Rounds up so the last, partial row is still shown; 10 bytes at width 4 with offset 1
            // give 11 padded bytes, so 3 rows. An empty file still gets one empty row, since a
            // bitmap cannot have a height of 0.
            int nHeight = Math.Max(1, (aData.Length + nOffset + nByteWidth - 1) / nByteWidth);
            int nWidth = nByteWidth * 8;

            // Convert to 1bpp image, releasing the one it replaces.
            if (displayImage != null)
            {
                displayImage.Dispose();
            }
            displayImage = new Bitmap(nWidth, nHeight, PixelFormat.Format1bppIndexed);
            BitmapData dispData = displayImage.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

            IntPtr pointer = dispData.Scan0;

            for (int i = 0; i < nHeight; i++)
            {
                // nPos is the data index at the start of the row. It is negative only on the first
                // row when nOffset > 0. nMax is the number of bytes remaining, capped at the row
                // width.
                int nPos = i * nByteWidth - nOffset;
                int nMax = aData.Length - nPos;
                if (nMax > nByteWidth)
                {
                    nMax = nByteWidth;
                }

                // With width 4 and shift 1, row 0 has nPos -1 and nMax 4, so 3 bytes are copied
                // starting one byte into the row; row 1 then starts at data index 3.
                if (nPos < 0)
                {
                    Marshal.Copy(aData, 0, new IntPtr((long)pointer - nPos), nMax + nPos);
                }
                else
                {
                    Marshal.Copy(aData, nPos, pointer, nMax);
                }

                // Rows are Stride bytes apart, which can exceed nByteWidth because of row padding.
                pointer = new IntPtr((long)pointer + dispData.Stride);
            }

            displayImage.UnlockBits(dispData);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Up ||
                keyData == Keys.Down ||
                keyData == Keys.Left ||
                keyData == Keys.Right ||
                keyData == Keys.PageDown ||
                keyData == Keys.PageUp)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // The shift is reset so it stays below the new width.
                case '+':
                    nByteWidth++;
                    nOffset = 0;
                    e.Handled = true;

                    RecalculateImage();
                    Invalidate();

                    break;
                case '-':
                    // The width never drops below 1 byte.
                    if (nByteWidth >= 2)
                    {
                        nByteWidth--;
                        nOffset = 0;
                        e.Handled = true;

                        RecalculateImage();
                        Invalidate();
                    }
                    break;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Down and PageDown have no upper bound. Up and PageUp stop at row 0, and PageUp clamps to
        /// 0 when fewer than 8 rows remain above. Left and Right keep the shift within
        /// 0..nByteWidth-1 and rebuild the bitmap.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        nLineOffset++;
                        e.Handled = true;
                        Invalidate();
                        break;
                    case Keys.PageDown:
                        nLineOffset += 8;
                        e.Handled = true;
                        Invalidate();
                        break;
                    case Keys.Up:
                        if (nLineOffset > 0)
                        {
                            nLineOffset--;
                            e.Handled = true;
                            Invalidate();
                        }
                        break;
                    case Keys.PageUp:
                        if (nLineOffset > 0)
                        {
                            nLineOffset -= 8;
                            if (nLineOffset < 0)
                            {
                                nLineOffset = 0;
                            }
                            e.Handled = true;
                            Invalidate();
                        }
                        break;
                    case Keys.Left:
                        e.Handled = true;
                        if (nOffset > 0)
                        {
                            nOffset--;
                            RecalculateImage();
                            Invalidate();
                        }
                        break;
                    case Keys.Right:
                        e.Handled = true;
                        if (nOffset < (nByteWidth - 1))
                        {
                            nOffset++;
                            RecalculateImage();
                            Invalidate();
                        }
                        break;
                }
            }
            base.OnKeyDown(e);
        }
    }
}
