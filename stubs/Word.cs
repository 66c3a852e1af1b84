// A plain stand-in for the parts of Microsoft Word's interop API that the converter calls.
// It is not Word. Documents are HTML files; a save hands the work on to Debian's programs:
// LibreOffice (soffice --headless) turns the HTML into RTF, or into PDF, and Ghostscript's
// xpswrite device turns that PDF into XPS. A failed conversion throws.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public enum WdViewType { wdPrintView = 3 }

    public enum WdSaveFormat { wdFormatRTF = 6, wdFormatXPS = 18 }

    public class Application
    {
        public Documents Documents { get; } = new Documents();
        public bool Visible { get; set; }

        public void Quit(object saveChanges, object originalFormat, object routeDocument)
        { }
    }

    public class Documents
    {
        public Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible)
        {
            return new Document();
        }

        public Document Open(object fileName, ref object a1, ref object a2, ref object a3, ref object a4, ref object a5,
            ref object a6, ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12,
            ref object a13, ref object a14, ref object a15)
        {
            string path = Tools.LocalPath(fileName);
            // Read as Latin-1 so every byte comes back unchanged on save, whatever the HTML's charset.
            return new Document { html = File.ReadAllText(path, Tools.Bytes) };
        }
    }

    public class Document
    {
        internal string html = "<html><body></body></html>";
        internal string header = "";

        public Document()
        {
            Content = new Range(this);
        }

        public Range Content { get; }
        public Window ActiveWindow { get; } = new Window();
        public IEnumerable<InlineShape> InlineShapes { get; } = new List<InlineShape>();

        public void Activate()
        { }

        public void SaveAs(object fileName, object fileFormat, object a3, object a4, object a5, object a6, object a7,
            object a8, object a9, object a10, object a11, object a12, object a13, object a14, object a15)
        {
            string target = Tools.LocalPath(fileName);
            if (!(fileFormat is WdSaveFormat format))
            {
                throw new NotSupportedException("Only RTF and XPS saves are supported, not " + fileFormat);
            }
            bool xps = format == WdSaveFormat.wdFormatXPS;
            string scratch = Path.Combine(Path.GetTempPath(), "word-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            try
            {
                Match open = Regex.Match(html, @"<body\b[^>]*>", RegexOptions.IgnoreCase);
                string input = Path.Combine(scratch, "document.html");
                File.WriteAllText(input, html.Insert(open.Success ? open.Index + open.Length : 0, header), Tools.Bytes);

                // A private LibreOffice profile per save, so a LibreOffice already running for
                // this user cannot take the job over, and no state is shared between saves.
                Tools.Run("soffice", "--headless -env:UserInstallation=" + new Uri(scratch + "/profile").AbsoluteUri
                    + " --infilter=\"HTML (StarWriter)\" --convert-to " + (xps ? "pdf" : "rtf")
                    + " --outdir \"" + scratch + "\" \"" + input + "\"");
                string pdf = Path.Combine(scratch, "document.pdf");
                string result = Path.Combine(scratch, xps ? "document.xps" : "document.rtf");
                if (xps)
                {
                    Tools.Run("gs", "-q -dSAFER -dNOPAUSE -dBATCH -sDEVICE=xpswrite \"-sOutputFile=" + result + "\" \"" + pdf + "\"");
                }
                if (!File.Exists(result) || new FileInfo(result).Length == 0)
                {
                    throw new IOException("The conversion wrote no output for " + target);
                }
                File.Copy(result, target, true);
            }
            finally
            {
                try
                {
                    Directory.Delete(scratch, true);
                }
                catch
                { }
            }
        }

        public void Close(object saveChanges, object originalFormat, object routeDocument)
        { }
    }

    public class Range
    {
        private readonly Document document;

        internal Range(Document document)
        {
            this.document = document;
        }

        // Each line of the text becomes a paragraph at the top of the body, as in Word.
        public void InsertBefore(string text)
        {
            string[] lines = Regex.Split(text ?? "", "\r\n|\r|\n");
            StringBuilder paragraphs = new StringBuilder();
            for (int i = 0; i < lines.Length - 1; i++)
            {
                paragraphs.Append("<p style=\"margin:0\">").Append(lines[i].Length == 0 ? "&nbsp;" : Tools.Encode(lines[i])).Append("</p>\n");
            }
            document.header = paragraphs + Tools.Encode(lines[lines.Length - 1]) + document.header;
        }
    }

    public class Window
    {
        public View View { get; } = new View();
    }

    public class View
    {
        public WdViewType Type { get; set; }
    }

    public class InlineShape
    {
        public LinkFormat LinkFormat { get; } = new LinkFormat();
    }

    public class LinkFormat
    {
        public bool SavePictureWithDocument { get; set; }

        public void BreakLink()
        { }
    }

    internal static class Tools
    {
        internal static readonly Encoding Bytes = Encoding.GetEncoding(28591);

        internal static string LocalPath(object fileName)
        {
            return Path.GetFullPath(Convert.ToString(fileName).Replace('\\', '/'));
        }

        // HTML-encodes the text in plain ASCII, so it reads the same under any charset.
        internal static string Encode(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i += char.IsSurrogatePair(text, i) ? 2 : 1)
            {
                int c = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text, i) : text[i];
                sb.Append(c < 127 && "<>&\"".IndexOf((char)c) < 0 ? ((char)c).ToString() : "&#" + c + ";");
            }
            return sb.ToString();
        }

        // Runs a program and waits for it; a non-zero exit code throws.
        internal static void Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException(program + " failed (" + process.ExitCode + "): " + errors.Result + output.Result);
                }
            }
        }
    }
}
