namespace oneganizer
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewBinaryFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bootView = new oneganizer.BootView();
            this.monochromeView = new oneganizer.MonochromeView();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFontDialog = new System.Windows.Forms.OpenFileDialog();
            this.exportFontDialog = new System.Windows.Forms.SaveFileDialog();
            this.openBootBinDialog = new System.Windows.Forms.OpenFileDialog();
            this.openBinaryFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.fontToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(640, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFolderToolStripMenuItem,
            this.viewBinaryFileToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openFolderToolStripMenuItem
            // 
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            this.openFolderToolStripMenuItem.Text = "&Open folder...";
            this.openFolderToolStripMenuItem.Click += new System.EventHandler(this.openFolderToolStripMenuItem_Click);
            // 
            // viewBinaryFileToolStripMenuItem
            // 
            this.viewBinaryFileToolStripMenuItem.Name = "viewBinaryFileToolStripMenuItem";
            this.viewBinaryFileToolStripMenuItem.Text = "&View binary file...";
            this.viewBinaryFileToolStripMenuItem.Click += new System.EventHandler(this.viewBinaryFileToolStripMenuItem_Click);
            // 
            // fontToolStripMenuItem
            // 
            this.fontToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadFontToolStripMenuItem,
            this.exportFontToolStripMenuItem,
            this.writeFontToolStripMenuItem});
            this.fontToolStripMenuItem.Name = "fontToolStripMenuItem";
            this.fontToolStripMenuItem.Text = "F&ont";
            // 
            // loadFontToolStripMenuItem
            // 
            this.loadFontToolStripMenuItem.Name = "loadFontToolStripMenuItem";
            this.loadFontToolStripMenuItem.Text = "&Load...";
            this.loadFontToolStripMenuItem.Click += new System.EventHandler(this.loadFontToolStripMenuItem_Click);
            // 
            // exportFontToolStripMenuItem
            // 
            this.exportFontToolStripMenuItem.Name = "exportFontToolStripMenuItem";
            this.exportFontToolStripMenuItem.Text = "&Export image...";
            this.exportFontToolStripMenuItem.Click += new System.EventHandler(this.exportFontToolStripMenuItem_Click);
            // 
            // writeFontToolStripMenuItem
            // 
            this.writeFontToolStripMenuItem.Name = "writeFontToolStripMenuItem";
            this.writeFontToolStripMenuItem.Text = "&Write to boot.bin...";
            this.writeFontToolStripMenuItem.Click += new System.EventHandler(this.writeFontToolStripMenuItem_Click);
            // 
            // bootView
            // 
            this.bootView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bootView.Location = new System.Drawing.Point(0, 24);
            this.bootView.Name = "bootView";
            this.bootView.Size = new System.Drawing.Size(640, 480);
            this.bootView.TabIndex = 1;
            this.bootView.Visible = false;
            // 
            // monochromeView
            // 
            this.monochromeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.monochromeView.Location = new System.Drawing.Point(0, 24);
            this.monochromeView.Name = "monochromeView";
            this.monochromeView.Size = new System.Drawing.Size(640, 480);
            this.monochromeView.TabIndex = 2;
            this.monochromeView.Visible = false;
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // openFontDialog
            // 
            this.openFontDialog.Filter = "boot.bin or font image|*.bin;*.png;*.bmp;*.gif|All files|*.*";
            // 
            // exportFontDialog
            // 
            this.exportFontDialog.DefaultExt = "png";
            this.exportFontDialog.Filter = "PNG image|*.png";
            // 
            // openBootBinDialog
            // 
            this.openBootBinDialog.Filter = "boot.bin|*.bin|All files|*.*";
            // 
            // openBinaryFileDialog
            // 
            this.openBinaryFileDialog.Filter = "All files|*.*";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(640, 504);
            this.Controls.Add(this.bootView);
            this.Controls.Add(this.monochromeView);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "oneganizer";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadFontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewBinaryFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportFontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeFontToolStripMenuItem;
        private BootView bootView;
        private MonochromeView monochromeView;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFontDialog;
        private System.Windows.Forms.SaveFileDialog exportFontDialog;
        private System.Windows.Forms.OpenFileDialog openBootBinDialog;
        private System.Windows.Forms.OpenFileDialog openBinaryFileDialog;
    }
}
