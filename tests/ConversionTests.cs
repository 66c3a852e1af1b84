/*
 * Runs each mail conversion of TelvarenConversation over small mbox files made with the TestBase
 * helpers, then reads back the files it writes. Most tests share Sample, whose three messages
 * cover a Cc header, a quoted From line, an attachment, a missing subject and sender, and a
 * repeated subject. Tests that convert twice delete the one output folder under dir between the
 * runs. The split tests then set the static globalVarTelvaren.splitFile and splitSize before the
 * second run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Xunit;

namespace RenriTia._0_.Tests
{
    public class ConversionTests : TestBase
    {
        /// <summary>A message with a Cc, a quoted "From " line and an attachment; one with no subject and no sender; a namesake of the first.</summary>
        private string Sample()
        {
            string note = WriteFile("note.txt", "attached text");
            return WriteMbox("in.mbox",
                Mail("Hello", "Body one\n>From the quoted line", headers: "Cc: Carol <carol@example.com>\n", attachments: new[] { note }),
                Mail(null, "Body two", from: null),
                Mail("Hello", "Body three"));
        }

        [Fact]
        public void Eml_writes_each_message_with_the_quoting_undone_and_numbers_a_repeated_name()
        {
            string[] files = Files(Run(TelvarenConversation.TelvarenEmlConversation, "EML", Sample()));
            // The names are in ordinal order, where '(' sorts before '.'. The second "Hello"
            // message becomes Hello(1).eml at index 0, the first stays Hello.eml at index 1, and
            // the message with no subject is written as Subject.eml at index 2.
            Assert.Equal(new[] { "Hello(1).eml", "Hello.eml", "Subject.eml" }, files.Select(Path.GetFileName));
            string first = File.ReadAllText(files[1]);
            // The body's ">From the quoted line" must come back as a plain From line, with no
            // ">From" left anywhere in the file.
            Assert.Contains("\nFrom the quoted line", first);
            Assert.DoesNotContain(">From", first);
            // The attachment has to survive as a MIME part that keeps the name note.txt.
            Assert.Contains("filename=\"note.txt\"", first);
            Assert.Contains("Body three", File.ReadAllText(files[0]));
            Assert.Contains("Body two", File.ReadAllText(files[2]));
        }

        [Fact]
        public void Emlx_writes_each_message_as_mime()
        {
            string[] files = Files(Run(TelvarenConversation.TelvarenEmlxConversation, "EMLX", Sample()));
            // Only the count is checked here. Index 1 is again the first Hello message, so its
            // MIME header carries that subject.
            Assert.Equal(3, files.Count(f => f.EndsWith(".emlx")));
            Assert.Contains("Subject: Hello", File.ReadAllText(files[1]));
        }

        [Fact]
        public void Msg_writes_outlook_files_holding_subject_and_sender()
        {
            string[] files = Files(Run(TelvarenConversation.TelvarenMsgConversation, "MSG", Sample()));
            Assert.Equal(3, files.Length);
            byte[] msg = File.ReadAllBytes(files[1]);
            // The first four bytes must be the OLE compound file signature that Outlook .msg files
            // begin with.
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, msg.Take(4));
            // The bytes are decoded as UTF-16, so the subject and address match only if the file
            // stores them in that encoding.
            string text = Encoding.Unicode.GetString(msg);
            Assert.Contains("Hello", text);
            Assert.Contains("alice@example.com", text);
        }

        [Fact]
        public void Html_and_mhtml_write_the_header_block_above_the_body()
        {
            string html = File.ReadAllText(Files(Run(TelvarenConversation.TelvarenHtmlConversation, "HTML", Sample()))[1]);
            // Header values are HTML-escaped, so the quotes and angle brackets around the sender
            // show up as entities.
            Assert.Contains("<b>From:</b> &quot;Alice&quot; &lt;alice@example.com&gt;", html);
            Assert.Contains("<b>Cc:</b> &quot;Carol&quot; &lt;carol@example.com&gt;", html);
            Assert.Contains("<b>Attachments:</b> note.txt", html);
            // The header block has to come before the message body.
            Assert.True(html.IndexOf("<b>Subject:</b> Hello") < html.IndexOf("Body one"));

            // This removes the first run's output folder. Single throws unless exactly one
            // subfolder exists.
            Directory.Delete(Directory.GetDirectories(dir).Single(), true);
            // Only *.mht files are taken. Index 1 is again the first Hello message.
            string mht = File.ReadAllText(Files(Run(TelvarenConversation.TelvarenMhtmlConversation, "MHTML", Sample()), "*.mht")[1]);
            Assert.Contains("multipart/related", mht);
            Assert.Contains("<b>Subject:</b> Hello", mht);
            Assert.Contains("filename=\"note.txt\"", mht);
        }

        [Fact]
        public void Zimbra_packs_the_eml_files_of_each_mbox_into_a_tgz()
        {
            string output = Run(TelvarenConversation.TelvarenZimbraConversation, "ZIMBRA", Sample());
            // The per-mbox folder of EML files must not be left behind. The output holds only the
            // archive.
            Assert.Empty(Directory.GetDirectories(output));
            using (TarInputStream tar = new TarInputStream(new GZipInputStream(File.OpenRead(Path.Combine(output, "in.mbox.tgz"))), Encoding.UTF8))
            {
                // It reads at most five entries and drops the nulls that GetNextEntry returns past
                // the end.
                string[] entries = Enumerable.Range(0, 5).Select(i => tar.GetNextEntry()).Where(e => e != null).Select(e => e.Name).ToArray();
                Assert.Equal(3, entries.Count(e => e.StartsWith("in.mbox/") && e.EndsWith(".eml")));
            }
        }

        [Fact]
        public void Pst_appends_each_message_to_Mails_and_split_goes_on_in_numbered_files_for_every_mbox()
        {
            string output = Run(TelvarenConversation.TelvarenPstConversation, "PST", Sample());
            string pst = File.ReadAllText(Path.Combine(output, "in.pst"));
            // Splitting on the marker and subtracting one counts its occurrences: one Mails entry
            // per message, three in all.
            Assert.Equal(3, pst.Split(new[] { "Folder: Mails" }, 0).Length - 1);
            Assert.Contains("Subject: Hello", pst);

            Directory.Delete(Directory.GetDirectories(dir).Single(), true);
            globalVarTelvaren.splitFile = true;
            globalVarTelvaren.splitSize = "0.0001 MB";
            // in.mbox from the first run is still in dir. It is converted again, together with a
            // second mbox of two messages.
            string[] parts = Files(Run(TelvarenConversation.TelvarenPstConversation, "PST", Path.Combine(dir, "in.mbox"), WriteMbox("two.mbox", Mail("A"), Mail("B"))));
            // Five files for five messages. Each mbox keeps its own base name, and its further
            // files are numbered from (1).
            Assert.Equal(new[] { "in(1).pst", "in(2).pst", "in.pst", "two(1).pst", "two.pst" }, parts.Select(Path.GetFileName));
            // Across all parts, the five messages are still each stored once.
            Assert.Equal(5, string.Concat(parts.Select(File.ReadAllText)).Split(new[] { "Folder: Mails" }, 0).Length - 1);
        }

        [Fact]
        public void Nsf_keeps_each_message_in_Mails_of_a_database_named_after_its_mbox_and_split_goes_on_in_continuation_databases()
        {
            // Counts the "Folder Mails" markers in a database, one per stored message.
            Func<string, int> documents = database => File.ReadAllText(database).Split(new[] { "Folder Mails" }, 0).Length - 1;
            // A message with no sender throws at From.ToString() and is left out of the database.
            string note = WriteFile("note.txt", "attached text");
            string mbox = WriteMbox("in.mbox", Mail("Hello", attachments: new[] { note }), Mail("Second"), Mail("Third", "Body three"), Mail("Nobody", from: null));
            string[] databases = Files(Run(TelvarenConversation.TelvarenNsfConversation, "NSF", mbox, WriteMbox("two.mbox", Mail("A"), Mail("B"))), "*.nsf");
            // In ordinal order, the extra database ending in _Converted_NSF.nsf comes first, ahead
            // of those named after each mbox with .nsf added.
            Assert.EndsWith("_Converted_NSF.nsf", databases[0]);
            Assert.Equal(new[] { "in.mbox.nsf", "two.mbox.nsf" }, databases.Skip(1).Select(Path.GetFileName));
            // The extra database holds no messages. in.mbox.nsf holds three of its four messages,
            // and two.mbox.nsf holds both of its.
            Assert.Equal(new[] { 0, 3, 2 }, databases.Select(documents));
            string nsf = File.ReadAllText(databases[1]);
            Assert.DoesNotContain("Nobody", nsf);
            Assert.Contains("Hello", nsf);
            Assert.Contains("alice@example.com", nsf);
            Assert.Contains("Body three", nsf);
            // An attachment is stored as its name, a newline and four spaces, then the base64 of
            // its bytes.
            Assert.Contains("note.txt\n    " + Convert.ToBase64String(Encoding.UTF8.GetBytes("attached text")), nsf);

            // The size is in the attachments: 0.01 MB holds two messages of 6 KB each.
            Directory.Delete(Directory.GetDirectories(dir).Single(), true);
            globalVarTelvaren.splitFile = true;
            globalVarTelvaren.splitSize = "0.01 MB";
            // Each message carries this 6000-character attachment.
            string[] big = { WriteFile("big.bin", new string('x', 6000)) };
            databases = Files(Run(TelvarenConversation.TelvarenNsfConversation, "NSF", WriteMbox("a.mbox", Mail("A", attachments: big), Mail("B", attachments: big), Mail("C", attachments: big)),
                WriteMbox("b.mbox", Mail("D", attachments: big), Mail("E", attachments: big), Mail("F", attachments: big))), "*.nsf");
            // Each three-message mbox fills its first database and goes on in one numbered (2),
            // whereas PST parts are numbered from (1).
            Assert.Equal(new[] { "a.mbox(2).nsf", "a.mbox.nsf", "b.mbox(2).nsf", "b.mbox.nsf" }, databases.Skip(1).Select(Path.GetFileName));
            // In this order, each continuation holds one message and each first database holds
            // two.
            Assert.Equal(new[] { 1, 2, 1, 2 }, databases.Skip(1).Select(documents));
        }
    }
}
