// Replaces NReco.PdfGenerator, which is paid and not served, with working code: GeneratePdf writes
// the HTML to a scratch file and hands it on to Debian's wkhtmltopdf, then returns the PDF's bytes.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        // The PDF of html. Throws when wkhtmltopdf cannot be started or writes no PDF.
        public byte[] GeneratePdf(string html)
        {
            string scratch = Path.Combine(Path.GetTempPath(), "htmltopdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            try
            {
                string source = Path.Combine(scratch, "in.html"), pdf = Path.Combine(scratch, "out.pdf");
                File.WriteAllText(source, html, new UTF8Encoding(true));
                var info = new ProcessStartInfo("wkhtmltopdf", "-q --encoding utf-8 --load-error-handling ignore"
                    + " --load-media-error-handling ignore \"" + source + "\" \"" + pdf + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                };
                // Without a display Qt needs its offscreen platform.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                {
                    info.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
                }
                using (Process p = Process.Start(info))
                {
                    string errors = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (!File.Exists(pdf) || new FileInfo(pdf).Length == 0)
                    {
                        throw new InvalidOperationException("wkhtmltopdf exited with " + p.ExitCode + ": " + errors);
                    }
                }
                return File.ReadAllBytes(pdf);
            }
            finally
            {
                Directory.Delete(scratch, true);
            }
        }
    }
}
