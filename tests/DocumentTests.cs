/*
 * Drives the PDF, RTF and XPS conversions of TelvarenConversation end to end, then reads the
 * results with pdftotext, iText's PdfReader and SharpZipLib. ConvertPdf builds the mbox, turns on
 * at most one globalVarTelvaren option by name, and returns the folder the conversion writes for
 * in.mbox. Text, Pages and Watermarked each inspect one PDF. Tests that convert twice empty dir in
 * between, and options set directly on globalVarTelvaren stay set for the rest of that test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using iTextSharp.text.pdf;
using SautinSoft;
using Xunit;

namespace RenriTia._0_.Tests
{
    /// <summary>PDF, RTF and XPS: the formats that go through LibreOffice.</summary>
    public class DocumentTests : TestBase
    {
        /// <summary>
        /// option must name a public static bool field of globalVarTelvaren, which is set to true.
        /// For an unknown name GetField returns null and SetValue throws. With no mails given, one
        /// Hello message carrying note.txt is used.
        /// </summary>
        private string ConvertPdf(string option, params string[] mails)
        {
            if (option != null)
            {
                typeof(globalVarTelvaren).GetField(option).SetValue(null, true);
            }
            string note = WriteFile("note.txt", "attached text");
            mails = mails.Length > 0 ? mails : new[] { Mail("Hello", "Body one", attachments: new[] { note }) };
            // The result is the folder named after the mbox inside the folder Run returns.
            return Path.Combine(Run(TelvarenConversation.TelvarenPdfConversation, "PDF", WriteMbox("in.mbox", mails)), "in.mbox");
        }

        private static string Text(string pdf)
        {
            // The "-" output makes pdftotext write to standard output. That output is read in full
            // before waiting, so a full pipe cannot stall the process.
            Process process = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }

        private static int Pages(string pdf)
        {
            // Page count as iText reads it.
            return new PdfReader(pdf).NumberOfPages;
        }

        private static bool Watermarked(string pdf)
        {
            // Searches page 1's raw content stream for that string drawn with the Tj text
            // operator. A watermark drawn any other way would not be found.
            return System.Text.Encoding.ASCII.GetString(new PdfReader(pdf).GetPageContent(1)).Contains("(www.Belvoto.example)Tj");
        }

        [Fact]
        public void Pdf_writes_one_pdf_per_message_with_its_header_and_the_demo_watermark()
        {
            // Sorting by path puts Hello.pdf at index 0.
            string[] pdfs = Directory.GetFiles(ConvertPdf(null, Mail("Hello", "Body one"), Mail("Second", "Body two")), "*.pdf").OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "Hello.pdf", "Second.pdf" }, pdfs.Select(Path.GetFileName));
            string text = Text(pdfs[0]);
            Assert.Contains("alice@example.com", text);
            Assert.Contains("Body one", text);
            Assert.True(Watermarked(pdfs[0]));

            Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            // After dir is emptied, a Personal license must give a PDF with no watermark, where
            // the default settings above gave one.
            globalVarTelvaren.licenseType = "Personal";
            Assert.False(Watermarked(Directory.GetFiles(ConvertPdf(null, Mail("Hello")), "*.pdf").Single()));
        }

        [Fact]
        public void Pdf_embeds_the_attachments_into_the_message_pdf_after_a_message_without_any()
        {
            string note = WriteFile("note.txt", "attached text");
            // The message with no attachments is converted first, so Hello's embedding is checked
            // after a message that embedded nothing.
            string output = ConvertPdf("embedAttach", Mail("First", "No files"), Mail("Hello", "Body one", attachments: new[] { note }));
            // /EmbeddedFile is the PDF name that marks an embedded file stream, searched for in
            // the raw bytes.
            Assert.DoesNotContain("/EmbeddedFile", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(output, "First.pdf"))));
            Assert.Contains("/EmbeddedFile", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(output, "Hello.pdf"))));
        }

        [Fact]
        public void Pdf_saves_the_attachments_beside_the_pdf()
        {
            // With separateAttach on, the attachment is copied unchanged into an Attachments
            // folder beside the PDFs.
            Assert.Equal("attached text", File.ReadAllText(Path.Combine(ConvertPdf("separateAttach"), "Attachments", "note.txt")));
        }

        [Fact]
        public void Pdf_converts_the_attachments_to_pdfs_of_their_own()
        {
            string output = ConvertPdf("pdfAttach");
            // The converted attachment goes into a further in.mbox folder, and the message PDF is
            // still written beside it.
            Assert.Contains("attached text", Text(Path.Combine(output, "in.mbox", "note.pdf")));
            Assert.True(File.Exists(Path.Combine(output, "Hello.pdf")));
        }

        [Fact]
        public void Pdf_appends_the_converted_attachments_to_the_message_pdf()
        {
            string output = ConvertPdf("appendAttach");
            // The converted attachment is merged in rather than left as its own file. Hello.pdf is
            // the only file: one page for the message and one for the note.
            Assert.Equal(new[] { "Hello.pdf" }, Directory.GetFiles(output).Select(Path.GetFileName));
            Assert.Equal(2, Pages(Path.Combine(output, "Hello.pdf")));
            Assert.Contains("attached text", Text(Path.Combine(output, "Hello.pdf")));
        }

        [Fact]
        public void Pdf_single_file_merges_the_mbox_into_one_pdf()
        {
            string output = ConvertPdf("singleFile", Mail("Hello", "Body one"), Mail("Second", "Body two"));
            Assert.Equal(new[] { "in.mbox.pdf" }, Directory.GetFiles(output).Select(Path.GetFileName));
            // One page for each of the two short messages.
            Assert.Equal(2, Pages(Path.Combine(output, "in.mbox.pdf")));

            // With append, a message whose attachment has no converter still goes into the merge.
            Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            globalVarTelvaren.appendAttach = true;
            string odd = WriteFile("data.xyz", "?");
            // appendAttach stays on from the line above. The .xyz attachment has no converter, yet
            // both messages still make up two pages.
            output = ConvertPdf("singleFile", Mail("Odd", "Body odd", attachments: new[] { odd }), Mail("Second", "Body two"));
            Assert.Equal(2, Pages(Path.Combine(output, "in.mbox.pdf")));
        }

        [Fact]
        public void SaveAttachPdf_converts_text_and_images_and_deletes_a_type_it_has_no_branch_for()
        {
            string png = Path.Combine(dir, "pixel.png");
            File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAEklEQVR4nGNgGAWjYBSMAggAAAQQAAFVN1rQAAAAAElFTkSuQmCC"));
            string[] attachments = { WriteFile("note.txt", "attached text"), png, WriteFile("data.xyz", "?") };
            foreach (string attachment in attachments)
            {
                // Each attachment goes through SaveAttachPdf, with dir plus a slash as the base
                // and "out" as the folder the PDFs are checked in.
                TelvarenConversation.SaveAttachPdf(dir + "/", "out", attachment, new PdfVision(), new UseOffice());
            }
            // Only the text file and the image give PDFs. The .xyz file gives none.
            Assert.Equal(new[] { "note.pdf", "pixel.pdf" }, Directory.GetFiles(Path.Combine(dir, "out")).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Contains("attached text", Text(Path.Combine(dir, "out", "note.pdf")));
            // One page per image, as PdfVision.ConvertImageFileToPDFFile makes.
            Assert.Equal(1, Pages(Path.Combine(dir, "out", "pixel.pdf")));
            // None of the three source files exists afterwards, the unconverted one included.
            Assert.DoesNotContain(attachments, File.Exists);
        }

        [Fact]
        public void Rtf_writes_each_message_with_the_header_lines()
        {
            string[] rtfs = Files(Run(TelvarenConversation.TelvarenRtfConversation, "RTF", WriteMbox("in.mbox", Mail("Hello", "Body one"), Mail("Second", "Body two"))));
            Assert.Equal(new[] { "Hello.rtf", "Second.rtf" }, rtfs.Select(Path.GetFileName));
            string rtf = File.ReadAllText(rtfs[0]);
            // Every RTF file opens with the {\rtf group.
            Assert.StartsWith("{\\rtf", rtf);
            // Header lines are written as "Subject :", with a space before the colon.
            Assert.Contains("Subject :Hello", rtf);
            Assert.Contains("Body one", rtf);
        }

        [Fact]
        public void Xps_writes_each_message_as_a_package_of_pages()
        {
            string[] xpss = Files(Run(TelvarenConversation.TelvarenXpsConversation, "XPS", WriteMbox("in.mbox", Mail("Hello", "Body one"), Mail("Second", "Body two"))));
            Assert.Equal(new[] { "Hello.xps", "Second.xps" }, xpss.Select(Path.GetFileName));
            // An XPS file is a ZIP package, and each of its fixed pages is an entry ending in
            // .fpage.
            using (ZipFile xps = new ZipFile(xpss[0]))
            {
                Assert.Contains(xps.Cast<ZipEntry>(), e => e.Name.EndsWith(".fpage"));
            }
        }
    }
}
