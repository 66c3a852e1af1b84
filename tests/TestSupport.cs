/*
 * Gives each test a fresh folder in the temp path and a reset globalVarTelvaren. It builds
 * messages as raw text, writes them into mbox files and reads them back with Aspose.Email. Run
 * drives a converter on the calling thread and returns its output folder. Field, Click and
 * ClosingBoxes use reflection to reach the forms' private controls and handlers and to close the
 * message boxes they open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;
using Xunit;

// The converters share static state and LibreOffice: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenriTia._0_.Tests
{
    /// <summary>
    /// Gives each test its own folder and fresh settings, and writes small mboxes into it.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        /// <summary>
        /// This is a new GUID for each instance, written as 32 hex digits without dashes; xUnit
        /// creates a new instance for each test, so tests never share a folder.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "renritia-tests", Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Directory.CreateDirectory(dir);
            // The RTF and XPS paths leave their scratch HTML behind; it would rename later messages.
            if (Directory.Exists(TelvarenConversation.tempPath))
            {
                Directory.Delete(TelvarenConversation.tempPath, true);
            }
            // GetFields() with no flags returns public fields. Each bool becomes false and each
            // string becomes "". Fields of other types, such as the filter dates, keep their
            // values unless they are set below.
            foreach (FieldInfo field in typeof(globalVarTelvaren).GetFields())
            {
                if (field.FieldType == typeof(bool))
                {
                    field.SetValue(null, false);
                }
                else if (field.FieldType == typeof(string))
                {
                    field.SetValue(null, "");
                }
            }
            globalVarTelvaren.mboxFileList.Clear();
            // Demo is the default in every test; a test that needs more than the Demo limit sets
            // Personal itself.
            globalVarTelvaren.licenseType = "Demo";
            globalVarTelvaren.outputPath = dir;
        }

        public void Dispose()
        {
            try
            {
                // Failures are swallowed so that cleanup never fails a test; in that case the
                // folder stays in the temp path.
                Directory.Delete(dir, true);
            }
            catch
            {
            }
        }

        /// <summary>One message; a null sender or subject leaves that header out.</summary>
        protected static string Mail(string subject, string body = "Hello body", string from = "Alice <alice@example.com>", string headers = "", params string[] attachments)
        {
            StringBuilder mail = new StringBuilder();
            if (from != null)
            {
                mail.Append("From: " + from + "\n");
            }
            // The default Date of 25 Dec 2023 is added only when the extra headers carry no Date,
            // so a caller can date a message by passing its own header.
            mail.Append("To: Bob <bob@example.com>\n" + (headers.Contains("Date:") ? "" : "Date: Mon, 25 Dec 2023 10:00:00 +0000\n") + headers);
            if (subject != null)
            {
                mail.Append("Subject: " + subject + "\n");
            }
            if (attachments.Length == 0)
            {
                // With no attachments, the body follows the blank line that ends the headers.
                return mail.Append("\n" + body + "\n").ToString();
            }
            // Otherwise the body becomes the first text/plain part of a multipart/mixed message
            // with boundary XX. Each file follows as a base64 part named by its file name, and
            // "--XX--" closes the whole message.
            mail.Append("MIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"XX\"\n\n--XX\nContent-Type: text/plain\n\n" + body + "\n");
            foreach (string attachment in attachments)
            {
                mail.Append("--XX\nContent-Type: application/octet-stream\nContent-Disposition: attachment; filename=\"" + Path.GetFileName(attachment) + "\"\nContent-Transfer-Encoding: base64\n\n"
                    + Convert.ToBase64String(File.ReadAllBytes(attachment)) + "\n");
            }
            return mail.Append("--XX--\n").ToString();
        }

        protected string WriteMbox(string name, params string[] mails)
        {
            string path = Path.Combine(dir, name);
            // Each message is preceded by an mbox "From " separator line and followed by a blank
            // line.
            File.WriteAllText(path, string.Concat(mails.Select(m => "From sender@example.com Mon Dec 25 10:00:00 2023\n" + m + "\n")));
            return path;
        }

        protected string WriteFile(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        protected static List<MailMessage> Read(string mbox)
        {
            List<MailMessage> messages = new List<MailMessage>();
            MboxrdStorageReader reader = new MboxrdStorageReader(new FileStream(mbox, FileMode.Open, FileAccess.Read), false);
            MailMessage message;
            // ReadNextMessage returns null after the last message, which ends the loop.
            while ((message = reader.ReadNextMessage()) != null)
            {
                messages.Add(message);
            }
            return messages;
        }

        /// <summary>Runs a converter as the main window's thread does; returns the format's folder.</summary>
        protected string Run(ThreadStart conversion, string format, params string[] mboxes)
        {
            globalVarTelvaren.outputFormat = format;
            globalVarTelvaren.mboxFileList.Clear();
            globalVarTelvaren.mboxFileList.AddRange(mboxes);
            // The converter runs on this thread, so it has finished by the time the check below
            // runs.
            conversion();
            Assert.True(globalVarTelvaren.processComplete);
            // The mboxes are files, so dir must hold exactly one folder, the run's output. A
            // second run's folder would make Single throw.
            return Path.Combine(Directory.GetDirectories(dir).Single(), format);
        }

        protected static string[] Files(string folder, string pattern = "*")
        {
            // The list is sorted so that callers can compare it in a stable order.
            return Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).OrderBy(f => f).ToArray();
        }

        protected static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static void Click(object owner, string handler)
        {
            // Calls the private handler by name, passing the owner as sender and EventArgs.Empty.
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        /// <summary>Runs the action, closing each message box it opens; returns the boxes' texts.</summary>
        protected static List<string> ClosingBoxes(Action action)
        {
            List<string> boxes = new List<string>();
            // A Windows Forms timer ticks on the UI thread while a modal box runs its message
            // loop, so it can close boxes that the action is waiting on.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        // The text is made from the box's private string fields joined with "|",
                        // so callers test it with Contains rather than equality.
                        boxes.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(box)).OfType<string>()));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            // The list has one entry per box, in the order closed, and is empty if none opened.
            return boxes;
        }
    }
}
