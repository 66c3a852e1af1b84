// Plain stand-in for the Lotus Notes client's Domino API (the COM library the NSF converter
// calls). It holds the mail9.ntf template as an installed client would, and writes each
// database it creates as a plain UTF-8 text file: every saved document and folder entry is
// appended to that file at once. The files it writes are not a Notes database format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Domino
{
    public enum ACLLEVEL
    {
        ACLLEVEL_READER
    }

    public enum MIME_ENCODING
    {
        ENC_NONE = 0
    }

    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT
    }

    public class NotesSession
    {
        public bool ConvertMime { get; set; }

        /// <summary>
        /// The password is ignored and nothing is checked, whereas the Notes client initializes the
        /// session with the user ID and fails on a wrong password.
        /// </summary>
        public void Initialize(string password)
        {
        }

        public NotesDbDirectory GetDbDirectory(string server)
        {
            return new NotesDbDirectory();
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }
    }

    public class NotesDbDirectory
    {
        // Only the held template and files made by CreateFromTemplate open; any other name throws.
        public NotesDatabase OpenDatabase(string name)
        {
            if (string.Equals(name, NotesDatabase.TemplateName, StringComparison.OrdinalIgnoreCase))
            {
                return new NotesDatabase(null);
            }
            if (File.Exists(name) && File.ReadLines(name).Take(1).Any(line => line.StartsWith(NotesDatabase.FirstLine)))
            {
                return new NotesDatabase(name);
            }
            throw new FileNotFoundException("The stand-in cannot open database " + name, name);
        }
    }

    public class NotesDatabase
    {
        internal const string TemplateName = "mail9.ntf";
        internal const string FirstLine = "Stand-in Notes database from template " + TemplateName;
        private readonly string path; // null for the template, which has no file
        private string title;

        internal NotesDatabase(string path)
        {
            this.path = path;
        }

        public string Title
        {
            get { return title; }
            set { title = value; Append("Title: " + value + "\n"); }
        }

        public NotesDatabase CreateFromTemplate(string server, string path, bool inherit)
        {
            File.WriteAllText(path, FirstLine + " (inherit design: " + inherit + ")\n", new UTF8Encoding(false));
            return new NotesDatabase(path);
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            Append("Access: " + name + " " + level + "\n");
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }

        internal void Append(string text)
        {
            if (path != null)
            {
                File.AppendAllText(path, text, new UTF8Encoding(false));
            }
        }
    }

    public class NotesDocument
    {
        private static int lastNumber;
        private readonly int number = ++lastNumber;
        private readonly NotesDatabase db;
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();
        private readonly List<StringBuilder> parts = new List<StringBuilder>(); // MIME and rich text items

        internal NotesDocument(NotesDatabase db)
        {
            this.db = db;
        }

        public void ReplaceItemValue(string name, object value)
        {
            items[name] = value is DateTime
                ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public NotesMIMEEntity CreateMIMEEntity(string itemName)
        {
            parts.Add(new StringBuilder("  " + itemName + " (MIME)\n"));
            return new NotesMIMEEntity(parts[parts.Count - 1]);
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            parts.Add(new StringBuilder("  " + name + " (rich text)\n"));
            return new NotesRichTextItem(parts[parts.Count - 1]);
        }

        /// <summary>
        /// All three arguments are ignored and the result is always true; each call appends the
        /// whole document again, items and parts included.
        /// </summary>
        public bool Save(bool force, bool makeResponse, bool markRead)
        {
            StringBuilder text = new StringBuilder("Document " + number + "\n");
            foreach (KeyValuePair<string, string> item in items)
            {
                text.Append("  " + item.Key + ": " + item.Value + "\n");
            }
            foreach (StringBuilder part in parts)
            {
                text.Append(part);
            }
            db.Append(text.ToString());
            return true;
        }

        public void PutInFolder(string folder, bool createOnFail)
        {
            db.Append("Folder " + folder + ": Document " + number + "\n");
        }
    }

    public class NotesMIMEEntity
    {
        private readonly StringBuilder text;

        internal NotesMIMEEntity(StringBuilder text)
        {
            this.text = text;
        }

        public NotesMIMEHeader CreateHeader(string name)
        {
            return new NotesMIMEHeader(text, name);
        }

        public void SetContentFromText(NotesStream stream, string contentType, MIME_ENCODING encoding)
        {
            text.Append("    Content-Type: " + contentType + "\n" + stream.Text + "\n");
        }
    }

    public class NotesMIMEHeader
    {
        private readonly StringBuilder text;
        private readonly string name;

        internal NotesMIMEHeader(StringBuilder text, string name)
        {
            this.text = text;
            this.name = name;
        }

        public void SetHeaderVal(string value)
        {
            text.Append("    " + name + ": " + value + "\n");
        }
    }

    public class NotesStream
    {
        internal string Text = "";

        public bool Open(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            Text = File.ReadAllText(path, Encoding.UTF8);
            return true;
        }
    }

    public class NotesRichTextItem
    {
        private readonly StringBuilder text;

        internal NotesRichTextItem(StringBuilder text)
        {
            this.text = text;
        }

        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string classObj, string path, string name)
        {
            // The database holds the attached file itself: its name, then its bytes in base64. The
            // caller joins paths with '\', which Mono on Linux does not treat as a separator.
            text.Append("    Embedded file: " + path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1) + "\n    "
                + Convert.ToBase64String(File.ReadAllBytes(path)) + "\n");
            return new NotesEmbeddedObject();
        }
    }

    public class NotesEmbeddedObject
    {
    }
}
