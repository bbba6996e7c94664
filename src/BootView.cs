/*
 * Draws and edits a tree of tiles. A BootViewEntry of type Collection holds child entries, images
 * and a font. The control shows one collection at a time as a grid of 160x160 tiles, four per row,
 * centred on a 640x480 frame. In Select mode the arrow keys or a click move the marker, Enter
 * opens a child collection and Escape returns to its Parent. F2 switches to EditText mode, where
 * typing changes the selected tile's nine 19-character lines in place; Escape restores the copy
 * taken on entry, and Enter writes the lines to select.txt under the entry's Path. While editing,
 * a 500 ms timer blinks the text cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace oneganizer
{
    public partial class BootView : Control
    {
        /// <summary>
        /// Plain list of entries with no behaviour of its own.
        /// </summary>
        public class BootViewEntryCollection : List<BootViewEntry>
        {
            public BootViewEntryCollection()
            {
            }
        }

        /// <summary>
        /// One node of the tree. An Entry carries only text and a select image. A Collection also
        /// owns background and marker images, a font and its child entries, and CheckType makes
        /// those collection-only members throw when used on an Entry.
        /// </summary>
        public class BootViewEntry
        {
            public enum BootViewEntryType
            {
                Entry, Collection
            }

            /// <summary>
            /// Escape in Select mode follows this upward, and a null Parent stops the climb.
            /// </summary>
            private BootViewEntry parent;
            private BootViewEntryType type;

            // Common members
            private string[] text;

            // Collection members
            private NewBootImage backgroundImage;
            private NewBootImage markerImage;
            private NewBootImage selectImage;
            private NewBootFont font;
            private BootViewEntryCollection entries;

            private string path;

            public BootViewEntry(BootViewEntryType type)
            {
                this.type = type;
            }

            /// <summary>
            /// Guards the collection-only members by throwing a plain Exception when this entry has
            /// another type.
            /// </summary>
            private void CheckType(BootViewEntryType type)
            {
                if (type != this.type)
                {
                    throw new Exception("BootViewEntry has wrong type.");
                }
            }

            public BootViewEntry Parent
            {
                get { return parent; }
                set { parent = value; }
            }

            public BootViewEntryType Type
            {
                get { return type; }
                set { type = value; }
            }

            /// <summary>
            /// The setter turns any input into exactly nine lines of exactly 19 characters: missing
            /// lines become 19 spaces, short lines are padded and long ones are cut. For example, {
            /// "HELLO" } becomes "HELLO" plus 14 spaces, followed by eight lines of 19 spaces. The
            /// getter hands out the array itself, so the editing code changes lines in place
            /// without passing through this setter again.
            /// </summary>
            public string[] Text
            {
                get { return text; }
                set
                {
                    text = new string[9];
                    for (int i = 0; i < 9; i++)
                    {
                        // A null value, which EnterEditMode passes on purpose, gives nine blank
                        // lines.
                        string sLine = value != null && i < value.Length ? value[i] : "                   ";
                        while (sLine.Length < 19)
                        {
                            sLine += " ";
                        }
                        if (sLine.Length > 19)
                        {
                            sLine = sLine.Substring(0, 19);
                        }

                        text[i] = sLine;
                    }
                }
            }

            public NewBootImage BackgroundImage
            {
                get
                {
                    CheckType(BootViewEntryType.Collection);
                    return backgroundImage;
                }
                set
                {
                    CheckType(BootViewEntryType.Collection);
                    this.backgroundImage = value;
                }
            }

            public NewBootImage MarkerImage
            {
                get
                {
                    CheckType(BootViewEntryType.Collection);
                    return markerImage;
                }
                set
                {
                    CheckType(BootViewEntryType.Collection);
                    this.markerImage = value;
                }
            }

            /// <summary>
            /// Unlike the images above, SelectImage and Font have no type check.
            /// </summary>
            public NewBootImage SelectImage
            {
                get { return selectImage; }
                set { selectImage = value; }
            }

            public NewBootFont Font
            {
                get { return font; }
                set { font = value; }
            }

            public BootViewEntryCollection Entries
            {
                get
                {
                    CheckType(BootViewEntryType.Collection);
                    return entries;
                }
                set
                {
                    CheckType(BootViewEntryType.Collection);
                    entries = value;
                }
            }

            /// <summary>
            /// Prefix for select.txt. SaveSelectText appends the file name directly, so the value
            /// must already end with a path separator.
            /// </summary>
            public string Path
            {
                get { return path; }
                set { path = value; }
            }
        }

        /// <summary>
        /// Select moves the marker between tiles. EditText edits the selected tile's lines and
        /// shows a blinking cursor instead of the marker.
        /// </summary>
        private enum EditMode
        {
            Select, EditText
        }

        /// <summary>
        /// rootEntry is the top of the tree and viewEntry is the collection being shown.
        /// selectedEntryIndex indexes viewEntry.Entries and is reset to 0 whenever viewEntry
        /// changes.
        /// </summary>
        private BootViewEntry rootEntry;
        private BootViewEntry viewEntry;
        private int selectedEntryIndex;

        private EditMode mode;
        private int editCursorX;
        private int editCursorY;
        private bool showCursor;

        /// <summary>
        /// Copy of the selected tile's lines, taken by EnterEditMode; Escape puts it back.
        /// </summary>
        string[] oldText;

        /// <summary>
        /// Opaque stops the background erase, and the other two styles route all drawing through
        /// one off-screen buffer. OnPaint must therefore cover the whole area itself.
        /// </summary>
        public BootView()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            Graphics g = pe.Graphics;

            try
            {
                // The control is opaque, so what a smaller or missing background leaves uncovered
                // is cleared first; without a background the tiles sit where they would on a
                // 640x480 one.
                g.Clear(Color.Black);
                // This frame is the grid origin only when the collection has no background. With a
                // background, tiles are laid out from the background's top-left corner, which is
                // centred on the control.
                int nOffsetX = GetViewOffsetX();
                int nOffsetY = GetViewOffsetY();

                if (viewEntry.BackgroundImage != null)
                {
                    nOffsetX = (Width - viewEntry.BackgroundImage.Width) / 2;
                    nOffsetY = (Height - viewEntry.BackgroundImage.Height) / 2;
                    g.DrawImage(viewEntry.BackgroundImage.Image, new Point(nOffsetX, nOffsetY));
                }

                int nCounter = 0;
                foreach (BootViewEntry child in viewEntry.Entries)
                {
                    // Tile n sits in column n % 4 and row n / 4 of 160-pixel cells; for example,
                    // tile 5 is at (160, 160) from the origin.
                    int nChildOffsetX = (nCounter % 4) * 160 + nOffsetX;
                    int nChildOffsetY = (nCounter / 4) * 160 + nOffsetY;
                    if (child.SelectImage != null)
                    {
                        g.DrawImage(child.SelectImage.Image, new Point(nChildOffsetX, nChildOffsetY));
                    }
                    // Glyphs come from the shown collection's font and are 8 wide and 16 tall,
                    // inset 4 pixels from the tile's left edge and 8 from its top. Nineteen
                    // characters take 152 pixels and nine lines take 144, so the text stays inside
                    // the 160x160 tile.
                    if (child.Text != null && viewEntry.Font != null)
                    {
                        int nLineCount = 0;
                        foreach (string sLine in child.Text)
                        {
                            if (sLine != null)
                            {
                                int nCharCount = 0;
                                foreach (char ch in sLine)
                                {
                                    g.DrawImage(viewEntry.Font[ch], new Point(4 + nChildOffsetX + nCharCount * 8, 8 + nChildOffsetY + nLineCount * 16));
                                    nCharCount++;
                                }
                                nLineCount++;
                                if (nLineCount >= 9)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // The cursor block is drawn only inside the selected cell, the one being
                    // edited.
                    if (mode == EditMode.EditText && showCursor && nCounter == selectedEntryIndex)
                    {
                        int nCursorX = 4 + nChildOffsetX + editCursorX * 8;
                        int nCursorY = 8 + nChildOffsetY + editCursorY * 16;

                        g.FillRectangle(Brushes.Black, new Rectangle(nCursorX, nCursorY, 8, 16));
                    }
                    nCounter++;
                }

                // The marker is drawn last so it lies over the tiles, and only in Select mode. Its
                // position comes from the fixed 640x480 frame through GetEntryIndexXPos and
                // GetEntryIndexYPos.
                if (viewEntry.MarkerImage != null && mode == EditMode.Select)
                {
                    g.DrawImage(viewEntry.MarkerImage.Image, new Point(GetEntryIndexXPos(selectedEntryIndex), GetEntryIndexYPos(selectedEntryIndex)));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every position depends on Width and Height, so the whole control is repainted after a
        /// resize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Setting a new tree leaves edit mode first, then shows the root collection with its first
        /// tile selected.
        /// </summary>
        public BootViewEntry RootEntry
        {
            get { return rootEntry; }
            set { EnterSelectMode(); rootEntry = value; viewEntry = rootEntry; selectedEntryIndex = 0; Invalidate(); }
        }

        public BootViewEntry ViewEntry
        {
            get { return viewEntry; }
        }

        /// <summary>
        /// Throws from the list indexer when the index is outside the shown collection, including
        /// when the collection is empty. The Enter and F2 handlers check the index against
        /// Entries.Count before using it.
        /// </summary>
        public BootViewEntry SelectedEntry
        {
            get { return viewEntry.Entries[selectedEntryIndex]; }
        }

        /// <summary>
        /// Left edge of the centred 640x480 frame. It is negative when the control is narrower: a
        /// Width of 600 gives -20.
        /// </summary>
        private int GetViewOffsetX()
        {
            return (Width - 640) / 2;
        }

        private int GetViewOffsetY()
        {
            return (Height - 480) / 2;
        }

        /// <summary>
        /// Used for marker placement and repaint areas, all measured from the 640x480 frame.
        /// </summary>
        private int GetEntryIndexXPos(int nIndex)
        {
            return (nIndex % 4) * 160 + GetViewOffsetX();
        }

        private int GetEntryIndexYPos(int nIndex)
        {
            return (nIndex / 4) * 160 + GetViewOffsetY();
        }

        private Rectangle GetEntryIndexRectangle(int nIndex)
        {
            return new Rectangle(GetEntryIndexXPos(nIndex), GetEntryIndexYPos(nIndex), 160, 160);
        }

        /// <summary>
        /// Repaints only the selected 160x160 cell, which is enough for text and cursor changes.
        /// </summary>
        private void InvalidateSelected()
        {
            Invalidate(GetEntryIndexRectangle(selectedEntryIndex));
        }

        /// <summary>
        /// Ignores indexes outside the shown collection, so moving past the last tile or above the
        /// first row does nothing. Both the old and the new cell are repainted so the marker
        /// visibly moves.
        /// </summary>
        private void MoveMarker(int nNewIndex)
        {
            if (viewEntry != null && nNewIndex >= 0 && nNewIndex < viewEntry.Entries.Count)
            {
                int nOldIndex = selectedEntryIndex;
                selectedEntryIndex = nNewIndex;

                Invalidate(GetEntryIndexRectangle(nOldIndex));
                Invalidate(GetEntryIndexRectangle(selectedEntryIndex));
            }
        }

        /// <summary>
        /// The form would otherwise take arrows, Enter and Escape for focus moves and its accept
        /// and cancel buttons. Claiming them routes them to OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Right || keyData == Keys.Left || keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Enter || keyData == Keys.Escape || base.IsInputKey(keyData);
        }

        /// <summary>
        /// Makes the cursor visible at once and starts a fresh 500 ms interval, so the cursor does
        /// not blink off right after a keystroke.
        /// </summary>
        protected void RestartCursor()
        {
            timerCursor.Stop();
            timerCursor.Enabled = false;
            showCursor = true;
            timerCursor.Start();
            timerCursor.Enabled = true;
        }

        /// <summary>
        /// Inserts a printable character at the cursor and drops the line's last character, so the
        /// line keeps its 19 characters.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (mode == EditMode.EditText && e.KeyChar >= 32 && e.KeyChar <= 127)
            {
                string sLine = SelectedEntry.Text[editCursorY];
                sLine = sLine.Substring(0, editCursorX) + e.KeyChar + sLine.Substring(editCursorX, sLine.Length - editCursorX - 1);
                SelectedEntry.Text[editCursorY] = sLine;
                editCursorX++;
                // At column 18 the cursor stays put. The next key then replaces the last
                // character, because the right-hand part becomes Substring(18, 0), which is empty.
                if (editCursorX == 19)
                {
                    editCursorX = 18;
                }

                RestartCursor();
                InvalidateSelected();

                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Drops trailing lines that are all 19 spaces, trims trailing spaces from the rest and
        /// ends each line with CRLF. Lines "HELLO", blank, "WORLD" and six blanks give
        /// "HELLO\r\n\r\nWORLD\r\n". Nine blank lines give an empty file.
        /// </summary>
        private void SaveSelectText()
        {
            string[] aLines = (string[])SelectedEntry.Text.Clone();
            int nLastIndex;
            for (nLastIndex = 8; nLastIndex >= 0 && aLines[nLastIndex] == "                   "; nLastIndex--)
            {
                aLines[nLastIndex] = null;
            }

            string sText = "";
            // Stops at the first null, which can only be one of the trailing lines nulled above.
            for (int i = 0; i < 9 && aLines[i] != null; i++)
            {
                sText += aLines[i].TrimEnd(new char[] { ' ' }) + "\r\n";
            }

            try
            {
                // Overwrites the file with ASCII text. An IOException is reported in a message
                // box, and the edited lines stay in memory.
                StreamWriter sw = new StreamWriter(SelectedEntry.Path + "select.txt", false, Encoding.ASCII);
                sw.Write(sText);
                sw.Close();
            }
            catch (IOException)
            {
                MessageBox.Show("Unable to write select.txt");
            }
        }

        /// <summary>
        /// Changes the Text array in place; only Escape reads oldText.
        /// </summary>
        protected void OnKeyDown_EditText(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Goes through the Text setter, so the restored lines are normalised again and
                    // the entry gets a fresh array.
                    SelectedEntry.Text = oldText;

                    EnterSelectMode();
                    e.Handled = true;
                    break;

                case Keys.Enter:
                    // Leaving edit mode first removes the cursor from the cell before the file is
                    // written.
                    EnterSelectMode();
                    e.Handled = true;

                    SaveSelectText();
                    break;

                case Keys.Delete:
                    {
                        string sLine = SelectedEntry.Text[editCursorY];
                        // Removes the character under the cursor and appends a space to keep 19
                        // characters; the cursor does not move.
                        sLine = sLine.Substring(0, editCursorX) + sLine.Substring(editCursorX + 1) + " ";
                        SelectedEntry.Text[editCursorY] = sLine;

                        RestartCursor();
                        InvalidateSelected();

                        e.Handled = true;
                    }
                    break;

                // Removes the character left of the cursor, pulls the rest of the line left and
                // pads it with a space. At column 0 nothing happens and the key stays unhandled.
                case Keys.Back:
                    if (editCursorX > 0)
                    {
                        string sLine = SelectedEntry.Text[editCursorY];
                        sLine = sLine.Substring(0, editCursorX - 1) + sLine.Substring(editCursorX) + " ";
                        SelectedEntry.Text[editCursorY] = sLine;
                        editCursorX--;

                        RestartCursor();
                        InvalidateSelected();

                        e.Handled = true;
                    }
                    break;

                case Keys.Right:
                    if (editCursorX < 18)
                    {
                        editCursorX++;

                        RestartCursor();
                        InvalidateSelected();
                    }
                    e.Handled = true;
                    break;

                case Keys.Left:
                    if (editCursorX > 0)
                    {
                        editCursorX--;

                        RestartCursor();
                        InvalidateSelected();
                    }
                    e.Handled = true;
                    break;

                case Keys.Down:
                    if (editCursorY < 8)
                    {
                        editCursorY++;

                        RestartCursor();
                        InvalidateSelected();
                    }
                    e.Handled = true;
                    break;

                case Keys.Up:
                    if (editCursorY > 0)
                    {
                        editCursorY--;

                        RestartCursor();
                        InvalidateSelected();
                    }
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Right and Left never leave the current row of four: Right on tile 3 does nothing. Up and
        /// Down step by four, and MoveMarker drops moves past either end.
        /// </summary>
        protected void OnKeyDown_Select(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Right:
                    if (selectedEntryIndex % 4 != 3)
                    {
                        MoveMarker(selectedEntryIndex + 1);
                    }
                    e.Handled = true;
                    break;
                case Keys.Left:
                    if (selectedEntryIndex % 4 != 0)
                    {
                        MoveMarker(selectedEntryIndex - 1);
                    }
                    e.Handled = true;
                    break;
                case Keys.Down:
                    MoveMarker(selectedEntryIndex + 4);
                    e.Handled = true;
                    break;
                case Keys.Up:
                    MoveMarker(selectedEntryIndex - 4);
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    // An empty collection, such as an opened folder without sub-folders, has no
                    // entry to open or edit.
                    if (selectedEntryIndex < viewEntry.Entries.Count && viewEntry.Entries[selectedEntryIndex].Type == BootViewEntry.BootViewEntryType.Collection)
                    {
                        // The chosen child becomes the shown collection; its Parent must be set
                        // for Escape to come back.
                        viewEntry = viewEntry.Entries[selectedEntryIndex];
                        selectedEntryIndex = 0;
                        Invalidate();
                    }
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    if (viewEntry.Parent != null)
                    {
                        // Returns to the parent collection with its first tile selected, not the
                        // tile that was opened.
                        viewEntry = viewEntry.Parent;
                        selectedEntryIndex = 0;
                        Invalidate();
                    }
                    e.Handled = true;
                    break;
                case Keys.F2:
                    // F2 on an empty collection does nothing.
                    if (selectedEntryIndex < viewEntry.Entries.Count)
                    {
                        EnterEditMode();
                    }
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Routes keys by mode before the base call, so KeyDown handlers on the control already see
        /// e.Handled set.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (mode)
            {
                case EditMode.Select:
                    OnKeyDown_Select(e);
                    break;
                case EditMode.EditText:
                    OnKeyDown_EditText(e);
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Maps a click inside the 640x480 frame to the tile under it. Frame position (330, 170) is
        /// row 1, column 2, so index 6. MoveMarker ignores tiles that do not exist, and clicks are
        /// ignored while editing.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (mode == EditMode.Select)
            {
                int nX = e.X - GetViewOffsetX();
                int nY = e.Y - GetViewOffsetY();
                if (nX >= 0 && nX < 640 && nY >= 0 && nY < 480)
                {
                    MoveMarker((nY / 160) * 4 + (nX / 160));
                }
            }
            base.OnMouseDown(e);
        }

        public void EnterEditMode()
        {
            // Keeps a separate copy of the lines so Escape can restore them; the Text array itself
            // is modified in place during editing. A tile without select.txt has no text yet and
            // is edited from the nine blank lines that the setter makes of null.
            if (SelectedEntry.Text == null)
            {
                SelectedEntry.Text = null;
            }
            oldText = new string[9];
            for (int i = 0; i < 9; i++)
            {
                oldText[i] = SelectedEntry.Text[i];
            }

            // The cursor starts at the tile's top-left character.
            mode = EditMode.EditText;

            editCursorX = 0;
            editCursorY = 0;

            RestartCursor();
            InvalidateSelected();
        }

        /// <summary>
        /// Stops the blink timer and repaints the selected cell, so the cursor disappears and the
        /// marker is drawn again.
        /// </summary>
        private void EnterSelectMode()
        {
            mode = EditMode.Select;

            editCursorX = 0;
            editCursorY = 0;

            timerCursor.Stop();

            InvalidateSelected();
        }

        /// <summary>
        /// Flips visibility every 500 ms; OnPaint draws the cursor only while showCursor is true.
        /// </summary>
        private void timerCursor_Tick(object sender, EventArgs e)
        {
            showCursor = !showCursor;
            InvalidateSelected();
        }
    }
}
