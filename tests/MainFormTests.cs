using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace oneganizer.Tests
{
    /// <summary>
    /// Each test gets a fresh form and its own temp folder tree, and Dispose removes both, so tests
    /// share no files or view state.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private readonly string sRoot = Path.Combine(Path.GetTempPath(), "oneganizer-" + Guid.NewGuid().ToString("N"));
        private readonly MainForm form = new MainForm();
        private readonly BootView bootView;

        public MainFormTests()
        {
            // Shown so the docked views are laid out and ClientSize holds the sizes the tests
            // check.
            form.Show();
            bootView = (BootView)Field(form, "bootView");
            // Root menu: three entries, the last of which is a collection of two.
            MakeEntry("a", "Alpha\r\nsecond", true);
            // Leaves b without select.txt or select.png, so its Text and SelectImage stay null
            // rather than empty.
            MakeEntry("b", null, false);
            MakeEntry("c", null, true);
            MakeEntry(Path.Combine("c", "d"), "Delta", true);
            MakeEntry(Path.Combine("c", "e"), null, false);
            // Only the root gets background.png; c has none, which two tests rely on.
            SavePng(Filled(640, 480, Color.White), Path.Combine(sRoot, "background.png"));
            SavePng(new Bitmap(160, 160), Path.Combine(sRoot, "marker.png"));
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(sRoot, true);
        }

        /// <summary>
        /// Text and image are written only when asked for; a folder holding sub-folders is read as
        /// a collection.
        /// </summary>
        private void MakeEntry(string sName, string sText, bool bImage)
        {
            string sPath = Path.Combine(sRoot, sName);
            Directory.CreateDirectory(sPath);
            if (sText != null)
            {
                // No trailing newline, so an undone edit can be told apart from one that rewrote
                // the file.
                File.WriteAllText(Path.Combine(sPath, "select.txt"), sText);
            }
            if (bImage)
            {
                // Solid red, so paint tests can find where a tile's select image lands.
                SavePng(Filled(160, 160, Color.Red), Path.Combine(sPath, "select.png"));
            }
        }

        internal static Bitmap Filled(int nWidth, int nHeight, Color color)
        {
            Bitmap bitmap = new Bitmap(nWidth, nHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }

        /// <summary>
        /// Paints the control through its own OnPaint onto a white bitmap.
        /// </summary>
        internal static Bitmap Paint(Control control)
        {
            // Starts white, so pixels the control leaves untouched read as white.
            Bitmap bitmap = Filled(control.Width, control.Height, Color.White);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Calls the protected OnPaint directly, so the result does not depend on the
                // window being invalidated or on screen.
                Call(control, "OnPaint", new PaintEventArgs(g, control.ClientRectangle));
            }
            return bitmap;
        }

        /// <summary>
        /// Disposes the bitmap after saving; callers must not use it afterwards.
        /// </summary>
        internal static void SavePng(Bitmap bitmap, string sPath)
        {
            bitmap.Save(sPath, ImageFormat.Png);
            bitmap.Dispose();
        }

        internal static object Field(object obj, string sName)
        {
            // Reaches private fields; a wrong name makes GetField return null and the call throw.
            return obj.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        internal static void Call(Control control, string sMethod, EventArgs e)
        {
            // Binds the non-public overload by the argument's type, so input handlers can be
            // driven without real window messages.
            control.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private void Press(params Keys[] aKeys)
        {
            foreach (Keys key in aKeys)
            {
                Call(bootView, "OnKeyDown", new KeyEventArgs(key));
            }
        }

        private void Type(string sText)
        {
            foreach (char ch in sText)
            {
                Call(bootView, "OnKeyPress", new KeyPressEventArgs(ch));
            }
        }

        /// <summary>
        /// The glyph row byte that MakeFontImage writes for row j of character i.
        /// </summary>
        internal static byte GlyphRow(int i, int j)
        {
            // Wraps modulo 256, so characters 32 apart get equal rows. For 'A' (65) the rows are
            // 521..528, stored as 9..16.
            return (byte)(i * 8 + j + 1);
        }

        /// <summary>
        /// Lays 32 glyphs across each of 4 bands of 8 rows, so width 256 holds 128 glyphs. Glyph i
        /// sits at byte column i % 32 of rows (i / 32) * 8 to +7; 'A' is at column 1, rows 16..23.
        /// </summary>
        internal static string MakeFontImage(string sPath, int nWidth)
        {
            Bitmap bitmap = new Bitmap(nWidth, 32, PixelFormat.Format1bppIndexed);
            // Rows are addressed through Stride because GDI+ pads each row to a multiple of 4
            // bytes.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, nWidth, 32), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            for (int i = 0; i < nWidth / 8 * 4; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    Marshal.WriteByte(data.Scan0, (i / 32 * 8 + j) * data.Stride + i % 32, GlyphRow(i, j));
                }
            }
            bitmap.UnlockBits(data);
            SavePng(bitmap, sPath);
            return sPath;
        }

        /// <summary>
        /// Reads back the 8 source rows of a glyph, which NewBootFont draws doubled to 8x16.
        /// </summary>
        internal static byte[] GlyphRows(Image glyph)
        {
            Bitmap bitmap = (Bitmap)glyph;
            // A glyph is 8 pixels wide, so each row is the first byte of its scan line.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, 8, 16), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
            byte[] aRows = new byte[8];
            for (int j = 0; j < 8; j++)
            {
                aRows[j] = Marshal.ReadByte(data.Scan0, j * 2 * data.Stride);
                // Rows 2j and 2j+1 must match, which checks the vertical doubling.
                Assert.Equal(aRows[j], Marshal.ReadByte(data.Scan0, (j * 2 + 1) * data.Stride));
            }
            bitmap.UnlockBits(data);
            return aRows;
        }

        [Fact]
        public void StartLeavesTheMenuHiddenUntilAFolderIsOpenAndRoomForAllOfIt()
        {
            Assert.Equal("oneganizer", form.Text);
            Assert.False(bootView.Visible);

            form.OpenFolder(sRoot);

            Assert.True(bootView.Visible);
            // 504 client height minus the 24-pixel menu leaves 480 for the docked view.
            Assert.Equal(new Size(640, 480), bootView.ClientSize);
        }

        [Fact]
        public void OpenFolderBuildsTheEntryTree()
        {
            // The font is loaded before the folder opens, so every entry should pick up the same
            // instance.
            form.LoadFont(MakeFontImage(Path.Combine(sRoot, "font.png"), 256));
            NewBootFont font = (NewBootFont)Field(form, "font");
            form.OpenFolder(sRoot);

            BootView.BootViewEntry root = bootView.RootEntry;
            Assert.Same(root, bootView.ViewEntry);
            Assert.Equal(BootView.BootViewEntry.BootViewEntryType.Collection, root.Type);
            Assert.Null(root.Parent);
            Assert.Equal(sRoot + Path.DirectorySeparatorChar, root.Path);
            Assert.NotNull(root.BackgroundImage);
            Assert.NotNull(root.MarkerImage);
            Assert.Same(font, root.Font);
            Assert.Equal(3, root.Entries.Count);

            BootView.BootViewEntry a = root.Entries[0];
            Assert.Equal(BootView.BootViewEntry.BootViewEntryType.Entry, a.Type);
            Assert.Same(root, a.Parent);
            Assert.Equal(Path.Combine(sRoot, "a") + Path.DirectorySeparatorChar, a.Path);
            // Caption lines are padded with spaces to 19 characters.
            Assert.Equal("Alpha              ", a.Text[0]);
            Assert.Equal("second             ", a.Text[1]);
            Assert.Equal(160, a.SelectImage.Width);
            Assert.Null(root.Entries[1].Text);
            Assert.Null(root.Entries[1].SelectImage);

            BootView.BootViewEntry c = root.Entries[2];
            Assert.Equal(BootView.BootViewEntry.BootViewEntryType.Collection, c.Type);
            Assert.Null(c.BackgroundImage);
            Assert.Same(font, c.Font);
            // Sub-entries come in name order.
            Assert.Equal(new string[] { "d", "e" }, c.Entries.ConvertAll(e => Path.GetFileName(e.Path.TrimEnd(Path.DirectorySeparatorChar))).ToArray());
            Assert.Same(c, c.Entries[0].Parent);
            Assert.Equal("Delta              ", c.Entries[0].Text[0]);
        }

        [Fact]
        public void KeysAndClicksMoveTheMarkerAndEnterAndLeaveCollections()
        {
            form.OpenFolder(sRoot);

            Press(Keys.Right, Keys.Right, Keys.Down, Keys.Left);
            Assert.Equal("b", Path.GetFileName(bootView.SelectedEntry.Path.TrimEnd(Path.DirectorySeparatorChar)));
            // Enter on a plain entry leaves the view where it is.
            Press(Keys.Enter);
            Assert.Same(bootView.RootEntry, bootView.ViewEntry);

            // x = 330 falls in the third 160-pixel column (330 / 160 = 2), which selects c.
            Call(bootView, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 330, 10, 0));
            Assert.Same(bootView.RootEntry.Entries[2], bootView.SelectedEntry);
            Press(Keys.Enter);
            Assert.Same(bootView.RootEntry.Entries[2], bootView.ViewEntry);
            Press(Keys.Right);
            Assert.Same(bootView.ViewEntry.Entries[1], bootView.SelectedEntry);

            Press(Keys.Escape);
            Assert.Same(bootView.RootEntry, bootView.ViewEntry);
            // Leaving a collection selects the first entry again.
            Assert.Same(bootView.RootEntry.Entries[0], bootView.SelectedEntry);

            // A folder without sub-folders opens as an empty menu, also during an edit.
            Press(Keys.F2);
            // Opening a folder mid-edit replaces the tree; the keys that follow must not fail on
            // an empty menu.
            form.OpenFolder(Path.Combine(sRoot, "b"));
            Press(Keys.Enter, Keys.F2, Keys.Escape);
            Assert.Same(bootView.RootEntry, bootView.ViewEntry);
        }

        [Fact]
        public void EditingACaptionWritesSelectTxtOrIsUndoneByEscape()
        {
            form.OpenFolder(sRoot);
            string sSelect = Path.Combine(sRoot, "a", "select.txt");

            Press(Keys.F2);
            Type("Xy");
            Press(Keys.Delete, Keys.Left, Keys.Back, Keys.Down, Keys.Down);
            Type("z");
            Press(Keys.Escape);
            Assert.Equal("Alpha              ", bootView.SelectedEntry.Text[0]);
            Assert.Equal("Alpha\r\nsecond", File.ReadAllText(sSelect));

            Press(Keys.F2);
            Type("Xy");
            Press(Keys.Delete, Keys.Left, Keys.Back, Keys.Down, Keys.Down);
            Type("z");
            Press(Keys.Enter);
            // "Xy" goes in before "Alpha", Delete drops the A, Left and Back remove the X, and the
            // two Downs reach a new third line. Lines are trimmed and each ends in CRLF.
            Assert.Equal("ylpha\r\nsecond\r\nz\r\n", File.ReadAllText(sSelect));

            // A tile without select.txt gets one.
            Press(Keys.Right, Keys.F2);
            Type("b");
            Press(Keys.Enter);
            Assert.Equal("b\r\n", File.ReadAllText(Path.Combine(sRoot, "b", "select.txt")));
        }

        [Fact]
        public void AFontImageDrawsTheMenuAndOneOfAnotherSizeIsRefused()
        {
            form.OpenFolder(sRoot);
            // A font loaded after the folder still reaches nested entries.
            form.LoadFont(MakeFontImage(Path.Combine(sRoot, "font.png"), 256));

            NewBootFont font = bootView.RootEntry.Entries[2].Font;
            Assert.Same(font, bootView.RootEntry.Font);
            byte[] aRows = GlyphRows(font['A']);
            for (int j = 0; j < 8; j++)
            {
                Assert.Equal(GlyphRow('A', j), aRows[j]);
            }

            using (FileStream fs = File.OpenRead(MakeFontImage(Path.Combine(sRoot, "small.png"), 128)))
            {
                // Throws requires exactly Exception; a subclass fails the test.
                Assert.Throws<Exception>(() => new NewBootFont(fs));
            }
        }

        [Fact]
        public void AnExportedFontLoadsBackIntoTheSameGlyphs()
        {
            form.LoadFont(MakeFontImage(Path.Combine(sRoot, "font.png"), 256));
            NewBootFont font = (NewBootFont)Field(form, "font");
            string sExport = Path.Combine(sRoot, "export.png");

            font.Save(sExport);

            NewBootFont exported;
            using (FileStream fs = File.OpenRead(sExport))
            {
                exported = new NewBootFont(fs);
            }
            for (char ch = (char)0; ch < 128; ch++)
            {
                Assert.Equal(GlyphRows(font[ch]), GlyphRows(exported[ch]));
            }
        }

        [Fact]
        public void WritingTheFontLeavesAFileThatIsNoKnownBootBinAsItWas()
        {
            form.LoadFont(MakeFontImage(Path.Combine(sRoot, "font.png"), 256));
            string sBootBin = Path.Combine(sRoot, "boot.bin");
            // A fixed seed keeps the random content the same on every run.
            byte[] aData = new byte[0x672 + 1024];
            new Random(1).NextBytes(aData);
            File.WriteAllBytes(sBootBin, aData);

            ((NewBootFont)Field(form, "font")).SaveToBootBin(sBootBin);

            Assert.Equal(aData, File.ReadAllBytes(sBootBin));
        }

        [Fact]
        public void TheDataViewLaysTheBytesOutAtTheNewWidthAndOffset()
        {
            string sFile = Path.Combine(sRoot, "data.bin");
            File.WriteAllBytes(sFile, new byte[] { 1, 2, 3, 4, 5 });
            form.ViewBinaryFile(sFile);
            MonochromeView view = (MonochromeView)Field(form, "monochromeView");

            // After '+' and Right, byte i lands at row (i + 1) / 2, column (i + 1) % 2. Five bytes
            // plus one empty leading slot fill 3 rows of 2 bytes, so 16 x 3.
            Call(view, "OnKeyPress", new KeyPressEventArgs('+'));
            Call(view, "OnKeyDown", new KeyEventArgs(Keys.Right));

            Bitmap image = (Bitmap)Field(view, "displayImage");
            Assert.Equal(new Size(16, 3), image.Size);
            BitmapData data = image.LockBits(new Rectangle(0, 0, 16, 3), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(i + 1, Marshal.ReadByte(data.Scan0, (i + 1) / 2 * data.Stride + (i + 1) % 2));
            }
            image.UnlockBits(data);

            Assert.Equal(Color.Black.ToArgb(), Paint(view).GetPixel(100, 100).ToArgb());

            // An empty file must still paint without failing.
            File.WriteAllBytes(sFile, new byte[0]);
            form.ViewBinaryFile(sFile);
            Assert.Equal(Color.Black.ToArgb(), Paint(view).GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void AGlyphLeavesWhatIsUnderItWhereItHasNoInk()
        {
            form.LoadFont(MakeFontImage(Path.Combine(sRoot, "font.png"), 256));
            Bitmap bitmap = Filled(8, 16, Color.White);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(((NewBootFont)Field(form, "font"))['A'], new Point(0, 0));
            }

            for (int j = 0; j < 16; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Leftmost pixel is the most significant bit; row j shows source row j / 2.
                    bool bInk = (GlyphRow('A', j / 2) & (0x80 >> i)) != 0;
                    Assert.Equal((bInk ? Color.Black : Color.White).ToArgb(), bitmap.GetPixel(i, j).ToArgb());
                }
            }
        }

        [Fact]
        public void OnlyTheEditedTileShowsTheCursor()
        {
            form.OpenFolder(sRoot);
            Press(Keys.F2, Keys.Down, Keys.Down);

            Bitmap bitmap = Paint(bootView);

            // Tiles start at x = 0, 160 and 320, so each probe sits 6 pixels into one tile.
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(6, 44).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(166, 44).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(326, 44).ToArgb());
        }

        [Fact]
        public void ACollectionWithoutBackgroundStillShowsItsTiles()
        {
            form.OpenFolder(sRoot);
            Press(Keys.Right, Keys.Right, Keys.Enter);

            Bitmap bitmap = Paint(bootView);

            // (80, 80) lies inside the first 160 x 160 tile; (600, 400) lies outside every tile.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(80, 80).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(600, 400).ToArgb());
        }
    }
}
