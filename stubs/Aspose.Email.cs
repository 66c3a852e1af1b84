// Replacement for Aspose.Email, a paid library that the registry does not serve: only the
// members that the converter calls. MIME is read and written by MimeKit, Outlook .msg files by
// MsgKit. License makes and accepts no key and unlocks nothing. PersonalStorage is a plain
// stand-in, not a PST writer (see its comment).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
    public class License
    {
        // The replacement has no licence of its own: nothing is read, accepted or unlocked.
        public void SetLicense(string licenseName)
        {
        }
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName ?? "";
        }

        public string Address { get; }
        public string DisplayName { get; }

        public override string ToString()
        {
            return DisplayName == "" ? Address : "\"" + DisplayName + "\" <" + Address + ">";
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        internal MailAddressCollection(InternetAddressList list)
        {
            AddRange(list.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)));
        }

        // Whole addresses match, parts of them don't.
        public bool Contains(string address)
        {
            return this.Any(a => string.Equals(a.Address, address, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }

    public class Attachment : IDisposable
    {
        private readonly MimePart part;

        internal Attachment(MimePart part)
        {
            this.part = part;
        }

        public string Name
        {
            get { return part.FileName ?? "attachment"; }
        }

        public void Save(string path)
        {
            using (FileStream file = File.Create(path))
            {
                part.Content.DecodeTo(file);
            }
        }

        public void Dispose()
        {
        }
    }

    [Flags]
    public enum HtmlFormatOptions
    {
        None = 0,
        WriteHeader = 1
    }

    public class SaveOptions
    {
        internal readonly string format;

        internal SaveOptions(string format)
        {
            this.format = format;
        }

        public static SaveOptions DefaultEml { get { return new SaveOptions(".eml"); } }
        public static SaveOptions DefaultMsg { get { return new SaveOptions(".msg"); } }
        public static SaveOptions DefaultHtml { get { return new HtmlSaveOptions { HtmlFormatOptions = HtmlFormatOptions.WriteHeader }; } }
        public static SaveOptions DefaultMhtml { get { return new SaveOptions(".mht"); } }
    }

    public class HtmlSaveOptions : SaveOptions
    {
        public HtmlSaveOptions() : base(".html")
        {
        }

        public HtmlFormatOptions HtmlFormatOptions { get; set; }
    }

    public class MailMessage : IDisposable
    {
        internal readonly MimeMessage mime;

        internal MailMessage(MimeMessage mime)
        {
            this.mime = mime;
            MailboxAddress sender = mime.From.Mailboxes.FirstOrDefault();
            From = sender == null ? null : new MailAddress(sender.Address, sender.Name);
            To = new MailAddressCollection(mime.To);
            CC = new MailAddressCollection(mime.Cc);
            Bcc = new MailAddressCollection(mime.Bcc);
            Attachments = mime.Attachments.OfType<MimePart>().Select(p => new Attachment(p)).ToList();
        }

        public DateTime Date { get { return mime.Date.DateTime; } }
        public MailAddress From { get; }
        public MailAddressCollection To { get; }
        public MailAddressCollection CC { get; }
        public MailAddressCollection Bcc { get; }
        public string Subject { get { return mime.Subject ?? ""; } }
        public List<Attachment> Attachments { get; }

        // The format follows the file's extension: .msg, .html/.htm, .mht/.mhtml, else EML.
        public void Save(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".html" || extension == ".htm")
            {
                Save(path, SaveOptions.DefaultHtml);
            }
            else
            {
                Save(path, new SaveOptions(extension == ".mhtml" ? ".mht" : extension));
            }
        }

        public void Save(string path, SaveOptions options)
        {
            HtmlSaveOptions html = options as HtmlSaveOptions;
            if (html != null)
            {
                File.WriteAllText(path, ToHtml((html.HtmlFormatOptions & HtmlFormatOptions.WriteHeader) != 0), Encoding.UTF8);
            }
            else if (options.format == ".msg")
            {
                using (MemoryStream eml = new MemoryStream())
                using (FileStream msg = File.Create(path))
                {
                    mime.WriteTo(eml);
                    eml.Position = 0;
                    MsgKit.Converter.ConvertEmlToMsg(eml, msg);
                }
            }
            else if (options.format == ".mht")
            {
                // A web archive: the HTML page first, then the message's attachments.
                MultipartRelated related = new MultipartRelated { Root = new TextPart("html") { Text = ToHtml(true) } };
                foreach (MimeEntity attachment in mime.Attachments)
                {
                    related.Add(attachment);
                }
                MimeMessage archive = new MimeMessage(mime.From, mime.To, mime.Subject ?? "", related);
                archive.Cc.AddRange(mime.Cc);
                archive.Date = mime.Date;
                archive.WriteTo(path);
            }
            else
            {
                mime.WriteTo(path);
            }
        }

        private string ToHtml(bool writeHeader)
        {
            StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");
            if (writeHeader)
            {
                html.Append("<p>");
                AppendHeader(html, "From", From == null ? "" : From.ToString());
                AppendHeader(html, "Sent", Date.ToString());
                AppendHeader(html, "To", To.ToString());
                if (CC.Count > 0)
                {
                    AppendHeader(html, "Cc", CC.ToString());
                }
                AppendHeader(html, "Subject", Subject);
                if (Attachments.Count > 0)
                {
                    AppendHeader(html, "Attachments", string.Join(", ", Attachments.Select(a => a.Name)));
                }
                html.Append("</p><hr>");
            }
            html.Append(mime.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(mime.TextBody ?? "") + "</pre>");
            return html.Append("</body></html>").ToString();
        }

        private static void AppendHeader(StringBuilder html, string name, string value)
        {
            html.Append("<b>").Append(name).Append(":</b> ").Append(WebUtility.HtmlEncode(value)).Append("<br>");
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader
    {
        // Latin-1 maps each byte to one char and back, so every message keeps its bytes.
        private static readonly Encoding bytes = Encoding.GetEncoding(28591);
        private readonly List<string> messages = new List<string>();
        private int next = 0;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            string text;
            using (StreamReader reader = new StreamReader(stream, bytes, false, 4096, leaveOpen))
            {
                text = reader.ReadToEnd();
            }
            StringBuilder message = null;
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("From "))
                {
                    if (message != null)
                    {
                        messages.Add(message.ToString());
                    }
                    message = new StringBuilder();
                }
                else if (message != null)
                {
                    // mboxrd quotes a body line ">*From " with one more '>': take it off again.
                    message.Append(Regex.IsMatch(line, "^>+From ") ? line.Substring(1) : line).Append('\n');
                }
            }
            if (message != null)
            {
                messages.Add(message.ToString());
            }
        }

        public int GetTotalItemsCount()
        {
            return messages.Count;
        }

        public MailMessage ReadNextMessage()
        {
            if (next == messages.Count)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(bytes.GetBytes(messages[next++])))
            {
                return new MailMessage(MimeMessage.Load(stream));
            }
        }
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        internal MailMessage message;
        internal int flags;

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage { message = message };
        }

        public void SetMessageFlags(int flags)
        {
            this.flags = flags;
        }
    }
}

namespace Aspose.Email.Storage.Pst
{
    using Aspose.Email.Mapi;

    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Inbox, Calendar, Contacts, Drafts, Journal, Notes, Outbox, SentItems, Tasks
    }

    // Plain stand-in: no served package writes PST. The store is a file at the given path; each
    // added message is appended to it as EML behind its folder's name and flushed at once, so the
    // file grows with every message as the converter's split rule expects.
    public class PersonalStorage : IDisposable
    {
        private readonly string path;

        private PersonalStorage(string path)
        {
            this.path = path;
            File.WriteAllText(path, "");
            Store = new FolderInfo(this, "");
            RootFolder = new FolderInfo(this, "");
        }

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            // The version argument is ignored here; Aspose.Email uses it to choose which PST
            // format to write.
            return new PersonalStorage(path);
        }

        public FolderInfo Store { get; }
        public FolderInfo RootFolder { get; }

        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folder)
        {
            // The StandardIpmFolder argument is ignored: an ordinary subfolder is added under the
            // given name, whereas Aspose.Email creates a folder of that predefined kind.
            return RootFolder.AddSubFolder(name);
        }

        internal void Append(string header, MimeMessage message)
        {
            using (FileStream file = new FileStream(path, FileMode.Append, FileAccess.Write))
            {
                byte[] text = Encoding.UTF8.GetBytes(header + "\r\n");
                file.Write(text, 0, text.Length);
                if (message != null)
                {
                    message.WriteTo(file);
                }
                file.Flush();
            }
        }

        public void Dispose()
        {
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string name;
        private readonly Dictionary<string, FolderInfo> subFolders = new Dictionary<string, FolderInfo>();

        internal FolderInfo(PersonalStorage storage, string name)
        {
            this.storage = storage;
            this.name = name;
        }

        public void ChangeDisplayName(string displayName)
        {
            // The folder is not renamed: a "Store:" line is written to the file whichever
            // FolderInfo this is called on, whereas Aspose.Email changes that folder's display
            // name.
            storage.Append("Store: " + displayName, null);
        }

        public FolderInfo GetSubFolder(string folderName)
        {
            FolderInfo folder;
            return subFolders.TryGetValue(folderName, out folder) ? folder : null;
        }

        public FolderInfo AddSubFolder(string folderName)
        {
            return subFolders[folderName] = new FolderInfo(storage, folderName);
        }

        public void AddMessage(MapiMessage message)
        {
            storage.Append("Folder: " + name + "\r\nFlags: " + message.flags, message.message.mime);
        }
    }
}
