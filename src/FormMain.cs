/*
 * Collects MBOX files and conversion settings in a WinForms window, copies them into the static
 * fields of globalVarTelvaren and runs the converter for the chosen output format on a background
 * thread. Progress comes back through the same fields: the worker writes them, and a 500 ms timer
 * copies them into the status label until processComplete turns true. Settings must be written
 * before the thread starts, because the worker reads the shared fields, not the controls.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace RenriTia._0_
{
    public class FormMain : Form
    {
        private Button btnAddFiles;
        private ListBox lstFiles;
        private Label lblFormat;
        private ComboBox cmbFormat;
        private Label lblOutput;
        private TextBox txtbOutput;
        private Button btnBrowse;
        private Label lblNaming;
        private ComboBox cmbNaming;
        private CheckBox chkbSplit;
        private ComboBox cmbSplitSize;
        private Label lblAttach;
        private ComboBox cmbAttach;
        private CheckBox chkbSingleFile;
        private CheckBox chkbFilter;
        private ComboBox cmbCriterion;
        private ComboBox cmbCondition;
        private TextBox txtbValue;
        private Label lblFrom;
        private DateTimePicker dtpFrom;
        private Label lblTo;
        private DateTimePicker dtpTo;
        private CheckBox chkbWithAttach;
        private Button btnConvert;
        private Button btnStop;
        private Label lblStatus;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so timer1_Tick can update controls
        /// directly while the worker runs.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private IContainer components = null;

        public FormMain()
        {
            InitializeComponent();
        }

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            using (FormSearchFiles formSearchFiles = new FormSearchFiles())
            {
                formSearchFiles.ShowDialog(this);
            }
            // The dialog hides rather than closes; under Mono that leaves this window disabled.
            Enabled = true;
            // The list box is cleared and refilled rather than appended to, so it always mirrors
            // mboxFileList, the list that Convert checks.
            lstFiles.Items.Clear();
            foreach (string file in globalVarTelvaren.mboxFileList)
            {
                lstFiles.Items.Add(file);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = Application.ProductName;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtbOutput.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            if (globalVarTelvaren.mboxFileList.Count == 0)
            {
                MessageBox.Show("Please add some Mbox file(s).", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (txtbOutput.Text == "")
            {
                MessageBox.Show("Please choose an output folder.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            globalVarTelvaren.outputFormat = cmbFormat.Text;
            globalVarTelvaren.outputPath = txtbOutput.Text;
            globalVarTelvaren.nameFormat = cmbNaming.Text;
            globalVarTelvaren.splitFile = chkbSplit.Checked;
            globalVarTelvaren.splitSize = cmbSplitSize.Text;
            // Each attachment mode sets exactly one of four flags by index: for example, index 2
            // makes pdfAttach true and the other three false, whatever the output format.
            globalVarTelvaren.embedAttach = cmbAttach.SelectedIndex == 0;
            globalVarTelvaren.separateAttach = cmbAttach.SelectedIndex == 1;
            globalVarTelvaren.pdfAttach = cmbAttach.SelectedIndex == 2;
            globalVarTelvaren.appendAttach = cmbAttach.SelectedIndex == 3;
            globalVarTelvaren.singleFile = chkbSingleFile.Checked;

            // Only the chosen criterion is switched on, with the condition, value and dates that
            // go with it.
            string criterion = cmbCriterion.Text;
            // Criterion flags and dates are written even when Apply filter is unchecked, so
            // readers must test applyFiltering first. With "Sender" chosen, senderFiltering is the
            // only true criterion flag, yet fromDate and toDate still take the pickers' values.
            globalVarTelvaren.applyFiltering = chkbFilter.Checked;
            globalVarTelvaren.dateFilter = criterion == "Date";
            globalVarTelvaren.fromDate = dtpFrom.Value;
            globalVarTelvaren.toDate = dtpTo.Value;
            globalVarTelvaren.subjectFiltering = criterion == "Subject";
            globalVarTelvaren.senderFiltering = criterion == "Sender";
            globalVarTelvaren.reciverFiltering = criterion == "To";
            globalVarTelvaren.carboncopyFiltering = criterion == "CC";
            globalVarTelvaren.blindcopyFiltering = criterion == "BCC";
            globalVarTelvaren.applyAttachmentFiltering = criterion == "Attachments";
            // One condition and one value go into all five text criteria; only the flag set above
            // tells which one counts.
            globalVarTelvaren.subjectCondition = globalVarTelvaren.senderCondition = globalVarTelvaren.reciverCondition = globalVarTelvaren.carboncopyCondition = globalVarTelvaren.blindcopyCondition = cmbCondition.Text;
            globalVarTelvaren.subjectValue = globalVarTelvaren.senderValue = globalVarTelvaren.reciverValue = globalVarTelvaren.carboncopyValue = globalVarTelvaren.blindcopyValue = txtbValue.Text;
            globalVarTelvaren.saveAttachFile = chkbWithAttach.Checked;

            // Without this reset, a processComplete left true by an earlier run would make the
            // first tick stop the timer and report completion at once.
            globalVarTelvaren.stopProcess = false;
            globalVarTelvaren.processComplete = false;
            // The converters are listed in the order of the cmbFormat items.
            ThreadStart conversion = new ThreadStart[]
            {
                TelvarenConversation.TelvarenPstConversation, TelvarenConversation.TelvarenNsfConversation,
                TelvarenConversation.TelvarenPdfConversation, TelvarenConversation.TelvarenEmlConversation,
                TelvarenConversation.TelvarenEmlxConversation, TelvarenConversation.TelvarenMsgConversation,
                TelvarenConversation.TelvarenHtmlConversation, TelvarenConversation.TelvarenRtfConversation,
                TelvarenConversation.TelvarenXpsConversation, TelvarenConversation.TelvarenMhtmlConversation,
                TelvarenConversation.TelvarenZimbraConversation
            }[cmbFormat.SelectedIndex];
            // conversion is the array entry at cmbFormat.SelectedIndex, so index 3 (EML, the
            // default) runs TelvarenEmlConversation. A format added to the combo box without a
            // converter at the same position would run the wrong converter.
            Thread thread = new Thread(conversion);
            // A background thread does not keep the process alive, so closing the window ends a
            // running conversion.
            thread.IsBackground = true;
            thread.Start();
            // Convert stays disabled until the timer sees processComplete, so a second worker
            // can't start over the same shared fields.
            btnConvert.Enabled = false;
            timer1.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // This only raises the flag. The timer keeps polling, and Convert stays disabled until
            // the worker sets processComplete.
            globalVarTelvaren.stopProcess = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The hh specifier shows only the hours part of the TimeSpan, so a 25-hour run reads
            // 01:00:00.
            lblStatus.Text = "Converting: " + globalVarTelvaren.mboxName + Environment.NewLine
                + "Messages: " + globalVarTelvaren.fileCount + " of " + globalVarTelvaren.totalFile + Environment.NewLine
                + "Elapsed: " + (DateTime.Now - globalVarTelvaren.startTime).ToString(@"hh\:mm\:ss") + Environment.NewLine
                + "Completed: " + globalVarTelvaren.completedFile;
            if (globalVarTelvaren.processComplete)
            {
                timer1.Stop();
                btnConvert.Enabled = true;
                lblStatus.Text += Environment.NewLine + "Conversion complete.";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cmbFormat's item order must match the converter array in btnConvert_Click.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnAddFiles = new Button();
            lstFiles = new ListBox();
            lblFormat = new Label();
            cmbFormat = new ComboBox();
            lblOutput = new Label();
            txtbOutput = new TextBox();
            btnBrowse = new Button();
            lblNaming = new Label();
            cmbNaming = new ComboBox();
            chkbSplit = new CheckBox();
            cmbSplitSize = new ComboBox();
            lblAttach = new Label();
            cmbAttach = new ComboBox();
            chkbSingleFile = new CheckBox();
            chkbFilter = new CheckBox();
            cmbCriterion = new ComboBox();
            cmbCondition = new ComboBox();
            txtbValue = new TextBox();
            lblFrom = new Label();
            dtpFrom = new DateTimePicker();
            lblTo = new Label();
            dtpTo = new DateTimePicker();
            chkbWithAttach = new CheckBox();
            btnConvert = new Button();
            btnStop = new Button();
            lblStatus = new Label();
            timer1 = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // btnAddFiles
            btnAddFiles.Location = new System.Drawing.Point(12, 12);
            btnAddFiles.Name = "btnAddFiles";
            btnAddFiles.Size = new System.Drawing.Size(100, 28);
            btnAddFiles.Text = "Add Files";
            btnAddFiles.Click += new EventHandler(btnAddFiles_Click);
            // lstFiles
            lstFiles.Location = new System.Drawing.Point(12, 46);
            lstFiles.Name = "lstFiles";
            lstFiles.Size = new System.Drawing.Size(616, 100);
            // lblFormat
            lblFormat.AutoSize = true;
            lblFormat.Location = new System.Drawing.Point(12, 159);
            lblFormat.Text = "Output format";
            // cmbFormat
            cmbFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFormat.Items.AddRange(new object[] { "PST", "NSF", "PDF", "EML", "EMLX", "MSG", "HTML", "RTF", "XPS", "MHTML", "ZIMBRA" });
            cmbFormat.Location = new System.Drawing.Point(120, 156);
            cmbFormat.Name = "cmbFormat";
            cmbFormat.Size = new System.Drawing.Size(120, 23);
            cmbFormat.SelectedIndex = 3;
            // lblOutput
            lblOutput.AutoSize = true;
            lblOutput.Location = new System.Drawing.Point(12, 189);
            lblOutput.Text = "Output folder";
            // txtbOutput
            txtbOutput.Location = new System.Drawing.Point(120, 186);
            txtbOutput.Name = "txtbOutput";
            txtbOutput.Size = new System.Drawing.Size(420, 23);
            // btnBrowse
            btnBrowse.Location = new System.Drawing.Point(548, 185);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(80, 25);
            btnBrowse.Text = "Browse";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            // lblNaming
            lblNaming.AutoSize = true;
            lblNaming.Location = new System.Drawing.Point(12, 219);
            lblNaming.Text = "File naming";
            // cmbNaming
            cmbNaming.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNaming.Items.AddRange(new object[] { "Subject + Date(DD - MM - YYYY)", "From + Subject + Date(YYYY - MM - DD)", "Date(DD - MM - YYYY) + From + Subject", "Date(YYYY - MM - DD) + From + Subject", "Date(MM - DD - YYYY) + From + Subject", "Date(YYYY - MM - DD) + Subject" });
            cmbNaming.Location = new System.Drawing.Point(120, 216);
            cmbNaming.Name = "cmbNaming";
            cmbNaming.Size = new System.Drawing.Size(300, 23);
            cmbNaming.SelectedIndex = 0;
            // chkbSplit
            chkbSplit.AutoSize = true;
            chkbSplit.Location = new System.Drawing.Point(12, 248);
            chkbSplit.Name = "chkbSplit";
            chkbSplit.Text = "Split PST / NSF by size";
            // cmbSplitSize
            cmbSplitSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSplitSize.Items.AddRange(new object[] { "1 MB", "5 MB", "10 MB", "50 MB", "100 MB", "500 MB", "1 GB", "2 GB" });
            cmbSplitSize.Location = new System.Drawing.Point(200, 246);
            cmbSplitSize.Name = "cmbSplitSize";
            cmbSplitSize.Size = new System.Drawing.Size(100, 23);
            cmbSplitSize.SelectedIndex = 5;
            // lblAttach
            lblAttach.AutoSize = true;
            lblAttach.Location = new System.Drawing.Point(12, 279);
            lblAttach.Text = "PDF attachments";
            // cmbAttach
            cmbAttach.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAttach.Items.AddRange(new object[] { "Embed into the PDF", "Save beside the PDF", "Convert to PDFs of their own", "Convert and append to the PDF" });
            cmbAttach.Location = new System.Drawing.Point(120, 276);
            cmbAttach.Name = "cmbAttach";
            cmbAttach.Size = new System.Drawing.Size(220, 23);
            cmbAttach.SelectedIndex = 0;
            // chkbSingleFile
            chkbSingleFile.AutoSize = true;
            chkbSingleFile.Location = new System.Drawing.Point(360, 278);
            chkbSingleFile.Name = "chkbSingleFile";
            chkbSingleFile.Text = "One PDF per MBOX file";
            // chkbFilter
            chkbFilter.AutoSize = true;
            chkbFilter.Location = new System.Drawing.Point(12, 308);
            chkbFilter.Name = "chkbFilter";
            chkbFilter.Text = "Apply filter";
            // cmbCriterion
            cmbCriterion.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCriterion.Items.AddRange(new object[] { "Date", "Subject", "Sender", "To", "CC", "BCC", "Attachments" });
            cmbCriterion.Location = new System.Drawing.Point(120, 306);
            cmbCriterion.Name = "cmbCriterion";
            cmbCriterion.Size = new System.Drawing.Size(100, 23);
            cmbCriterion.SelectedIndex = 0;
            // cmbCondition
            cmbCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCondition.Items.AddRange(new object[] { "Contains", "Doesn't Contains" });
            cmbCondition.Location = new System.Drawing.Point(228, 306);
            cmbCondition.Name = "cmbCondition";
            cmbCondition.Size = new System.Drawing.Size(130, 23);
            cmbCondition.SelectedIndex = 0;
            // txtbValue
            txtbValue.Location = new System.Drawing.Point(366, 306);
            txtbValue.Name = "txtbValue";
            txtbValue.Size = new System.Drawing.Size(262, 23);
            // lblFrom
            lblFrom.AutoSize = true;
            lblFrom.Location = new System.Drawing.Point(12, 339);
            lblFrom.Text = "From date";
            // dtpFrom
            dtpFrom.Location = new System.Drawing.Point(120, 336);
            dtpFrom.Name = "dtpFrom";
            dtpFrom.Size = new System.Drawing.Size(205, 23);
            // lblTo
            lblTo.AutoSize = true;
            lblTo.Location = new System.Drawing.Point(330, 339);
            lblTo.Text = "To date";
            // dtpTo
            dtpTo.Location = new System.Drawing.Point(400, 336);
            dtpTo.Name = "dtpTo";
            dtpTo.Size = new System.Drawing.Size(228, 23);
            // chkbWithAttach
            chkbWithAttach.AutoSize = true;
            chkbWithAttach.Location = new System.Drawing.Point(120, 366);
            chkbWithAttach.Name = "chkbWithAttach";
            chkbWithAttach.Text = "With attachments";
            // btnConvert
            btnConvert.Location = new System.Drawing.Point(12, 400);
            btnConvert.Name = "btnConvert";
            btnConvert.Size = new System.Drawing.Size(100, 30);
            btnConvert.Text = "Convert";
            btnConvert.Click += new EventHandler(btnConvert_Click);
            // btnStop
            btnStop.Location = new System.Drawing.Point(120, 400);
            btnStop.Name = "btnStop";
            btnStop.Size = new System.Drawing.Size(100, 30);
            btnStop.Text = "Stop";
            btnStop.Click += new EventHandler(btnStop_Click);
            // lblStatus
            lblStatus.Location = new System.Drawing.Point(12, 440);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(616, 90);
            // timer1
            timer1.Interval = 500;
            timer1.Tick += new EventHandler(timer1_Tick);
            // FormMain
            ClientSize = new System.Drawing.Size(640, 540);
            Controls.AddRange(new Control[] { btnAddFiles, lstFiles, lblFormat, cmbFormat, lblOutput, txtbOutput, btnBrowse, lblNaming, cmbNaming, chkbSplit, cmbSplitSize, lblAttach, cmbAttach, chkbSingleFile, chkbFilter, cmbCriterion, cmbCondition, txtbValue, lblFrom, dtpFrom, lblTo, dtpTo, chkbWithAttach, btnConvert, btnStop, lblStatus });
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "FormMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = Application.ProductName;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
