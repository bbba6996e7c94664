/*
 * Shows a boot menu built from a folder tree and lets the user load, export or write back the font
 * it is drawn with, or view any file's raw bits instead. OpenFolder turns each folder into an
 * entry through CreateEntry, then looks for a boot.bin beside them to load a font. The font field
 * is shared state: CreateEntry gives it to each collection as it is built, and LoadFont pushes a
 * new one into an existing tree through SetFont. Each menu handler shows a dialog, acts only on
 * OK, and then calls FocusView.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace oneganizer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Null until a font loads; while it is null, the export and write menu items do nothing.
        /// </summary>
        private NewBootFont font;

        public MainForm()
        {
            InitializeComponent();
            // The menu strip's height depends on the platform's menu font; the 640x480 menu goes
            // below it.
            ClientSize = new Size(640, menuStrip.Height + 480);
        }

        /// <summary>
        /// Builds the entry tree from the folder: the root and every folder with sub-folders is a
        /// collection of its sub-folders, sorted by name; any other folder is a plain entry.
        /// </summary>
        private BootView.BootViewEntry CreateEntry(string sPath, BootView.BootViewEntry parent)
        {
            string[] aFolders = Directory.GetDirectories(sPath);
            Array.Sort(aFolders);

            // The root is a collection even with no sub-folders, so it always has an Entries list.
            BootView.BootViewEntry entry = new BootView.BootViewEntry(parent == null || aFolders.Length > 0 ? BootView.BootViewEntry.BootViewEntryType.Collection : BootView.BootViewEntry.BootViewEntryType.Entry);
            entry.Parent = parent;
            // Ends the path with exactly one separator, so "menu" and "menu/" both become "menu/"
            // and the file names below can be appended directly.
            entry.Path = sPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (File.Exists(entry.Path + "select.txt"))
            {
                // Each line of the file becomes one element of Text.
                entry.Text = File.ReadAllLines(entry.Path + "select.txt", Encoding.ASCII);
            }
            entry.SelectImage = LoadImage(entry.Path + "select.png");

            if (entry.Type == BootView.BootViewEntry.BootViewEntryType.Collection)
            {
                entry.BackgroundImage = LoadImage(entry.Path + "background.png");
                entry.MarkerImage = LoadImage(entry.Path + "marker.png");
                // Takes whatever font is loaded now, possibly null; a later LoadFont replaces it
                // through SetFont.
                entry.Font = font;
                entry.Entries = new BootView.BootViewEntryCollection();
                foreach (string sFolder in aFolders)
                {
                    // Recursion depth follows folder depth, and each child keeps a link back to
                    // this entry.
                    entry.Entries.Add(CreateEntry(sFolder, entry));
                }
            }
            return entry;
        }

        private static NewBootImage LoadImage(string sPath)
        {
            // A missing file gives null, but a file that exists and Image.FromFile cannot read
            // throws out of CreateEntry.
            return File.Exists(sPath) ? new NewBootImage(sPath) : null;
        }

        /// <summary>
        /// Only collections hold a font, so plain entries are passed over and their children are
        /// not visited.
        /// </summary>
        private void SetFont(BootView.BootViewEntry entry)
        {
            if (entry.Type == BootView.BootViewEntry.BootViewEntryType.Collection)
            {
                entry.Font = font;
                foreach (BootView.BootViewEntry child in entry.Entries)
                {
                    SetFont(child);
                }
            }
        }

        public void OpenFolder(string sPath)
        {
            // Replaces the whole tree; if the folder has no boot.bin, the previous font stays in
            // use.
            bootView.RootEntry = CreateEntry(sPath, null);

            string sBootBin = Path.Combine(sPath, "boot.bin");
            if (File.Exists(sBootBin))
            {
                // Runs after the tree is built, so SetFont reaches the new entries.
                LoadFont(sBootBin);
            }

            // Points the boot.bin dialog used by the write menu item at this folder.
            openBootBinDialog.InitialDirectory = sPath;
            monochromeView.Visible = false;
            bootView.Visible = true;
            bootView.Focus();
        }

        /// <summary>
        /// Shows the file's bytes as a 1-bit picture in place of the menu.
        /// </summary>
        public void ViewBinaryFile(string sPath)
        {
            byte[] aData = File.ReadAllBytes(sPath);
            monochromeView.SetData(aData, 0, aData.Length);

            bootView.Visible = false;
            monochromeView.Visible = true;
            monochromeView.Focus();
        }

        /// <summary>
        /// Loads a font from a boot.bin or a font image and draws the open menu with it; a file
        /// that NewBootFont refuses leaves the font as it was.
        /// </summary>
        public void LoadFont(string sPath)
        {
            try
            {
                // The finally block closes the stream even when the constructor throws; the outer
                // catch then handles that exception.
                FileStream fs = File.OpenRead(sPath);
                try
                {
                    font = new NewBootFont(fs);
                }
                finally
                {
                    fs.Close();
                }
            }
            catch (Exception)
            {
                // Any failure, including opening the file, ends here, leaving both font and tree
                // unchanged.
                MessageBox.Show("Unable to load a font from " + sPath, "Error");
                return;
            }

            // With no folder open the font is only stored; the next CreateEntry picks it up.
            if (bootView.RootEntry != null)
            {
                SetFont(bootView.RootEntry);
                bootView.Invalidate();
            }
        }

        /// <summary>
        /// Under Mono the focus does not go back to the view when a dialog closes.
        /// </summary>
        private void FocusView()
        {
            if (ActiveControl != null)
            {
                // Refocuses whichever view was active, the menu or the bit view.
                ActiveControl.Focus();
            }
        }

        private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                OpenFolder(folderBrowserDialog.SelectedPath);
            }
            FocusView();
        }

        private void loadFontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFontDialog.ShowDialog() == DialogResult.OK)
            {
                LoadFont(openFontDialog.FileName);
            }
            FocusView();
        }

        private void exportFontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The && skips the dialog entirely when no font is loaded.
            if (font != null && exportFontDialog.ShowDialog() == DialogResult.OK)
            {
                font.Save(exportFontDialog.FileName);
            }
            FocusView();
        }

        private void writeFontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (font != null && openBootBinDialog.ShowDialog() == DialogResult.OK)
            {
                font.SaveToBootBin(openBootBinDialog.FileName);
            }
            FocusView();
        }

        private void viewBinaryFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openBinaryFileDialog.ShowDialog() == DialogResult.OK)
            {
                ViewBinaryFile(openBinaryFileDialog.FileName);
            }
            FocusView();
        }
    }
}
