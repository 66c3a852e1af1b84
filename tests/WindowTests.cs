/*
 * Drives the search dialog and the main window through their private controls and handlers. The
 * search dialog scans a folder tree and hands the checked mailbox files to
 * globalVarTelvaren.mboxFileList. From the main window, the Add Files and Convert buttons are
 * tested. Message boxes are closed by ClosingBoxes and their texts checked, and the conversion is
 * awaited by pumping messages until the status label reports completion.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RenriTia._0_.Tests
{
    public class WindowTests : TestBase
    {
        private FormSearchFiles SearchedDialog()
        {
            // The tree mixes .mbox, .mbx and .mbs files, an extensionless Inbox, a .txt file, and
            // files under $RECYCLE.BIN and System Volume Information. The expected list shows
            // which of these the search keeps.
            foreach (string file in new[] { "a.mbox", "b.txt", @"sub/c.mbx", @"sub/deep/Inbox", @"sub/d.mbs", @"$RECYCLE.BIN/e.mbox", @"System Volume Information/f.mbox" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                WriteFile(file, "");
            }
            FormSearchFiles dialog = new FormSearchFiles();
            dialog.Show();
            Field<TextBox>(dialog, "txtbPath").Text = dir;
            Click(dialog, "btnSearch_Click");
            return dialog;
        }

        private static string[] Listed(FormSearchFiles dialog)
        {
            // Column 1 holds each path and column 0 the check box. Only the sorted file names are
            // compared, so the search order does not matter.
            return Field<DataGridView>(dialog, "dgvFiles").Rows.Cast<DataGridViewRow>().Select(r => Path.GetFileName(r.Cells[1].Value.ToString().Replace('\\', '/'))).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Search_lists_mbox_files_of_all_subfolders_and_Ok_hands_on_the_checked_ones()
        {
            using (FormSearchFiles dialog = SearchedDialog())
            {
                Assert.Equal(new[] { "a.mbox", "c.mbx", "d.mbs", "Inbox" }, Listed(dialog));
                // A folder that went away after Browse ends the search like any other.
                Field<TextBox>(dialog, "txtbPath").Text = Path.Combine(dir, "gone");
                Click(dialog, "btnSearch_Click");
                // A Continuous bar shows that the search of the missing folder has ended.
                Assert.Equal(ProgressBarStyle.Continuous, Field<ProgressBar>(dialog, "progressBar1").Style);
                Field<CheckBox>(dialog, "chkbAll").Checked = true;
                // The failed search leaves the four earlier rows in the grid. With all rows
                // checked and the first unchecked, Ok hands on three files.
                Field<DataGridView>(dialog, "dgvFiles").Rows[0].Cells[0].Value = false;
                Click(dialog, "btnOk_Click");
                Assert.Equal(3, globalVarTelvaren.mboxFileList.Count);
                Assert.False(dialog.Visible);
            }
        }

        [Fact]
        public void Ok_refuses_an_empty_grid_and_a_Personal_batch_and_Cancel_empties_the_list()
        {
            using (FormSearchFiles dialog = new FormSearchFiles())
            {
                dialog.Show();
                Assert.Contains("Please add some Mbox file(s).", ClosingBoxes(() => Click(dialog, "btnOk_Click")).Single());
            }
            using (FormSearchFiles dialog = SearchedDialog())
            {
                globalVarTelvaren.licenseType = "Personal";
                Field<CheckBox>(dialog, "chkbAll").Checked = true;
                // Under Personal, four checked files are refused: the list stays empty and the
                // dialog stays open.
                Assert.Contains("Personal License", ClosingBoxes(() => Click(dialog, "btnOk_Click")).Single());
                Assert.Empty(globalVarTelvaren.mboxFileList);
                Assert.True(dialog.Visible);

                globalVarTelvaren.mboxFileList.Add("x.mbox");
                // Cancel clears whatever the list holds and hides the dialog.
                Click(dialog, "btnCancel_Click");
                Assert.Empty(globalVarTelvaren.mboxFileList);
                Assert.False(dialog.Visible);
            }
        }

        [Fact]
        public void Add_Files_opens_the_search_dialog_and_lists_the_files_it_hands_on()
        {
            WriteFile("a.mbox", "");
            using (FormMain form = new FormMain())
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                form.Show();
                // The click below waits while the search dialog is open, so this timer drives the
                // dialog from inside that wait. It stops on its first tick, so the steps run only
                // once.
                timer.Tick += delegate
                {
                    timer.Stop();
                    FormSearchFiles dialog = Application.OpenForms.OfType<FormSearchFiles>().Single();
                    Field<TextBox>(dialog, "txtbPath").Text = dir;
                    Click(dialog, "btnSearch_Click");
                    Field<CheckBox>(dialog, "chkbAll").Checked = true;
                    Click(dialog, "btnOk_Click");
                };
                timer.Start();
                Click(form, "btnAddFiles_Click");
                Assert.Equal("a.mbox", Path.GetFileName(Field<ListBox>(form, "lstFiles").Items.Cast<string>().Single().Replace('\\', '/')));
                // The main window is enabled again after the dialog closes.
                Assert.True(form.Enabled);
            }
        }

        [Fact]
        public void Convert_runs_the_chosen_format_and_reports_completion()
        {
            string mbox = WriteMbox("in.mbox", Mail("One"), Mail("Two"));
            using (FormMain form = new FormMain())
            {
                form.Show();
                Assert.Contains("Please add some Mbox file(s).", ClosingBoxes(() => Click(form, "btnConvert_Click")).Single());
                globalVarTelvaren.mboxFileList.Add(mbox);
                Field<TextBox>(form, "txtbOutput").Text = dir;
                Click(form, "btnConvert_Click");
                Label status = Field<Label>(form, "lblStatus");
                DateTime end = DateTime.Now.AddSeconds(60);
                // The conversion is still running when the click returns. Messages are pumped
                // until the label reports completion or 60 seconds pass.
                while (!status.Text.Contains("Conversion complete.") && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
                Assert.Contains("Messages: 2 of 2", status.Text);
                // TestBase reset outputFormat to "", so EML comes from the form itself.
                Assert.Equal("EML", globalVarTelvaren.outputFormat);
                // Both messages become .eml files under the run's single output folder.
                Assert.Equal(2, Files(Directory.GetDirectories(dir).Single(), "*.eml").Length);
            }
        }
    }
}
