/*
 * Holds a 128-character font of 8x8 one-bit glyphs and converts it to double-height 8x16 bitmaps
 * for drawing. The glyphs come either from a boot.bin recognised by the SHA-1 of the bytes before
 * the font, or from a 256x32 one-bit image holding 32 glyphs per row in four rows. SaveToBootBin
 * writes the raw glyph bytes back into a recognised boot.bin, and Save writes them as a 256x32
 * image in the same layout, so either form can be loaded again. Through a shared palette, glyph
 * pixels are opaque black and the rest is transparent.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace oneganizer
{
    public class NewBootFont
    {
        /// <summary>
        /// The font takes 1024 bytes: glyph i occupies bytes i*8 to i*8+7, one byte per pixel row.
        /// </summary>
        private const int TOTAL_CHARS = 128;
        private const int CHAR_HEIGHT = 8;
        private const int CHAR_WIDTH = 8;

        private byte[] fontData;
        private Bitmap[] font;

        /// <summary>
        /// Describes one known boot.bin. Offset is where the font starts, and it is also the length
        /// of the prefix whose SHA-1 identifies the file.
        /// </summary>
        private class BootBinData
        {
            public byte[] SHA1;
            public int Offset;

            public BootBinData(int nOffset, params byte[] sha1)
            {
                SHA1 = sha1;
                Offset = nOffset;
            }
        }

        /// <summary>
        /// Each entry's hash bytes are compared as they stand against the computed hash.
        /// </summary>
        private static BootBinData[] BootBinDescriptions = 
        {
            new BootBinData(0x672, new byte[] { 0x11, 0x57, 0x24, 0x9B, 0x42, 0x62, 0x28, 0xDE, 0x5D, 0x08, 0x89, 0xC3, 0x1A, 0x1A, 0x9C, 0xD3, 0x10, 0xD4, 0x53, 0xC4 }),
        };

        /// <summary>
        /// Shared by every glyph bitmap of every font.
        /// </summary>
        private static ColorPalette fontPalette = CreatePalette();

        public NewBootFont(Stream bootBinStream)
        {
            BootBinData data = IdentifyStream(bootBinStream);
            if (data != null)
            {
                byte[] bdata = new byte[TOTAL_CHARS * CHAR_HEIGHT];

                bootBinStream.Seek(data.Offset, SeekOrigin.Begin);
                bootBinStream.Read(bdata, 0, bdata.Length);

                ConvertFont(bdata);
            }
            else
            {
                // An unrecognised stream is decoded as an image from its start. A stream that is
                // neither kind throws, either from the Bitmap constructor or as "Unknown format".
                bootBinStream.Seek(0, SeekOrigin.Begin);
                // Let .NET take a crack at it.
                Bitmap bitmap = new Bitmap(bootBinStream);

                if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed && bitmap.Width == 256 && bitmap.Height == 32)
                {
                    byte[] bdata = new byte[TOTAL_CHARS * CHAR_HEIGHT];

                    BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, 256, 32), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);

                    for (int i = 0; i < TOTAL_CHARS; i++)
                    {
                        // Glyph i is byte column i % 32 within the 8-row band that starts at row
                        // (i / 32) * 8. Glyph 65, for example, is column 1, rows 16 to 23.
                        IntPtr pointer = new IntPtr(bmpData.Scan0.ToInt64() + (i % 32) + (i / 32) * CHAR_HEIGHT * bmpData.Stride);
                        for (int j = 0; j < CHAR_HEIGHT; j++)
                        {
                            Marshal.Copy(pointer, bdata, i * CHAR_HEIGHT + j, 1);
                            pointer = new IntPtr(pointer.ToInt64() + bmpData.Stride);
                        }
                    }

                    bitmap.UnlockBits(bmpData);
                    bitmap.Dispose();

                    ConvertFont(bdata);
                }
                else
                {
                    bitmap.Dispose();
                    throw new Exception("Unknown format");
                }
            }
        }

        /// <summary>
        /// Hashes the first Offset bytes of the stream for each description and returns the first
        /// match, or null. It moves the stream position, so callers seek again before reading.
        /// </summary>
        private BootBinData IdentifyStream(Stream bootBinStream)
        {
            // Compute the SHA-1 of the first parts of the boot.bin.
            foreach (BootBinData data in BootBinDescriptions)
            {
                SHA1 sha1Engine = SHA1.Create();

                byte[] hashData = new byte[data.Offset];
                bootBinStream.Seek(0, SeekOrigin.Begin);
                bootBinStream.Read(hashData, 0, data.Offset);

                byte[] hashOut = sha1Engine.ComputeHash(hashData);

                // Compare with the descriptions. 
                if (hashOut.Length == data.SHA1.Length)
                {
                    bool isSame = true;
                    for (int i = 0; i < hashOut.Length; i++)
                    {
                        if (hashOut[i] != data.SHA1[i])
                        {
                            isSame = false;
                            break;
                        }
                    }
                    if (isSame)
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the shared 8x16 bitmap; characters 128 and above throw IndexOutOfRangeException.
        /// </summary>
        public Image this[char ch]
        {
            get
            {
                if (ch < 0 || ch >= TOTAL_CHARS)
                {
                    throw new IndexOutOfRangeException();
                }
                return font[ch];
            }
        }

        /// <summary>
        /// Keeps the raw bytes for SaveToBootBin and writes each glyph row twice, so glyph row j
        /// becomes bitmap rows 2j and 2j+1.
        /// </summary>
        private void ConvertFont(byte[] font)
        {
            fontData = font;

            // 128 characters of 8x8 each, with double height
            this.font = new Bitmap[TOTAL_CHARS];

            for (int i = 0; i < TOTAL_CHARS; i++)
            {
                Bitmap bitmap = new Bitmap(CHAR_WIDTH, CHAR_HEIGHT * 2, PixelFormat.Format1bppIndexed);
                bitmap.Palette = fontPalette;
 
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, CHAR_WIDTH, CHAR_HEIGHT * 2), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

                IntPtr pointer = data.Scan0;
                for (int j = 0; j < CHAR_HEIGHT; j++)
                {
                    Marshal.Copy(font, i * CHAR_HEIGHT + j, pointer, 1);
                    pointer = new IntPtr(pointer.ToInt64() + data.Stride);
                    Marshal.Copy(font, i * CHAR_HEIGHT + j, pointer, 1);
                    pointer = new IntPtr(pointer.ToInt64() + data.Stride);
                }

                bitmap.UnlockBits(data);
                this.font[i] = bitmap;
            }
        }


        /// <summary>
        /// Index 0 is fully transparent and index 1 is opaque black, so only set glyph bits cover
        /// what lies beneath. A 1x1 bitmap supplies the ColorPalette instance to edit, since that
        /// class has no public constructor.
        /// </summary>
        private static ColorPalette CreatePalette()
        {
            Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format1bppIndexed);
            ColorPalette palette = bitmap.Palette;
            palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
            palette.Entries[1] = Color.FromArgb(255, 0x00, 0x00, 0x00);
            // Mono's GDI+ honours the alpha only when the palette's flags say it has one (1); Mono
            // keeps them in the private field _flags, which Windows does not have.
            FieldInfo flags = typeof(ColorPalette).GetField("_flags", BindingFlags.NonPublic | BindingFlags.Instance);
            if (flags != null)
            {
                flags.SetValue(palette, 1);
            }

            return palette;
        }

        /// <summary>
        /// Writes the glyph bytes only when the file is recognised. The hash covers only the bytes
        /// before Offset, so the file stays recognised afterwards. An unrecognised file is left
        /// unchanged with no message, and any exception is shown in an error box.
        /// </summary>
        public void SaveToBootBin(string sPath)
        {
            try
            {
                FileStream fs = File.Open(sPath, FileMode.Open, FileAccess.ReadWrite);
                BootBinData data = IdentifyStream(fs);
                if (data != null)
                {
                    fs.Seek(data.Offset, SeekOrigin.Begin);
                    fs.Write(fontData, 0, TOTAL_CHARS * CHAR_HEIGHT);
                }
                fs.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to write to boot.bin", "Error");
            }
        }

        /// <summary>
        /// Reads back every other row of each 8x16 glyph, stepping the input by two strides, and
        /// places the eight bytes in the same 256x32 layout that the constructor reads.
        /// </summary>
        public void Save(string sPath)
        {
            Bitmap bitmap = new Bitmap(256, 32, PixelFormat.Format1bppIndexed);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, 256, 32), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

            byte[] temp = new byte[1];

            for (int i = 0; i < TOTAL_CHARS; i++)
            {
                int nOffsetX = i % 32;
                int nOffsetY = (i / 32) * CHAR_HEIGHT;

                IntPtr output = new IntPtr(data.Scan0.ToInt64() + (nOffsetY * data.Stride) + nOffsetX);
                
                Bitmap ch = font[i];
                BitmapData src = ch.LockBits(new Rectangle(0, 0, ch.Width, ch.Height), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
                IntPtr input = src.Scan0;
                for (int j = 0; j < CHAR_HEIGHT; j++)
                {
                    Marshal.Copy(input, temp, 0, 1);
                    Marshal.Copy(temp, 0, output, 1);
                    input = new IntPtr(input.ToInt64() + src.Stride * 2);
                    output = new IntPtr(output.ToInt64() + data.Stride);
                }
                ch.UnlockBits(src);
            }

            bitmap.UnlockBits(data);
            
            bitmap.Save(sPath);
            bitmap.Dispose();
        }
    }
}
