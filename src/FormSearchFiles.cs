/*
 * Lets the user pick a folder, searches it and all its subfolders on the UI thread, and lists
 * every file whose extension is .mbox, .mbx or .mbs, or that has no extension, as an unchecked
 * grid row. The search runs inside the Search click handler. Application.DoEvents after each added
 * row keeps the window painting and lets the Stop click set the shared stopSearch flag, which both
 * the root loop and the recursive GetAlldirectories read. Ok copies the checked paths into
 * globalVarTelvaren.mboxFileList, and Cancel empties that list. Both hide the form rather than
 * close it, and no code shown here clears the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RenriTia._0_
{
    public class FormSearchFiles : Form
    {
        /// <summary>
        /// Reset at the start of every search and set by Stop. It is read before each folder and
        /// each file, so it can change mid-search only because DoEvents lets the Stop handler run
        /// on the same thread.
        /// </summary>
        private bool stopSearch = false;
        private Panel panel3;
        private Panel panel4;
        private DataGridView dgvFiles;
        private Button btnSearch;
        private Button btnBrowse;
        private Label lblHelp;
        private Panel panel6;
        private Button btnCancel;
        private Panel panel2;
        private Button btnOk;
        private Panel panel5;
        private Label label1;
        private Panel panel1;
        private Label label2;
        private ProgressBar progressBar1;
        private Label label3;
        private DataGridViewCheckBoxColumn Column2;
        private DataGridViewTextBoxColumn Column1;
        private CheckBox chkbAll;
        private CheckBox chkbUncheck;
        private Button btnStop;
        private TextBox txtbPath;
        private PictureBox pictureBox1;
        private IContainer components = null;

        public FormSearchFiles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Search and both check boxes start disabled. Browse enables Search once a folder is
        /// chosen, and a search enables the check boxes only when rows exist.
        /// </summary>
        private void FormSearchFiles_Load(object sender, EventArgs e)
        {
            label3.Visible = false;
            progressBar1.Style = ProgressBarStyle.Continuous;
            btnSearch.Enabled = false;
            chkbAll.Enabled = false;
            chkbUncheck.Enabled = false;
            btnStop.Visible = false;
            // Index 1 is the path column and index 0 is the check column, matching the AddRange
            // order in InitializeComponent.
            dgvFiles.Columns[1].HeaderCell.Style.Font = new System.Drawing.Font("Open Sans", 9);
            dgvFiles.Columns[1].DefaultCellStyle.Font = new System.Drawing.Font("Open Sans", 9);
            dgvFiles.RowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            dgvFiles.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
        }

        /// <summary>
        /// txtbPath is disabled in the designer, so an OK result here is the only shown way to set
        /// the path.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = Application.ProductName;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtbPath.Text = folderBrowserDialog.SelectedPath;
                btnSearch.Enabled = true;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            stopSearch = false;
            btnSearch.Enabled = false;
            progressBar1.Style = ProgressBarStyle.Marquee;
            // Repaints before the blocking enumeration so that the marquee and Stop button appear.
            Application.DoEvents();
            label3.Visible = true;
            btnStop.Visible = true;
            // A path containing either system folder name gets no search, but the controls are
            // still restored below.
            if (!txtbPath.Text.Contains("$RECYCLE.BIN") && !txtbPath.Text.Contains("System Volume Information"))
            {
                try
                {
                    // Path.GetExtension returns "" for a name with no dot, so extensionless files
                    // are listed too. Case is ignored. For example, "Inbox", "a.mbx" and "B.MBOX"
                    // match, but "a.txt" does not.
                    IEnumerable<string> enumerable = from s in Directory.EnumerateFiles(txtbPath.Text + "\\", "*.*")
                                                     where Path.GetExtension(s).ToLower() == ".mbox" || Path.GetExtension(s).ToLower() == ".mbx" || Path.GetExtension(s).ToLower() == ".mbs" || Path.GetExtension(s) == ""
                                                     select s;
                    // EnumerateFiles is lazy, so after a stop the rest of the folder is not read.
                    foreach (string item in enumerable)
                    {
                        if (stopSearch)
                        {
                            break;
                        }
                        // The checkbox cell starts false and cell 1 holds the full path.
                        dgvFiles.Rows.Add(false, item);
                        Application.DoEvents();
                    }
                    // An exception in the root file or folder listing lands in the empty catch and
                    // also skips all subfolders.
                    string[] allDirectories = Directory.GetDirectories(txtbPath.Text);
                    // Subfolders are searched depth first, only after all root files are added.
                    GetAlldirectories(allDirectories);
                }
                catch
                {
                }
                if (dgvFiles.Rows.Count > 0)
                {
                    dgvFiles.ClearSelection();
                    chkbUncheck.Enabled = true;
                    chkbAll.Enabled = true;
                }
            }
            // Runs whether the search finished, was stopped or threw.
            progressBar1.Style = ProgressBarStyle.Continuous;
            label3.Visible = false;
            btnStop.Visible = false;
            btnSearch.Enabled = true;
        }
        /// <summary>
        /// Lists matching files in each folder, then recurses into its subfolders, so the recursion
        /// goes as deep as the folders are nested. A folder whose path contains either system name
        /// is skipped along with its subtree. An exception in one folder, such as access denied,
        /// skips its remaining files and all its subfolders, and the sibling folders still run.
        /// </summary>
        public void GetAlldirectories(string[] allDirectories)
        {
            foreach (string text in allDirectories)
            {
                // After a stop, each recursion level exits at its next folder.
                if (stopSearch)
                {
                    break;
                }
                if (!text.Contains("$RECYCLE.BIN") && !text.Contains("System Volume Information"))
                {
                    try
                    {
                        IEnumerable<string> enumerable = from s in Directory.EnumerateFiles(text, "*.*")
                                                         where Path.GetExtension(s).ToLower() == ".mbox" || Path.GetExtension(s).ToLower() == ".mbx" || Path.GetExtension(s).ToLower() == ".mbs" || Path.GetExtension(s) == ""
                                                         select s;
                        foreach (string item in enumerable)
                        {
                            if (stopSearch)
                            {
                                break;
                            }
                            dgvFiles.Rows.Add(false, item);
                            Application.DoEvents();
                        }
                        string[] directories = Directory.GetDirectories(text);
                        if (directories.Length != 0)
                        {
                            GetAlldirectories(directories);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on becoming checked. Setting chkbUncheck.Checked to false raises that box's
        /// handler, which does nothing while it is unchecked.
        /// </summary>
        private void chkbAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbAll.Checked)
            {
                chkbUncheck.Checked = false;
                foreach (DataGridViewRow dataGridViewRow in dgvFiles.Rows)
                {
                    dataGridViewRow.Cells[0].Value = true;
                }
            }
        }

        private void chkbUncheck_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbUncheck.Checked)
            {
                chkbAll.Checked = false;
                foreach (DataGridViewRow dataGridViewRow in dgvFiles.Rows)
                {
                    dataGridViewRow.Cells[0].Value = false;
                }
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            stopSearch = true;
        }

        /// <summary>
        /// The empty shared list is how a caller would see that no file was chosen.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            globalVarTelvaren.mboxFileList.Clear();
            Hide();
        }

        /// <summary>
        /// With licenseType "Personal" and two rows checked, the list gets 2 paths, the warning
        /// shows, the list is cleared and the form stays open. With one row checked, the form
        /// hides.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // This counts rows, not checked rows, so with rows present but none checked the list
            // ends empty and the form still hides.
            if (dgvFiles.Rows.Count == 0)
            {
                MessageBox.Show("Please add some Mbox file(s).", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            globalVarTelvaren.mboxFileList.Clear();
            foreach (DataGridViewRow dataGridViewRow in dgvFiles.Rows)
            {
                // This compares the boxed cell value. Search adds false, and the check-all
                // handlers and grid edits store a bool.
                if (dataGridViewRow.Cells[0].Value.Equals(true))
                {
                    globalVarTelvaren.mboxFileList.Add(dataGridViewRow.Cells[1].Value.ToString());
                }
            }
            if (globalVarTelvaren.licenseType == "Personal" && globalVarTelvaren.mboxFileList.Count > 1)
            {
                MessageBox.Show("Personal License supports single file conversion at a time." + Environment.NewLine + "Kindly upgrade your license for Batch Conversion", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                globalVarTelvaren.mboxFileList.Clear();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// components is null unless the designer created non-control components, so only the base
        /// dispose may run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless form whose top panel serves as the title bar. The grid gets the
        /// check column before the path column, which is why the other code uses cell indices 0 and
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSearchFiles));
            panel3 = new Panel();
            panel4 = new Panel();
            dgvFiles = new DataGridView();
            Column2 = new DataGridViewCheckBoxColumn();
            Column1 = new DataGridViewTextBoxColumn();
            btnSearch = new Button();
            btnBrowse = new Button();
            lblHelp = new Label();
            panel6 = new Panel();
            btnCancel = new Button();
            panel2 = new Panel();
            btnOk = new Button();
            panel5 = new Panel();
            label1 = new Label();
            panel1 = new Panel();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            progressBar1 = new ProgressBar();
            label3 = new Label();
            chkbAll = new CheckBox();
            chkbUncheck = new CheckBox();
            btnStop = new Button();
            txtbPath = new TextBox();
            ((ISupportInitialize)dgvFiles).BeginInit();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // panel3
            panel3.BackColor = System.Drawing.Color.DimGray;
            panel3.Location = new System.Drawing.Point(0, -7);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(1, 464);
            panel3.TabIndex = 28;
            // panel4
            panel4.BackColor = System.Drawing.Color.DimGray;
            panel4.Location = new System.Drawing.Point(621, 1);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(1, 456);
            panel4.TabIndex = 29;
            // dgvFiles
            dgvFiles.AllowUserToAddRows = false;
            dgvFiles.BackgroundColor = System.Drawing.Color.White;
            dgvFiles.BorderStyle = BorderStyle.Fixed3D;
            dgvFiles.CellBorderStyle = DataGridViewCellBorderStyle.None;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.Black;
            headerStyle.Font = new System.Drawing.Font("Open Sans", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            headerStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dgvFiles.ColumnHeadersDefaultCellStyle = headerStyle;
            dgvFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvFiles.Columns.AddRange(new DataGridViewColumn[] { Column2, Column1 });
            dgvFiles.Location = new System.Drawing.Point(24, 173);
            dgvFiles.Name = "dgvFiles";
            dgvFiles.RowHeadersVisible = false;
            dgvFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvFiles.Size = new System.Drawing.Size(576, 193);
            dgvFiles.TabIndex = 27;
            // Column2
            Column2.FillWeight = 50f;
            Column2.HeaderText = "";
            Column2.Name = "Column2";
            Column2.Width = 30;
            // Column1
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.HeaderText = "MBOX File(s)";
            Column1.Name = "Column1";
            // btnSearch
            btnSearch.BackColor = System.Drawing.Color.White;
            btnSearch.Cursor = Cursors.Hand;
            btnSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(41, 55, 80);
            btnSearch.FlatStyle = FlatStyle.Flat;
            btnSearch.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnSearch.Image = (System.Drawing.Image)resources.GetObject("btnSearch.Image");
            btnSearch.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSearch.Location = new System.Drawing.Point(517, 103);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new System.Drawing.Size(83, 28);
            btnSearch.TabIndex = 25;
            btnSearch.Text = "   Search";
            btnSearch.UseVisualStyleBackColor = false;
            btnSearch.Click += new EventHandler(btnSearch_Click);
            // btnBrowse
            btnBrowse.BackColor = System.Drawing.Color.White;
            btnBrowse.Cursor = Cursors.Hand;
            btnBrowse.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(41, 55, 80);
            btnBrowse.FlatStyle = FlatStyle.Flat;
            btnBrowse.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnBrowse.Location = new System.Drawing.Point(439, 103);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(72, 28);
            btnBrowse.TabIndex = 24;
            btnBrowse.Text = "Browse";
            btnBrowse.UseVisualStyleBackColor = false;
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            // lblHelp
            lblHelp.AutoSize = true;
            lblHelp.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblHelp.ForeColor = System.Drawing.Color.Black;
            lblHelp.Location = new System.Drawing.Point(21, 58);
            lblHelp.Name = "lblHelp";
            lblHelp.Size = new System.Drawing.Size(518, 36);
            lblHelp.TabIndex = 23;
            lblHelp.Text = "Click browse button to select and list and then click Search button to finds the folders \r\ncontaining MBOX File(s). ";
            // panel6
            panel6.BackColor = System.Drawing.Color.Gray;
            panel6.Location = new System.Drawing.Point(-3, 41);
            panel6.Name = "panel6";
            panel6.Size = new System.Drawing.Size(638, 1);
            panel6.TabIndex = 23;
            // btnCancel
            btnCancel.BackColor = System.Drawing.Color.White;
            btnCancel.Cursor = Cursors.Hand;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Open Sans", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnCancel.ForeColor = System.Drawing.Color.Black;
            btnCancel.Location = new System.Drawing.Point(520, 7);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(80, 28);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // panel2
            panel2.BackColor = System.Drawing.Color.FromArgb(41, 55, 80);
            panel2.Controls.Add(panel6);
            panel2.Controls.Add(btnCancel);
            panel2.Controls.Add(btnOk);
            panel2.Location = new System.Drawing.Point(0, 416);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(623, 42);
            panel2.TabIndex = 22;
            // btnOk
            btnOk.BackColor = System.Drawing.Color.White;
            btnOk.Cursor = Cursors.Hand;
            btnOk.FlatAppearance.BorderSize = 0;
            btnOk.FlatStyle = FlatStyle.Flat;
            btnOk.Font = new System.Drawing.Font("Open Sans", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnOk.ForeColor = System.Drawing.Color.Black;
            btnOk.Location = new System.Drawing.Point(407, 7);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(80, 28);
            btnOk.TabIndex = 0;
            btnOk.Text = "Ok";
            btnOk.UseVisualStyleBackColor = false;
            btnOk.Click += new EventHandler(btnOk_Click);
            // panel5
            panel5.BackColor = System.Drawing.Color.DimGray;
            panel5.Location = new System.Drawing.Point(-19, 0);
            panel5.Name = "panel5";
            panel5.Size = new System.Drawing.Size(647, 1);
            panel5.TabIndex = 23;
            // label1
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.ForeColor = System.Drawing.Color.WhiteSmoke;
            label1.Location = new System.Drawing.Point(32, 5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(118, 18);
            label1.TabIndex = 2;
            label1.Text = "Search MBOX Files";
            // panel1
            panel1.BackColor = System.Drawing.Color.FromArgb(41, 55, 80);
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(panel5);
            panel1.Controls.Add(label1);
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(623, 28);
            panel1.TabIndex = 21;
            // pictureBox1
            pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new System.Drawing.Point(3, 4);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(20, 20);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 24;
            pictureBox1.TabStop = false;
            // label2
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Open Sans Semibold", 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            label2.ForeColor = System.Drawing.Color.Black;
            label2.Location = new System.Drawing.Point(20, 33);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(250, 20);
            label2.TabIndex = 30;
            label2.Text = "Find and Select the Source Folder";
            // progressBar1
            progressBar1.Location = new System.Drawing.Point(51, 373);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(458, 14);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 31;
            // label3
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label3.ForeColor = System.Drawing.Color.FromArgb(9, 66, 186);
            label3.Location = new System.Drawing.Point(48, 391);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(285, 18);
            label3.TabIndex = 32;
            label3.Text = "Searching MBOX/MBX/MBS Files.. Please wait...\r\n";
            // chkbAll
            chkbAll.AutoSize = true;
            chkbAll.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            chkbAll.Location = new System.Drawing.Point(35, 143);
            chkbAll.Name = "chkbAll";
            chkbAll.Size = new System.Drawing.Size(80, 22);
            chkbAll.TabIndex = 33;
            chkbAll.Text = "Check All";
            chkbAll.UseVisualStyleBackColor = true;
            chkbAll.CheckedChanged += new EventHandler(chkbAll_CheckedChanged);
            // chkbUncheck
            chkbUncheck.AutoSize = true;
            chkbUncheck.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            chkbUncheck.Location = new System.Drawing.Point(148, 143);
            chkbUncheck.Name = "chkbUncheck";
            chkbUncheck.Size = new System.Drawing.Size(95, 22);
            chkbUncheck.TabIndex = 34;
            chkbUncheck.Text = "Uncheck All";
            chkbUncheck.UseVisualStyleBackColor = true;
            chkbUncheck.CheckedChanged += new EventHandler(chkbUncheck_CheckedChanged);
            // btnStop
            btnStop.BackColor = System.Drawing.Color.White;
            btnStop.Cursor = Cursors.Hand;
            btnStop.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(41, 55, 80);
            btnStop.FlatStyle = FlatStyle.Flat;
            btnStop.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnStop.Location = new System.Drawing.Point(531, 373);
            btnStop.Name = "btnStop";
            btnStop.Size = new System.Drawing.Size(69, 27);
            btnStop.TabIndex = 35;
            btnStop.Text = "Stop";
            btnStop.UseVisualStyleBackColor = false;
            btnStop.Click += new EventHandler(btnStop_Click);
            // txtbPath
            txtbPath.BorderStyle = BorderStyle.FixedSingle;
            txtbPath.Enabled = false;
            txtbPath.Font = new System.Drawing.Font("Open Sans", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtbPath.Location = new System.Drawing.Point(24, 104);
            txtbPath.Name = "txtbPath";
            txtbPath.Size = new System.Drawing.Size(409, 25);
            txtbPath.TabIndex = 36;
            // FormSearchFiles
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
            ClientSize = new System.Drawing.Size(622, 458);
            Controls.Add(txtbPath);
            Controls.Add(btnStop);
            Controls.Add(chkbUncheck);
            Controls.Add(chkbAll);
            Controls.Add(label3);
            Controls.Add(progressBar1);
            Controls.Add(label2);
            Controls.Add(panel3);
            Controls.Add(panel4);
            Controls.Add(dgvFiles);
            Controls.Add(btnSearch);
            Controls.Add(btnBrowse);
            Controls.Add(lblHelp);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Open Sans", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "FormSearchFiles";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "FormSearchFiles";
            Load += new EventHandler(FormSearchFiles_Load);
            ((ISupportInitialize)dgvFiles).EndInit();
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
