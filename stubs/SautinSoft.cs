// Replaces SautinSoft's UseOffice and PdfVision (paid, not served) with working code.
// UseOffice hands each conversion on to Debian's LibreOffice (soffice --headless --convert-to pdf).
// PdfVision hands images and merges on to iTextSharp.LGPLv2.Core; images iText cannot read (.ico,
// 16-bit TIFF) and every page of a TIFF are decoded first with System.Drawing (libgdiplus).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection { HTML_to_PDF, DOC_to_PDF, DOCX_to_PDF, XLS_to_PDF, XLSX_to_PDF, PPT_to_PDF, PPTX_to_PDF }

        // Kept for the caller; unlocks nothing and is never checked.
        public string Serial { get; set; }

        // 0 when soffice starts, 1 when it cannot (for example not installed).
        public int InitWord()
        {
            try
            {
                return Run("--version") == 0 ? 0 : 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        // source to a PDF at target (overwritten): 0 on success, non-zero on failure. Each call has its
        // own scratch folder and LibreOffice profile, deleted afterwards. HTML is read as a Writer
        // document: plain "--convert-to pdf" opens it as a web page and drops its headings.
        public int ConvertFile(string source, string target, eDirection direction)
        {
            string scratch = Path.Combine(Path.GetTempPath(), "useoffice-" + Guid.NewGuid().ToString("N"));
            try
            {
                string outDir = Path.Combine(scratch, "out");
                Directory.CreateDirectory(outDir);
                int code = Run("-env:UserInstallation=" + new Uri(Path.Combine(scratch, "profile")).AbsoluteUri
                    + " --headless --norestore"
                    + (direction == eDirection.HTML_to_PDF ? " '--infilter=HTML (StarWriter)'" : "")
                    + " --convert-to pdf --outdir " + Quote(outDir) + " " + Quote(Path.GetFullPath(source)));
                string[] made = Directory.GetFiles(outDir, "*.pdf");
                if (made.Length != 1)
                {
                    return code != 0 ? code : 2;
                }
                File.Copy(made[0], target, true);
                return 0;
            }
            catch (Exception)
            {
                return 3;
            }
            finally
            {
                try { Directory.Delete(scratch, true); } catch (Exception) { }
            }
        }

        // Nothing stays open between calls.
        public void CloseWord()
        {
        }

        private static int Run(string arguments)
        {
            var info = new ProcessStartInfo("soffice", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = info.RedirectStandardError = true;
            using (Process p = Process.Start(info))
            {
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        // Mono splits Arguments as a Unix shell does: single quotes keep a path whole.
        private static string Quote(string s)
        {
            return "'" + s.Replace("'", "'\\''") + "'";
        }
    }

    public class PdfVision
    {
        // Kept for the caller; unlocks nothing and is never checked.
        public string Serial { get; set; }

        // One A4 page per image (per TIFF page), turned to suit, shrunk to fit. 0, or it throws.
        public int ConvertImageFileToPDFFile(string image, string pdf)
        {
            List<Image> pages = LoadPages(image);
            var doc = new Document(PageSize.A4, 36, 36, 36, 36);
            using (var output = new FileStream(pdf, FileMode.Create))
            {
                PdfWriter.GetInstance(doc, output);
                doc.Open();
                foreach (Image page in pages)
                {
                    doc.SetPageSize(page.Width > page.Height ? PageSize.A4.Rotate() : PageSize.A4);
                    doc.NewPage();
                    float width = doc.PageSize.Width - 72, height = doc.PageSize.Height - 72;
                    if (page.Width > width || page.Height > height)
                    {
                        page.ScaleToFit(width, height);
                    }
                    page.Alignment = Image.ALIGN_CENTER;
                    doc.Add(page);
                }
                doc.Close();
            }
            return 0;
        }

        // All pages of files, in order, into target (built in a scratch file, so target may even be an
        // input). Unreadable files are left out and give 1; if none can be read it throws.
        public int MergePDFFileArrayToPDFFile(string[] files, string target)
        {
            string scratch = Path.GetTempFileName();
            int skipped = 0;
            try
            {
                var doc = new Document();
                using (var output = new FileStream(scratch, FileMode.Create))
                {
                    var copy = new PdfSmartCopy(doc, output);
                    doc.Open();
                    foreach (string file in files)
                    {
                        try
                        {
                            var reader = new PdfReader(file);
                            for (int i = 1; i <= reader.NumberOfPages; i++)
                            {
                                copy.AddPage(copy.GetImportedPage(reader, i));
                            }
                            copy.FreeReader(reader);
                            reader.Close();
                        }
                        catch (Exception)
                        {
                            skipped++;
                        }
                    }
                    doc.Close();
                }
                File.Copy(scratch, target, true);
                return skipped == 0 ? 0 : 1;
            }
            finally
            {
                File.Delete(scratch);
            }
        }

        private static List<Image> LoadPages(string path)
        {
            var pages = new List<Image>();
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext != ".ico" && ext != ".tif" && ext != ".tiff")
            {
                try
                {
                    pages.Add(Image.GetInstance(path));
                    return pages;
                }
                catch (Exception)
                {
                }
            }
            var frames = System.Drawing.Imaging.FrameDimension.Page;
            using (System.Drawing.Image picture = ext == ".ico"
                ? new System.Drawing.Icon(path, 256, 256).ToBitmap() : System.Drawing.Image.FromFile(path))
            {
                bool paged = Array.IndexOf(picture.FrameDimensionsList, frames.Guid) >= 0;
                for (int i = 0; i < (paged ? picture.GetFrameCount(frames) : 1); i++)
                {
                    if (paged)
                    {
                        picture.SelectActiveFrame(frames, i);
                    }
                    using (var png = new MemoryStream())
                    {
                        picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                        pages.Add(Image.GetInstance(png.ToArray()));
                    }
                }
            }
            return pages;
        }
    }
}
