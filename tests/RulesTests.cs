/*
 * Checks the shared conversion rules by calling TelvarenConversation's static methods directly,
 * with globalVarTelvaren set before each call. Naming is checked with a fixed date string and
 * again under a German culture. Filtering is checked against two parsed messages, and the Demo
 * limit against a 21-message mbox. Stop is checked through the main window's handler.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Aspose.Email;
using Xunit;

namespace RenriTia._0_.Tests
{
    /// <summary>The rules that every converter rests on: naming, filtering, the Demo limit and Stop.</summary>
    public class RulesTests : TestBase
    {
        [Theory]
        [InlineData("Subject + Date(DD - MM - YYYY)", "Hi", "Hi_25-12-2023")]
        [InlineData("From + Subject + Date(YYYY - MM - DD)", "Hi", "a@b.c_Hi_2023-12-25")]
        [InlineData("Date(DD - MM - YYYY) + From + Subject", "Hi", "25-12-2023_a@b.c_Hi")]
        [InlineData("Date(YYYY - MM - DD) + From + Subject", "Hi", "2023-12-25_a@b.c_Hi")]
        [InlineData("Date(MM - DD - YYYY) + From + Subject", "Hi", "12-25-2023_a@b.c_Hi")]
        [InlineData("Date(YYYY - MM - DD) + Subject", "", "2023-12-25_Subject")]
        [InlineData("", "Re: a/b*?", "Re ab")]
        public void filenameCreation_follows_the_naming_format(string nameFormat, string subject, string expected)
        {
            // The parts appear in the format's order, joined by underscores. An empty subject is
            // written as the word Subject. With no format, only the subject is kept, and ":", "/",
            // "*" and "?" are dropped, so "Re: a/b*?" becomes "Re ab".
            globalVarTelvaren.nameFormat = nameFormat;
            Assert.Equal(expected, TelvarenConversation.filenameCreation("25-12-2023 10:00:00", subject, "a@b.c"));

            // A culture that writes the date with dots, as the converters pass it in.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE, DateTime.ToString() gives "25.12.2023 10:00:00", so the same expected
            // names show that the dotted form gives the same parts.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(expected, TelvarenConversation.filenameCreation(new DateTime(2023, 12, 25, 10, 0, 0).ToString(), subject, "a@b.c"));
            }
            finally
            {
                // This is restored in finally, so a failed assertion cannot leave de-DE set for
                // the tests that follow.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The first message is from Alice, dated 25 Dec 2023, with a Cc, a Bcc and one attachment.
        /// The second is from Eve, dated 10 Jan 2024 by its own header, with none of these. The
        /// expected pairs below follow this order.
        /// </summary>
        private MailMessage[] Messages()
        {
            string note = WriteFile("note.txt", "attached text");
            return Read(WriteMbox("in.mbox",
                Mail("Hello", headers: "Cc: carol@example.com\nBcc: dave@example.com\n", attachments: new[] { note }),
                Mail("Other", from: "eve@example.com", headers: "Date: Wed, 10 Jan 2024 10:00:00 +0000\n"))).ToArray();
        }

        [Theory]
        [InlineData("subject", "Contains", "Hell", true, false)]
        [InlineData("subject", "Doesn't Contains", "Hell", false, true)]
        [InlineData("sender", "Contains", "alice", true, false)]
        [InlineData("reciver", "Contains", "bob@example", false, false)]
        [InlineData("carboncopy", "Contains", "carol@example.com", true, false)]
        [InlineData("blindcopy", "Doesn't Contains", "dave@example.com", false, true)]
        public void FilterMessage_keeps_what_the_criterion_matches(string criterion, string condition, string value, bool first, bool second)
        {
            globalVarTelvaren.applyFiltering = true;
            // The settings are found by name as criterion plus Filtering, Condition or Value, so
            // each row's criterion must match those field names exactly.
            typeof(globalVarTelvaren).GetField(criterion + "Filtering").SetValue(null, true);
            typeof(globalVarTelvaren).GetField(criterion + "Condition").SetValue(null, condition);
            typeof(globalVarTelvaren).GetField(criterion + "Value").SetValue(null, value);
            Assert.Equal(new[] { first, second }, Messages().Select(TelvarenConversation.FilterMessage));
        }

        [Fact]
        public void FilterMessage_dates_and_attachments_and_only_the_first_enabled_criterion_counts()
        {
            MailMessage[] messages = Messages();
            globalVarTelvaren.applyAttachmentFiltering = true;
            globalVarTelvaren.saveAttachFile = true;
            Assert.Equal(new[] { true, true }, messages.Select(TelvarenConversation.FilterMessage));

            globalVarTelvaren.applyFiltering = true;
            // With filtering on, saveAttachFile true keeps only the message with an attachment;
            // false, below, keeps only the one without.
            Assert.Equal(new[] { true, false }, messages.Select(TelvarenConversation.FilterMessage));
            globalVarTelvaren.saveAttachFile = false;
            Assert.Equal(new[] { false, true }, messages.Select(TelvarenConversation.FilterMessage));

            // The date criterion comes first, so the attachment rule above no longer counts.
            globalVarTelvaren.dateFilter = true;
            globalVarTelvaren.fromDate = new DateTime(2024, 1, 1);
            globalVarTelvaren.toDate = new DateTime(2024, 2, 1);
            // From 1 Jan to 1 Feb 2024 only the second message is in range, which matches the
            // attachment result.
            Assert.Equal(new[] { false, true }, messages.Select(TelvarenConversation.FilterMessage));
            globalVarTelvaren.fromDate = new DateTime(2023, 12, 1);
            // Widening the range to 1 Dec 2023 keeps both, although the attachment rule would drop
            // the first; this shows the date criterion decides.
            Assert.Equal(new[] { true, true }, messages.Select(TelvarenConversation.FilterMessage));
        }

        [Fact]
        public void Demo_converts_20_messages_of_each_file()
        {
            string mbox = WriteMbox("in.mbox", Enumerable.Range(1, 21).Select(i => Mail("M" + i)).ToArray());
            Assert.Equal(20, Files(Run(TelvarenConversation.TelvarenEmlConversation, "EML", mbox)).Length);
            Assert.Equal(20, globalVarTelvaren.fileCount);

            // Run expects exactly one subfolder in dir, so the first run's output is removed
            // before the second run.
            Directory.Delete(Directory.GetDirectories(dir).Single(), true);
            globalVarTelvaren.licenseType = "Personal";
            // Under Personal the same mbox gives all 21 files.
            Assert.Equal(21, Files(Run(TelvarenConversation.TelvarenEmlConversation, "EML", mbox)).Length);
        }

        [Fact]
        public void Stop_from_the_main_window_ends_the_run_and_it_still_completes()
        {
            using (FormMain form = new FormMain())
            {
                Click(form, "btnStop_Click");
            }
            string output = Run(TelvarenConversation.TelvarenEmlConversation, "EML", WriteMbox("in.mbox", Mail("One")));
            // Run has already asserted processComplete, yet the output folder is empty and
            // completedFile stays empty.
            Assert.Empty(Directory.GetFileSystemEntries(output));
            Assert.Equal("", globalVarTelvaren.completedFile);
        }
    }
}
