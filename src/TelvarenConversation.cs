/*
 * Converts each MBOX file in globalVarTelvaren.mboxFileList into one chosen output: a PST or NSF
 * mailbox, or one PDF, EML, EMLX, MSG, HTML, RTF, XPS or MHTML file per message, or EML folders
 * packed as .tgz archives. Every converter builds a timestamped run folder, reads each input with
 * MboxrdStorageReader and passes each message through FilterMessage; the per-message formats name
 * their files with filenameCreation. Progress and cancellation go through globalVarTelvaren:
 * fileCount, totalFile, mboxName, completedFile and processComplete are written here, while
 * stopProcess, licenseType and the filter and option flags are read. The PDF path adds
 * SaveAttachPdf, MergeAttachment and AddWatermark, and the archive path ends with CreateTarGZ.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using NReco.PdfGenerator;
using SautinSoft;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;
using Domino;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace RenriTia._0_
{
    /// <summary>
    /// Holds one static converter per output format. Each Telvaren…Conversation method walks
    /// globalVarTelvaren.mboxFileList and reports progress through the globalVarTelvaren fields. The
    /// static fields below are shared by every method, so only one conversion may run at a time.
    /// </summary>
    class TelvarenConversation
    {
        /// <summary>
        /// Run folder for the current conversion, rebuilt at the start of each converter as
        /// outputPath\ProductName_timestamp\outputFormat/. TelvarenNsfConversation later points it
        /// at the current .nsf file instead. SaveAttachPdf takes a parameter with the same name,
        /// which hides this field inside that method.
        /// </summary>
        public static string savePath = null;
        /// <summary>
        /// Starts as the input file name with its extension. In the folder-based converters it
        /// takes a "_1", "_2" suffix when a folder of that name already exists, so from then on it
        /// names the output subfolder rather than the input file.
        /// </summary>
        public static string mboxFileName = null;
        /// <summary>
        /// Shared name for the NSF converter's temporary HTML body file. The per-message converters
        /// declare a local fileName that hides this field.
        /// </summary>
        public static string fileName = null;
        /// <summary>
        /// Sender address passed to filenameCreation. It is replaced by a fixed fallback address
        /// whenever reading From.Address throws, for example when a message has no From header.
        /// </summary>
        public static string fromAddress = null;
        /// <summary>
        /// Scratch folder under the system temp directory, named after the product. It holds the
        /// HTML intermediates, the extracted attachments and the PDF work copies. The NSF and PDF
        /// converters delete the whole folder, so nothing kept there survives a run.
        /// </summary>
        public static string tempPath = System.IO.Path.GetTempPath() + System.Windows.Forms.Application.ProductName + "\\";
        /// <summary>
        /// Number of messages converted from the current input file. It is reset to 0 for each
        /// input and compared with 20 for the Demo cap.
        /// </summary>
        public static int itemsCount = 0;
        /// <summary>
        /// Message most recently returned by the MBOX reader. Each message loop assigns it in its
        /// while condition and disposes it after the message is processed.
        /// </summary>
        public static MailMessage mailMessage = null;
        #region PST conversation

        /// <summary>
        /// Writes each input MBOX into its own Unicode PST, with all converted messages placed in a
        /// Mails folder. When splitFile is set, it moves on to numbered PST parts once the current
        /// part reaches splitSize.
        /// </summary>
        public static void TelvarenPstConversation()
        {

            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            // The licence is loaded by file name before any Aspose mail object is created in this
            // method. Each converter repeats this step, so any of them can be called first.
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------
            
            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";

            // outPst and inbox are reassigned whenever a new PST part is opened. After the setup
            // calls, inbox always refers to the Mails folder of the current part, and each message
            // is added there.
            PersonalStorage outPst = null;
            FolderInfo inbox = null;
            MapiMessage message = null;
            // count numbers the split parts of the current input. Part 0 is the base "name.pst"
            // and parts 1 and up are "name(n).pst". It is reset to 0 for each input file.
            int count = 0;
            // Size limit in bytes, recomputed from splitSize before each size check. It stays 0
            // until a split size is parsed.
            double maxSize = 0;
            FileInfo pstInfo = null;

            DateTime date = DateTime.Now;
            // This date-based name is only a starting value: inside the loop it is replaced by the
            // input file name without its extension before any PST is created.
            String pstName = date.Day + "-" + date.Month + "-" + date.Year + "_" + date.Hour + "-" + date.Minute + @"_Converted_PST";


            // CreateDirectory also creates any missing parents, so the timestamped run folder and
            // its format subfolder are made in one call. An existing folder is not an error.
            Directory.CreateDirectory(savePath);

            // Each input file gets fresh per-file progress counters and its own split counter.
            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                // stopProcess is checked before each input file and again before each message, so
                // a stop request takes effect once the current message has finished.
                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                // Per-file counters are cleared so the progress display counts from zero for each
                // input. completedFile is emptied until this input finishes.
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                count = 0;
                globalVarTelvaren.completedFile = "";
                
                // startTime is reset per input, so any elapsed-time display covers only the
                // current file.
                globalVarTelvaren.startTime = DateTime.Now;

                // mboxName holds the full input path while the file is being read, and is cleared
                // to "" once the file is done.
                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                pstName = Path.GetFileNameWithoutExtension(filePath);
                
                // Avoids overwriting an existing PST. Example: with "box.pst" and "box_1.pst"
                // present, the loop stops at i = 2 and the new store becomes "box_2.pst".
                if (File.Exists(savePath + pstName + ".pst"))
                {
                    int i = 1;
                    while (File.Exists(savePath + pstName + "_" + i.ToString() + ".pst"))
                    {
                        i++;
                    }
                    pstName = pstName + "_" + i.ToString();
                }
                

                // Unicode selects the newer PST layout; the older ANSI layout is limited to about
                // 2 GB per file.
                outPst = PersonalStorage.Create((savePath + pstName + ".pst"), FileFormatVersion.Unicode);


                // The store's display name is the input file name with its extension, not the
                // possibly suffixed PST file name.
                outPst.Store.ChangeDisplayName(mboxFileName);
                // Creates the standard folder set. Each call overwrites inbox, so only the Mails
                // lookup below decides where messages are stored.
                inbox = outPst.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                inbox = outPst.CreatePredefinedFolder("Calender", StandardIpmFolder.Calendar);
                inbox = outPst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                inbox = outPst.CreatePredefinedFolder("Drafts", StandardIpmFolder.Drafts);
                inbox = outPst.CreatePredefinedFolder("Journal", StandardIpmFolder.Journal);
                inbox = outPst.CreatePredefinedFolder("Notes", StandardIpmFolder.Notes);
                inbox = outPst.CreatePredefinedFolder("Outbox", StandardIpmFolder.Outbox);
                inbox = outPst.CreatePredefinedFolder("SentItems", StandardIpmFolder.SentItems);
                inbox = outPst.CreatePredefinedFolder("Tasks", StandardIpmFolder.Tasks);
                // A null result means the store has no Mails folder yet, so one is added under the
                // root folder.
                inbox = outPst.RootFolder.GetSubFolder("Mails");
                if (inbox == null)
                    inbox = outPst.RootFolder.AddSubFolder("Mails");

                // The input is opened read-only. The stream is closed explicitly after the message
                // loop, whether that loop ends at the last message or through a stop or the Demo
                // cap.
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false); 

                // get count           
                globalVarTelvaren.totalFile = mb.GetTotalItemsCount();
                // ReadNextMessage returns null after the last message, which ends the loop.
                // totalFile, set just above from GetTotalItemsCount, gives the progress display
                // its total before any message is read.
                while((mailMessage = mb.ReadNextMessage())!=null)
                {
                    // With licenseType "Demo", at most 20 converted messages are written per input
                    // file. Messages rejected by FilterMessage don't count toward the 20.
                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    // A stop request ends only this message loop. The outer loop then closes the
                    // input and sees stopProcess before the next file.
                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    // Any exception raised while handling one message is swallowed and the loop
                    // goes on with the next message. Such a message isn't counted in fileCount or
                    // itemsCount.
                    try
                    {

                        // Only messages accepted by FilterMessage are converted. Rejected messages
                        // are still disposed below.
                        if (FilterMessage(mailMessage) == true)
                        {
                            // When splitting is on, the size of the part being written is checked
                            // before each message is added, so a part can exceed the limit by up
                            // to one message.
                            if (globalVarTelvaren.splitFile == true)
                            {
                                // Part 0 is measured at the base file name and part n at
                                // "name(n).pst", matching the names used when the parts are
                                // created.
                                if (count == 0)
                                {
                                    pstInfo = new FileInfo((savePath + @"\" + pstName + ".pst"));
                                }
                                else
                                {
                                    pstInfo = new FileInfo((savePath + @"\" + pstName + "(" + count.ToString() + ").pst"));
                                }

                                // splitSize is expected as "<number> MB" or "<number> GB".
                                // Example: "500 MB" gives 500 × 1024 × 1024 = 524,288,000 bytes.
                                // Text with neither unit leaves maxSize at its previous value.
                                if (globalVarTelvaren.splitSize.Contains("MB"))
                                {
                                    maxSize = Convert.ToDouble(globalVarTelvaren.splitSize.Replace(" MB", "")) * 1024 * 1024;
                                }
                                else if (globalVarTelvaren.splitSize.Contains("GB"))
                                {
                                    maxSize = Convert.ToDouble(globalVarTelvaren.splitSize.Replace(" GB", "")) * 1024 * 1024 * 1024;
                                }

                                // Once the current part has reached maxSize, count moves to the
                                // next part number and a new PST with the same folder layout and
                                // display name is created. Later messages from this input go into
                                // that part's Mails folder.
                                if (pstInfo.Length >= maxSize)
                                {
                                    count++;
                                    outPst = PersonalStorage.Create((savePath + pstName + "(" + count.ToString() + ").pst"), FileFormatVersion.Unicode);
                                    outPst.Store.ChangeDisplayName(mboxFileName);
                                    inbox = outPst.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                                    inbox = outPst.CreatePredefinedFolder("Calender", StandardIpmFolder.Calendar);
                                    inbox = outPst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                                    inbox = outPst.CreatePredefinedFolder("Drafts", StandardIpmFolder.Drafts);
                                    inbox = outPst.CreatePredefinedFolder("Journal", StandardIpmFolder.Journal);
                                    inbox = outPst.CreatePredefinedFolder("Notes", StandardIpmFolder.Notes);
                                    inbox = outPst.CreatePredefinedFolder("Outbox", StandardIpmFolder.Outbox);
                                    inbox = outPst.CreatePredefinedFolder("SentItems", StandardIpmFolder.SentItems);
                                    inbox = outPst.CreatePredefinedFolder("Tasks", StandardIpmFolder.Tasks);
                                    inbox = outPst.RootFolder.GetSubFolder("Mails");
                                    if (inbox == null)
                                        inbox = outPst.RootFolder.AddSubFolder("Mails");
                                }

                                
                            }
                            // FromMailMessage converts the parsed MIME message into the MAPI form
                            // that a PST stores.
                            message = MapiMessage.FromMailMessage(mailMessage);
                            // Message flags are set to 0 before the message is stored, so it
                            // carries none of the flag bits.
                            message.SetMessageFlags(0);
                            inbox.AddMessage(message);

                            // fileCount feeds the progress display and itemsCount drives the Demo
                            // cap. Both are raised only for messages that passed the filter and
                            // were added without an error.
                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        
                        }
                        // Disposal happens for both accepted and rejected messages, before the
                        // next ReadNextMessage call replaces mailMessage.
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                // Closing the stream ends this input. completedFile then reports it as done, and
                // mboxName is cleared.
                fs.Close();
                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                // The one-second pause keeps completedFile set for a moment before the next input
                // clears it again.
                Thread.Sleep(1000);

                // Disposing releases the PST file held by outPst for this input.
                outPst.Dispose();
                }
                // processComplete is raised once the input loop has ended, including after a stop
                // request.
                globalVarTelvaren.processComplete = true;
            }

        #endregion

        #region NSF Conversation

        /// <summary>
        /// Writes each input MBOX into a local Lotus Notes database created from a mail template,
        /// one .nsf per input, through the Domino COM API. Each message becomes a Notes document
        /// with a MIME body built from the message's HTML, with its attachments embedded, filed
        /// into a Mails folder.
        /// </summary>
        public static void TelvarenNsfConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            NotesSession session = new NotesSession();

            // The session has to be initialised before any directory or database call is made on
            // it.
            session.Initialize("");
            NotesDbDirectory dbDirectory = null;
            NotesDatabase db = null;
            NotesDatabase dbTem = null;

            // GetDbDirectory with an empty server name gives access to databases on the local
            // machine. Both the template lookup and the reopening of each new database go through
            // it.
            dbDirectory = session.GetDbDirectory(""); // local server

            // Mail templates are tried from mail9.ntf down to mail4.ntf. A template that fails to
            // open throws, which moves on to the next name, and the first one that opens becomes
            // dbTem. If none opens, an error box is shown and dbTem stays null.
            try
            {
                dbTem = dbDirectory.OpenDatabase("mail9.ntf");
            }
            catch
            {
                try
                {
                    dbTem = dbDirectory.OpenDatabase("mail85.ntf");
                }
                catch
                {
                    try
                    {
                        dbTem = dbDirectory.OpenDatabase("mail8.ntf");
                    }
                    catch
                    {
                        try
                        {
                            dbTem = dbDirectory.OpenDatabase("mail7.ntf");
                        }
                        catch
                        {
                            try
                            {
                                dbTem = dbDirectory.OpenDatabase("mail65.ntf");
                            }
                            catch
                            {
                                try
                                {
                                    dbTem = dbDirectory.OpenDatabase("mail6.ntf");
                                }
                                catch
                                {
                                    try
                                    {
                                        dbTem = dbDirectory.OpenDatabase("mail5.ntf");
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            dbTem = dbDirectory.OpenDatabase("mail45.ntf");
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                dbTem = dbDirectory.OpenDatabase("mail4.ntf");
                                            }
                                            catch
                                            {
                                                MessageBox.Show("Lotus Notes is not properly configured or installed !!", System.Windows.Forms.Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Error);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // The same timestamped run folder layout as the other converters, created before any
            // database is made.
            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            Directory.CreateDirectory(savePath);


            int count = 0;
            double maxSize = 0;
            FileInfo nsfInfo = null;

            DateTime date = DateTime.Now;
            // Date-based name for a first database that is created before the input loop. Each
            // input then gets its own database named after the input file.
            String nsfName = date.Day + "-" + date.Month + "-" + date.Year + "_" + date.Hour + "-" + date.Minute + @"_Converted_NSF";


            // An empty server name creates the database locally. The last argument true makes the
            // new database inherit its design from the template.
            db = dbTem.CreateFromTemplate("", savePath + nsfName + ".nsf", true);
            // From here on savePath names the current .nsf file, and nsfFolder the output folder
            // that every database is created in.
            string nsfFolder = savePath;
            savePath = savePath + nsfName + ".nsf";
            // Each database gets the application's company name as its title and the Default ACL
            // entry set to Reader level.
            db.Title = System.Windows.Forms.Application.CompanyName;
            db.GrantAccess("Default", ACLLEVEL.ACLLEVEL_READER);

            // The new database is reopened by path through dbDirectory, and later documents are
            // created in this reopened handle.
            db = dbDirectory.OpenDatabase(savePath);


            try
            {
                // Clears scratch files left by an earlier run. Deleting a missing folder throws,
                // which is ignored, and the folder is created again empty just below.
                Directory.Delete(tempPath, true);
            }
            catch
            { }
            Directory.CreateDirectory(tempPath);

            // Inputs are processed in list order. Each one gets fresh counters and its own
            // database.
            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {
                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                count = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;

                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                // The database is named after the full input file name including its extension,
                // for example "inbox.mbox.nsf".
                nsfName = mboxFileName;
                
                // Avoids replacing an existing database. Example: with "inbox.mbox.nsf" present
                // and no "inbox.mbox_1.nsf", the new name is "inbox.mbox_1.nsf".
                if (File.Exists(nsfFolder + nsfName + ".nsf"))
                {
                    int i = 1;
                    while (File.Exists(nsfFolder + nsfName + "_" + i.ToString() + ".nsf"))
                    {
                        i++;
                    }
                    nsfName = nsfName + "_" + i.ToString();

                }

                // From here savePath names this input's database, which is the file the split
                // check below measures for part 0.
                db = dbTem.CreateFromTemplate("", nsfFolder + nsfName + ".nsf", true);
                savePath = nsfFolder + nsfName + ".nsf";
                db.Title = System.Windows.Forms.Application.CompanyName;
                db.GrantAccess("Default", ACLLEVEL.ACLLEVEL_READER);

                // Later documents for this input are created in db, which is reopened here by
                // path.
                db = dbDirectory.OpenDatabase(savePath);


                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                // totalFile is set before any message is read, so progress can be shown against
                // the full count.
                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                // Unlike the PST loop, this loop reads its messages into the shared mailMessage
                // field, which later steps also use.
                while((mailMessage = mb.ReadNextMessage())!=null)
                {
                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    try
                    {

                        // Only messages accepted by FilterMessage become Notes documents.
                        if (FilterMessage(mailMessage) == true)
                        {
                            // Same size rule as the PST converter. Example: "2 GB" gives 2 × 1024
                            // × 1024 × 1024 = 2,147,483,648 bytes.
                            if (globalVarTelvaren.splitFile == true)
                            {
                                if (count == 0)
                                {
                                    // Part 0 is measured at savePath, the database created for
                                    // this input above.
                                    nsfInfo = new FileInfo(savePath);
                                }
                                else
                                {
                                    nsfInfo = new FileInfo((nsfFolder + nsfName + "(" + count.ToString() + ").nsf"));
                                }

                                if (globalVarTelvaren.splitSize.Contains("MB"))
                                {
                                    maxSize = Convert.ToDouble(globalVarTelvaren.splitSize.Replace(" MB", "")) * 1024 * 1024;
                                }
                                else if (globalVarTelvaren.splitSize.Contains("GB"))
                                {
                                    maxSize = Convert.ToDouble(globalVarTelvaren.splitSize.Replace(" GB", "")) * 1024 * 1024 * 1024;
                                }

                                // Once the limit is reached, a new numbered database is created
                                // from the same template with the same title and ACL, and later
                                // documents for this input go into it.
                                if (nsfInfo.Length >= maxSize)
                                {
                                    count++;
                                    count++;
                                    db = dbTem.CreateFromTemplate("", nsfFolder + nsfName + "(" + count.ToString() + ").nsf", true);
                                    db.Title = System.Windows.Forms.Application.CompanyName;
                                    db.GrantAccess("Default", ACLLEVEL.ACLLEVEL_READER);

                                    db = dbDirectory.OpenDatabase(nsfFolder + nsfName + "(" + count.ToString() + ").nsf");

                                }
                            }


                            try
                            {
                                // The message date text, passed through the clean extension, names
                                // the temporary HTML body file. That file is written, streamed
                                // into the document and deleted within this block.
                                fileName = mailMessage.Date.ToString().clean();

                                // The HTML written here is what the MIME body below is filled
                                // from.
                                mailMessage.Save(tempPath + fileName + ".html");

                                String strFromName = mailMessage.From.ToString();
                                string strSubject = mailMessage.Subject;
                                // A Notes document is built with Form set to Message. Its Body
                                // item is a MIME entity that carries Subject, SendTo and From
                                // headers, and PostedDate holds the message's date.
                                NotesStream notesStream = session.CreateStream();
                                NotesDocument mailDocument = db.CreateDocument();
                                mailDocument.ReplaceItemValue("Form", "Message");
                                // The MIME entity has to exist before its headers and content are
                                // set.
                                NotesMIMEEntity mimeEntity = mailDocument.CreateMIMEEntity("Body");

                                NotesMIMEHeader mimeHeader;
                                mimeHeader = mimeEntity.CreateHeader("Subject");
                                mimeHeader.SetHeaderVal(strSubject);
                                mimeHeader = mimeEntity.CreateHeader("SendTo");
                                String to = mailMessage.To.ToString();
                                mimeHeader.SetHeaderVal(to);
                                mimeHeader = mimeEntity.CreateHeader("From");
                                mimeHeader.SetHeaderVal(strFromName);
                                // PostedDate is stored as a separate document item, apart from the
                                // MIME headers.
                                mailDocument.ReplaceItemValue("PostedDate", mailMessage.Date);

                                // The saved HTML file is opened as a Notes stream so that its
                                // contents can become the body of the MIME entity.
                                notesStream.Open(tempPath + fileName + ".html");
                                MIME_ENCODING mimeEncode = 0;

                                // The body content is declared as HTML in UTF-8.
                                mimeEntity.SetContentFromText(notesStream, "text/HTML;charset=UTF-8", mimeEncode);

                               
                                // ConvertMime is set on the session after the MIME body has been
                                // filled.
                                session.ConvertMime = true;

                                NotesRichTextItem body;
                                // Attachments go into a separate rich text item named Attachment
                                // rather than into the MIME body.
                                body = mailDocument.CreateRichTextItem("Attachment");
                                // Attached the attachments
                                foreach (Aspose.Email.Attachment atch in mailMessage.Attachments)
                                {
                                    // Colons are removed from the attachment name and only its
                                    // file name part is kept before it is saved under tempPath.
                                    string atchName = Path.GetFileName(atch.Name.Replace(":", ""));
                                    atch.Save(tempPath + atchName);
                                    body.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", tempPath + atchName, "Attachment");

                                }

                                // The document is saved before it is filed. PutInFolder with true
                                // as its second argument creates the Mails folder if it doesn't
                                // exist yet.
                                mailDocument.Save(true, true, false);
                                // Every converted document is filed into the same Mails folder of
                                // its database.
                                mailDocument.PutInFolder("Mails", true);
                                // Only the HTML body file is deleted here. Saved attachments stay
                                // in tempPath until the whole folder is removed after the input
                                // loop.
                                File.Delete(tempPath + fileName + ".html");

                                } 
                            catch
                            {
                            }

                            // The counters are raised even when building the Notes document
                            // failed, since that error is swallowed by the inner catch first.
                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                // Closing the input stream ends this file; completedFile then reports it as done.
                fs.Close();
                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            try
            {
                // Removes the scratch folder with any attachments that were saved into it. A
                // failure to delete it is ignored.
                Directory.Delete(tempPath, true);
            }
            catch
            { }
            // processComplete is raised after cleanup, once all inputs have been handled or a stop
            // was requested.
            globalVarTelvaren.processComplete = true;
        }
        #endregion

        #region PDF conversation

        /// <summary>
        /// Converts each message to PDF by way of HTML. The embedAttach, separateAttach, pdfAttach
        /// and appendAttach flags choose how attachments are handled, and singleFile merges all
        /// messages of an input into one PDF. With licenseType "Demo" every output PDF is
        /// watermarked.
        /// </summary>
        public static void TelvarenPdfConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            UseOffice OfficeConv = new UseOffice();
            // UseOffice performs the HTML-to-PDF and Office-to-PDF conversions, and PdfVision
            // performs image-to-PDF conversion and PDF merging. Both are created once and reused
            // for every message and attachment.
            OfficeConv.Serial = "YOUR-USEOFFICE-SERIAL";
            PdfVision ImToPDF = new PdfVision();
            ImToPDF.Serial = "YOUR-PDFVISION-SERIAL"; 

            HtmlSaveOptions options = new HtmlSaveOptions();

            // WriteHeader adds the message headers to the saved HTML, so they appear in the PDF
            // made from it.
            options.HtmlFormatOptions = HtmlFormatOptions.WriteHeader | (HtmlFormatOptions)64;

            // The same timestamped run folder layout as the other converters.
            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";

            System.IO.Directory.CreateDirectory(savePath);
            String fileName;
            string attchPath = null;
            string s;
            string h;
            // pdfFiles is reused for each append merge and cleared before each use.
            List<string> pdfFiles = new List<string>();

            // Each input gets its own output subfolder and a temp subfolder of the same name.
            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {
                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;

                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                // If the output subfolder exists already, the next free "_n" suffix is used.
                // Example: with "box.mbox" and "box.mbox_1" present, the name becomes
                // "box.mbox_2", and mboxFileName keeps that name for every later path.
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);
                // The temp subfolder holds each message's HTML and, for the embed, pdf and append
                // modes, an Attachments folder.
                Directory.CreateDirectory(tempPath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    // Here the stop check runs before the Demo cap, while the PST and NSF loops
                    // check the cap first. Either one ends the message loop.
                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            // Reading From.Address throws when the message has no From header, so
                            // the name falls back to a fixed address.
                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                           // Example: with the format "Subject + Date(DD - MM - YYYY)", subject
                           // Report and date parts [25, 12, 2023], the name is
                           // "Report_25-12-2023".
                           fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            
                            // Names longer than 80 characters are cut to their first 80 characters
                            // before the extension is added.
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }

                            // A repeated name gets a numbered suffix before its HTML is saved.
                            // Example: for "a", with "a.html" present, the loop checks
                            // "a(1)(1).html"; if that is absent the name becomes "a(1)(1)", and a
                            // third copy becomes "a(1)(2)".
                            if (File.Exists(tempPath + mboxFileName + @"\" + fileName + ".html"))
                            {
                                int i = 1;
                                fileName = fileName + "(" + i.ToString() + ")";

                                while (File.Exists(tempPath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").html"))
                                {
                                    i++;
                                }
                                fileName = fileName + "(" + i.ToString() + ")";
                            }

                            // The HTML, with its headers, goes to the temp subfolder. attchPath is
                            // that same subfolder, and it is also where the intermediate PDF is
                            // written in singleFile mode.
                            mailMessage.Save(tempPath + mboxFileName + @"\" + fileName + ".html",options);
                            attchPath = tempPath + mboxFileName + @"\";

                            // Only the first attachment flag that is set is used. embedAttach
                            // saves files to the temp Attachments folder for MergeAttachment to
                            // embed later. separateAttach saves them straight into an Attachments
                            // folder in the output. pdfAttach and appendAttach save to temp and
                            // let SaveAttachPdf turn each file into a PDF under
                            // savePath\mbox\mbox.
                            if (mailMessage.Attachments.Count > 0)
                            {
                                Directory.CreateDirectory(attchPath + @"Attachments");
                                foreach (Aspose.Email.Attachment atch in mailMessage.Attachments)
                                {
                                    // Path.GetFileName strips any folder part from the attachment
                                    // name, so the file is written inside the chosen folder.
                                    string atchName = Path.GetFileName(atch.Name);
                                    if (globalVarTelvaren.embedAttach == true)
                                    {
                                        atch.Save(attchPath + @"Attachments/" + atchName);
                                    }
                                    else if (globalVarTelvaren.separateAttach == true)
                                    {
                                        // In separate mode, attachments from every message of this
                                        // input share one Attachments folder, so a later
                                        // attachment with the same name is saved over the earlier
                                        // one.
                                        Directory.CreateDirectory(savePath + mboxFileName + @"/Attachments");
                                        atch.Save(savePath + mboxFileName + @"/Attachments/" + atchName);
                                    }
                                    else if (globalVarTelvaren.pdfAttach == true)
                                    {
                                        atch.Save(attchPath + @"Attachments/" + atchName);
                                        s = atchName;
                                        // The name is copied to s before the attachment is
                                        // disposed. SaveAttachPdf then converts the saved file and
                                        // deletes the temp copy.
                                        atch.Dispose();
                                        // The first argument is the output subfolder, and
                                        // SaveAttachPdf adds mboxFileName again, so attachment
                                        // PDFs end up in "savePath\mbox\mbox\". The append steps
                                        // below read that folder.
                                        SaveAttachPdf(savePath + mboxFileName + @"/", mboxFileName, attchPath + @"Attachments/" + s, ImToPDF, OfficeConv);
                                    }
                                    else if (globalVarTelvaren.appendAttach == true)
                                    {
                                        atch.Save(attchPath + @"Attachments/" + atchName);
                                        s = atchName;
                                        atch.Dispose();
                                        SaveAttachPdf(savePath + mboxFileName + @"/", mboxFileName, attchPath + @"Attachments/" + s, ImToPDF, OfficeConv);

                                    }

                                }
                            }

                            // singleFile mode: the message PDF is written beside its HTML in temp,
                            // then moved or merged into the output subfolder. After the message
                            // loop, every PDF in that subfolder is merged into one file for the
                            // input.
                            if (globalVarTelvaren.singleFile == true)
                            {
                                int l;
                                // A return code of 1 from InitWord ends the whole method
                                // immediately, so the remaining messages, the remaining inputs and
                                // the processComplete flag are all skipped.
                                l = OfficeConv.InitWord();

                                if (l == 1)
                                {
                                    return;
                                }
                                // s first holds the intermediate PDF path in temp; h keeps that
                                // path once s is pointed at the merged output.
                                s = attchPath + fileName + ".pdf";
                                l = OfficeConv.ConvertFile(attchPath + fileName + ".html", s, UseOffice.eDirection.HTML_to_PDF);
                                OfficeConv.CloseWord();
                                // appendAttach in singleFile mode: when attachment PDFs exist, the
                                // message PDF is placed first and each attachment PDF after it,
                                // and the merge is written as the message's output PDF. The
                                // intermediate file and the attachment folder are then removed, so
                                // the next message starts with none.
                                if (globalVarTelvaren.appendAttach == true)
                                {
                                    if (Directory.Exists(savePath + mboxFileName + @"\" + mboxFileName))
                                    {
                                        pdfFiles.Clear();
                                        // Only files ending in .pdf are taken, in the order
                                        // Directory.GetFiles returns them.
                                        String[] atchFiles = Directory.GetFiles(savePath + mboxFileName + @"\" + mboxFileName, "*.pdf");
                                        if (atchFiles.Length > 0)
                                        {
                                            h = s;
                                            pdfFiles.Add(h);

                                            foreach (String atch in atchFiles)
                                            {
                                                pdfFiles.Add(atch);
                                            }
                                            s = savePath + mboxFileName + @"\" + fileName + ".pdf";
                                            // The merge writes the combined file to s; the
                                            // intermediate PDF h is deleted only after that.
                                            l = ImToPDF.MergePDFFileArrayToPDFFile(pdfFiles.ToArray(), s);

                                            // Removing the attachment folder keeps one message's
                                            // attachment PDFs from being appended to the next
                                            // message.
                                            File.Delete(h);
                                            try
                                            {
                                                Directory.Delete(savePath + mboxFileName + @"\" + mboxFileName, true);
                                            }
                                            catch
                                            { }

                                        }
                                        else
                                        {
                                            // With no attachment PDFs, the message PDF is simply
                                            // moved into the output subfolder.
                                            File.Move(s, savePath + mboxFileName + @"\" + fileName + ".pdf");
                                        }
                                    }
                                    else
                                    {
                                        File.Move(s, savePath + mboxFileName + @"\" + fileName + ".pdf");
                                    }
                                }
                                else
                                {
                                    File.Move(s, savePath + mboxFileName + @"\" + fileName + ".pdf");
                                }

                            }
                            else
                            {
                                // Per-message mode: the PDF is written straight into the output
                                // subfolder under the message's file name.
                                int l;
                                l = OfficeConv.InitWord();

                                if (l == 1)
                                {
                                    return;
                                }
                                 // s is the final output path here, so only the append branch
                                 // below has to rename the file.
                                 s = savePath + mboxFileName + @"\" + fileName + ".pdf";
                                l = OfficeConv.ConvertFile(attchPath + fileName + ".html", s, UseOffice.eDirection.HTML_to_PDF);
                                OfficeConv.CloseWord();
                                // embedAttach: MergeAttachment rewrites this PDF with every file
                                // in the temp Attachments folder embedded, then deletes those
                                // files. The path is passed without ".pdf", which MergeAttachment
                                // adds.
                                if (globalVarTelvaren.embedAttach == true)
                                {
                                    MergeAttachment(savePath + mboxFileName + @"/" + fileName, attchPath + @"Attachments/");

                                }
                                else if (globalVarTelvaren.appendAttach == true)
                                {
                                    // appendAttach: the attachment PDFs written by SaveAttachPdf
                                    // for this message are merged after the message PDF.
                                    if (Directory.Exists(savePath + mboxFileName + @"\" + mboxFileName))
                                    {
                                        pdfFiles.Clear();
                                        String[] atchFiles = Directory.GetFiles(savePath + mboxFileName + @"\" + mboxFileName, "*.pdf");
                                        if (atchFiles.Length > 0)
                                        {
                                           
                                            // The message PDF is first renamed by swapping
                                            // fileName for "PDF" in its path, which frees the
                                            // original name for the merged output. Example:
                                            // "...\box.mbox\Report_25-12-2023.pdf" becomes
                                            // "...\box.mbox\PDF.pdf", the first merge input.
                                            File.Move(s, s.Replace(fileName, "PDF"));
                                            h = s.Replace(fileName , "PDF");
                                            pdfFiles.Add(h);

                                            foreach (String atch in atchFiles)
                                            {
                                                pdfFiles.Add(atch);
                                            }

                                            // The merged result is written at the original message
                                            // PDF path s.
                                            l = ImToPDF.MergePDFFileArrayToPDFFile(pdfFiles.ToArray(), s);

                                            File.Delete(h);

                                            // The attachment PDF folder is deleted so the next
                                            // message's append sees only its own files.
                                            Directory.Delete(savePath + mboxFileName + @"\" + mboxFileName, true);
                                        }

                                        
                                    }
                                }


                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {}
               
                }// mail loop
                // The input stream is closed before the per-input merge and watermark steps.
                fs.Close();
                if (globalVarTelvaren.singleFile == true)
                {
                   // h is the single combined PDF for the input, named after the output subfolder,
                   // for example "box.mbox\box.mbox.pdf".
                   h = savePath + mboxFileName + @"\" + mboxFileName + ".pdf";
                    // Only PDFs directly in the output subfolder are taken, in the order
                    // Directory.GetFiles returns them; the nested attachment folder isn't
                    // searched.
                    String[] attch = Directory.GetFiles(savePath + mboxFileName + @"\" , "*.pdf");

                    if (attch.Length > 0)
                    {
                        int l;
                        // The parts are deleted after the merge, which leaves only the combined
                        // file.
                        l = ImToPDF.MergePDFFileArrayToPDFFile(attch, h);
                        foreach (String f in attch)
                        {
                            File.Delete(f);
                        }
                    }
                    // embedAttach in singleFile mode: every attachment saved for this input has
                    // built up in the temp Attachments folder, and all of them are embedded into
                    // the combined PDF at once.
                    if (globalVarTelvaren.embedAttach == true)
                    {
                        MergeAttachment(h.Replace(".pdf", ""), attchPath + @"Attachments/");
                    }

                }

                // Demo: each output PDF is moved into tempPath, read back as bytes, stamped on
                // every page and written to its original path, and then the temp copy is deleted.
                if (globalVarTelvaren.licenseType == "Demo")
                {
                    // Only PDFs directly in the output subfolder are watermarked.
                    String[] file = Directory.GetFiles(savePath + @"\" + mboxFileName, "*.pdf");

                    foreach (String f in file)
                    {
                        // The temp copy uses the same file name directly under tempPath, which
                        // frees the original path for the stamped output.
                        string pdffile = tempPath + Path.GetFileName(f);
                        File.Move(f, pdffile);

                        var data = File.ReadAllBytes(pdffile);
                        // Helvetica is one of the standard PDF fonts, so NOT_EMBEDDED adds no font
                        // data to the file.
                        BaseFont WaterFooterFont = BaseFont.CreateFont(BaseFont.HELVETICA, System.Text.Encoding.ASCII.EncodingName, BaseFont.NOT_EMBEDDED);

                        File.WriteAllBytes(f, AddWatermark(data, WaterFooterFont));
                        File.Delete(pdffile);

                    }// end of files
                }


                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }
            // The scratch folder, with the HTML bodies and any attachment files left in it, is
            // deleted before processComplete is raised.
            Directory.Delete(tempPath, true); 
            globalVarTelvaren.processComplete = true;
        }

        /// <summary>
        /// Converts one saved attachment into "&lt;savePath&gt;&lt;mboxName&gt;/&lt;name&gt;.pdf",
        /// choosing the converter by extension, and then deletes the source file. Office and .html
        /// files go through UseOffice, .txt through HtmlToPdfConverter and images through
        /// PdfVision, and a .pdf is moved as it is. Other extensions produce no PDF. The Office and
        /// .html checks are case-sensitive, while the image checks accept all-lower or all-upper
        /// case.
        /// </summary>
        public static void SaveAttachPdf(String savePath,String mboxName,String atchFile,PdfVision pdfVision,UseOffice useOffice )
        {
            try
                {
                    string extn = System.IO.Path.GetExtension(atchFile); // get file extension ;
                    string file = Path.GetFileNameWithoutExtension(atchFile); // without extetion
                    // Creates the folder that the PDF caller later scans for attachment PDFs to
                    // append.
                    Directory.CreateDirectory(savePath + mboxName);

                    // Each Office branch starts Word, converts the file and closes Word again, so
                    // one attachment needs one InitWord and CloseWord pair.
                    if (extn == ".doc")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath+mboxName + @"/" + file +  ".pdf";
                        int retcode;
                        retcode = useOffice.InitWord();

                        // A return code of 1 from InitWord leaves the method early, which also
                        // skips the delete at the end, so the attachment stays in temp.
                        if (retcode == 1)
                        {
                            return;
                        }
                        // The DOC_to_PDF direction tells UseOffice which source format to expect;
                        // the other branches differ only in this direction value.
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.DOC_to_PDF);

                        useOffice.CloseWord();
                       


                    }
                    else if (extn == ".docx")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.DOCX_to_PDF);
                        useOffice.CloseWord();
                        
                    }
                    else if (extn == ".xls")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.XLS_to_PDF);
                        useOffice.CloseWord();
                       
                    }
                    else if (extn == ".xlsx")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.XLSX_to_PDF);
                        useOffice.CloseWord();
                        
                    }
                    else if (extn == ".ppt")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.PPT_to_PDF);
                        useOffice.CloseWord();
                    }
                    else if (extn == ".pptx")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.PPTX_to_PDF);
                        useOffice.CloseWord();
                    }
                    else if (extn == ".html")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        int retcode;
                        retcode = useOffice.InitWord();

                        if (retcode == 1)
                        {
                            return;
                        }
                        retcode = useOffice.ConvertFile(atchFile, strFilePathPDF, UseOffice.eDirection.HTML_to_PDF);
                        useOffice.CloseWord();
                        

                    }
                    else if (extn == ".txt")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        // The text file's contents are handed to the HTML-to-PDF generator
                        // unchanged, as if they were HTML markup.
                        string someHtml = File.ReadAllText(atchFile);
                        var htmlToPdf  = new HtmlToPdfConverter();
                        var pdfBytes =htmlToPdf.GeneratePdf(someHtml);
                        System.IO.File.WriteAllBytes(strFilePathPDF, pdfBytes);
                    }
                    else if (extn == ".png" || extn == ".PNG" || extn == ".jpg" || extn == ".JPG" || extn == ".gif" || extn == ".GIF" || extn == ".ico" || extn == ".ICO" || extn == ".tiff" || extn == ".TIFF")
                    {

                        string strFilePathPDF = null;
                        strFilePathPDF = savePath + mboxName + @"/" + file + ".pdf";

                        // PdfVision turns the image into a PDF file at the target path.
                        pdfVision.ConvertImageFileToPDFFile(atchFile, strFilePathPDF);

                    }
                    else if(extn ==".pdf")
                    {
                        // A PDF attachment is moved rather than converted, so the delete below
                        // finds no file; File.Delete doesn't throw for a missing file.
                        File.Move(atchFile, savePath + mboxName + @"/" + file + ".pdf");
                    }
                    

                    // Deleting the source keeps the temp Attachments folder from carrying files
                    // into the next message's merge. Any error in this method is swallowed, and
                    // the attachment is then just missing from the output.
                    File.Delete(atchFile);
                }
                catch
                {
                }
        }

        /// <summary>
        /// Rewrites filePath + ".pdf" as a copy of itself with every file in attchPath embedded as
        /// a PDF file attachment, and then deletes those files. filePath is passed without the .pdf
        /// extension.
        /// </summary>
        public static void MergeAttachment(String filePath,String attchPath)
        {
            // reader is declared outside the try so the catch can close it when the merge fails
            // part way.
            PdfReader reader = null;
            try
            {
                // The work copy uses a fixed scratch name, so only one merge can run at a time. An
                // old copy left behind by a skipped merge is overwritten.
                File.Copy(filePath + ".pdf", tempPath + "ushu.pdf", true);
            // The original is read from a temp copy, because the rewritten bytes are written back
            // to the original path at the end.
            reader = new PdfReader(tempPath + "ushu.pdf");
            Document document = new iTextSharp.text.Document();
            MemoryStream ms = new MemoryStream();
            // The new PDF is built in memory, so the original file isn't touched until the
            // finished bytes are written.
            PdfWriter copy = PdfWriter.GetInstance(document, ms);
            document.Open();
            document.AddDocListener(copy);
            // Every file in the folder is embedded, whatever its type.
            string[] attach = Directory.GetFiles(attchPath);
            foreach (string s in attach)
            {
                // Each file's full path is used both to read it and as its displayed name.
                PdfFileSpecification fileSpec = PdfFileSpecification.FileEmbedded(copy, s, s, null);
                copy.AddFileAttachment(fileSpec);
            }

            // Pages are copied one by one at their own page size. For a page rotated 90 or 270
            // degrees, the page is drawn with the matrix (0, -1, 1, 0, 0, height), a quarter turn
            // moved up by the rotated page height. Example: a 612×792 page with rotation 90 has a
            // rotated height of 612, so it is drawn at a y offset of 612.
            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                document.SetPageSize(reader.GetPageSize(i));
                document.NewPage();
                PdfContentByte cb = copy.DirectContent;
                PdfImportedPage page = copy.GetImportedPage(reader, i);
                int rotation = reader.GetPageRotation(i);
                // Any other rotation value is drawn unchanged with the identity matrix.
                if (rotation == 90 || rotation == 270)
                    cb.AddTemplate(page, 0, -1.0F, 1.0F, 0, 0, reader.GetPageSizeWithRotation(i).Height);
                else
                    cb.AddTemplate(page, 1.0F, 0, 0, 1.0F, 0, 0);
            }

            // Closing the document completes the PDF in ms, so ms.ToArray is only read after this
            // call.
            document.Close();

            // The original file is overwritten with the rewritten PDF. The temp copy and the
            // attachment files are removed only after this, so a failure earlier leaves the
            // attachments in place.
            File.WriteAllBytes(filePath + ".pdf", ms.ToArray());

            // Closing the reader releases the temp copy so it can be deleted below.
            reader.Close();
            ms.Close();

            // Removing the fixed-name work copy means a later merge starts without a leftover
            // file.
            File.Delete(tempPath + "ushu.pdf");

            foreach (string f in attach)
            {
                File.Delete(f);
            }
            }
            catch
            {
                // A failed merge still releases the work copy, so the next merge can overwrite it.
                if (reader != null)
                    reader.Close();
            }

        }

        /// <summary>
        /// Returns a copy of a PDF with a fixed red text mark stamped over the centre of every
        /// page, at size 48 and 35 degrees.
        /// </summary>
        private static byte[] AddWatermark(Byte[] pdfBytes, BaseFont baseFont)
        {
            // 10 * 1024 is only the stream's starting capacity; it grows to fit the output.
            using (MemoryStream outputStream = new MemoryStream(10 * 1024))
            {
                using (var pdfReader = new PdfReader(pdfBytes))
                {
                    using (var pdfStamper = new PdfStamper(pdfReader, outputStream))
                    {
                        // PDF pages are numbered from 1, so the loop runs from 1 to NumberOfPages
                        // inclusive.
                        var pageCount = pdfReader.NumberOfPages;
                        for (int i = 1; i <= pageCount; i++)
                        {
                            PdfContentByte contentByte;
                            contentByte = pdfStamper.GetOverContent(i);
                            AddWaterMark(contentByte, "www.Belvoto.example", baseFont, 48, 35, new BaseColor(255, 0, 0), pdfReader.GetPageSizeWithRotation(i));
                        }
                        // Closing the stamper writes the finished PDF into outputStream. ToArray
                        // runs only after both the stamper and the reader blocks have ended.
                        pdfStamper.Close();
                    }
                }
                return outputStream.ToArray();
            }
        }


        /// <summary>
        /// Draws one line of text centred on rect, or on realPageSize when rect is null, at the
        /// given angle. The graphics state is saved and restored around the drawing, so the fill
        /// colour and opacity don't affect content drawn later on the same page.
        /// </summary>
        public static void AddWaterMark(PdfContentByte contentBytes, string watermarkText, BaseFont baseFont, float fontSize, float angle, BaseColor color, Rectangle realPageSize, Rectangle rect = null)
        {
            //水印透明度
            var extGState = new PdfGState
            {
                FillOpacity = 0.1f,
                StrokeOpacity = 0.3f
            };
            // SaveState has to come before SetGState so that RestoreState undoes the opacity
            // change.
            contentBytes.SaveState();
            contentBytes.SetGState(extGState);
            contentBytes.SetColorFill(color);
            contentBytes.BeginText();
            //字体设置
            contentBytes.SetFontAndSize(baseFont, fontSize);
            // Example: a page from (0,0) to (612,792) gives a centre point of (306, 396).
            var realRect = rect ?? realPageSize;
            //三个参数分别是对齐方式（左中右）X坐标  y坐标，最后是角度
            var x = (realRect.Right + realRect.Left) / 2;
            var y = (realRect.Bottom + realRect.Top) / 2;
            // ALIGN_CENTER centres the text on (x, y), so the mark sits in the middle of the page
            // whatever its length.
            contentBytes.ShowTextAligned(Element.ALIGN_CENTER, watermarkText, x, y, angle);
            contentBytes.EndText();
            // RestoreState pairs with the SaveState above; an unpaired call would leave the page's
            // graphics state unbalanced.
            contentBytes.RestoreState();
        }


        #endregion

        #region EML conversation

        /// <summary>
        /// Saves each filtered message as a separate .eml file in a per-input output subfolder,
        /// named by filenameCreation.
        /// </summary>
        public static void TelvarenEmlConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";

            System.IO.Directory.CreateDirectory(savePath);
            String fileName;
            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                // If the output subfolder exists already, the next free "_n" suffix is used, the
                // same rule as in the PDF converter.
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                // totalFile is set before reading, so progress can be shown against the full
                // count.
                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    // The Demo cap counts converted messages only, so at most 20 .eml files are
                    // written per input.
                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                // A message without a From header makes this read throw, and the
                                // fallback address is used in the name instead.
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            // Names longer than 80 characters are cut to their first 80 characters
                            // before the extension is added.
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Avoids overwriting a file. Example: with "a.eml" and "a(1).eml"
                            // present, the loop stops at i = 2 and the message is saved as
                            // "a(2).eml".
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".eml"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").eml"))
                                {
                                    i++;
                                }
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").eml",SaveOptions.DefaultEml);

                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".eml",SaveOptions.DefaultEml);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                // The input stream is closed after the message loop, whichever way that loop
                // ended.
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            // processComplete is raised after all inputs have been handled or a stop was
            // requested.
            globalVarTelvaren.processComplete = true;
        }

        #endregion

        #region EMLX conversation

        /// <summary>
        /// Follows the same flow as the EML converter, but the files get a .emlx extension. Their
        /// content is still written with SaveOptions.DefaultEml.
        /// </summary>
        public static void TelvarenEmlxConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;
            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // The collision check and the suffix use the .emlx extension, so an
                            // existing .eml file of the same name doesn't count as a clash.
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".emlx"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").emlx"))
                                {
                                    i++;
                                }
                                // DefaultEml sets the content written, whatever the file
                                // extension.
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").emlx", SaveOptions.DefaultEml);

                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".emlx", SaveOptions.DefaultEml);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }

        #endregion

        #region MSG conversation

        /// <summary>
        /// Saves each filtered message as an Outlook .msg file with SaveOptions.DefaultMsg, one
        /// file per message in the per-input output subfolder.
        /// </summary>
        public static void TelvarenMsgConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;

                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Example: with "a.msg" present and no "a(1).msg", the message is
                            // saved as "a(1).msg".
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".msg"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").msg"))
                                {
                                    i++;
                                }
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").msg", SaveOptions.DefaultMsg);


                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".msg", SaveOptions.DefaultMsg);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;

                        
                        }

                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }


        #endregion

        #region HTML conversation

        /// <summary>
        /// Saves each filtered message as a standalone .html file with SaveOptions.DefaultHtml in
        /// the per-input output subfolder.
        /// </summary>
        public static void TelvarenHtmlConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Example: with "a.html" and "a(1).html" present, the message is saved
                            // as "a(2).html".
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".html"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").html"))
                                {
                                    i++;
                                }
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").html", SaveOptions.DefaultHtml);


                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".html", SaveOptions.DefaultHtml);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;

                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }

        #endregion

        #region RTF conversation

        /// <summary>
        /// Renders each message to HTML in temp, opens it in Word through COM, puts a From, Sent,
        /// To and Subject block in front, and saves the result as RTF in the output subfolder. A
        /// new Word instance is started and quit for each message.
        /// </summary>
        public static void TelvarenRtfConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;
            FileInfo fi;
            FileInfo fileInfo;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";

                globalVarTelvaren.startTime = DateTime.Now;

                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);
                // The temp subfolder holds the HTML that Word opens; these files are not deleted
                // by this converter.
                Directory.CreateDirectory(tempPath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }

                            // Same numbered-suffix rule as the PDF converter, checked against the
                            // names of the temp HTML files.
                            if (File.Exists(tempPath + mboxFileName + @"\" + fileName + ".html"))
                            {
                                int i = 1;
                                fileName = fileName + "(" + i.ToString() + ")";

                                while (File.Exists(tempPath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").html"))
                                {
                                    i++;
                                }
                                fileName = fileName + "(" + i.ToString() + ")";
                            }

                            // DefaultHtml writes the message as HTML, which Word then opens as its
                            // source.
                            mailMessage.Save(tempPath + mboxFileName + @"\" + fileName + ".html", SaveOptions.DefaultHtml);

                            fi = new FileInfo(tempPath + mboxFileName + @"\" + fileName +".html");

                            // The RTF takes the same base name as the HTML, so the two stay
                            // paired.
                            fileInfo = new FileInfo(savePath + mboxFileName + @"\" + fileName + ".rtf");
                            Microsoft.Office.Interop.Word.Application appl;
                            Microsoft.Office.Interop.Word.Document doc;
                            // doc is given a value before the try so the catch always has a
                            // document to call Close on. Inside the try it is replaced by the
                            // opened HTML file.
                            appl = new Microsoft.Office.Interop.Word.Application();
                            doc = new Microsoft.Office.Interop.Word.Document();
                            try
                            {
                                object missing = Type.Missing;
                                // A blank document is added first and then the HTML is opened, so
                                // doc ends up referring to the opened file.
                                doc = appl.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                appl.Visible = false;
                                // Every optional argument of Open is passed as Type.Missing by
                                // reference, which leaves it at Word's default.
                                doc = appl.Documents.Open( fi.FullName,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing);

                                // Activating the document gives it an active window, which the
                                // view change below uses.
                                doc.Activate();
                                try
                                {
                                    // Linked pictures are turned into embedded ones by saving each
                                    // picture with the document and breaking its link, so images
                                    // referenced by the HTML are kept in the RTF. A shape that
                                    // fails is skipped, and a failure of the whole pass is
                                    // ignored.
                                    foreach (Microsoft.Office.Interop.Word.InlineShape shape in doc.InlineShapes)
                                    {
                                        if (shape.LinkFormat != null)
                                        {
                                            try
                                            {
                                                shape.LinkFormat.SavePictureWithDocument = true;
                                                shape.LinkFormat.BreakLink();
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                                catch
                                { }
                                // The header text is inserted at the very start of the content and
                                // ends with a blank line, as "From :<sender>", "Sent :<date>", "To
                                // :<recipients>" and "Subject :<subject>" on separate lines.
                                doc.Content.InsertBefore("From :" + mailMessage.From + Environment.NewLine + "Sent :" + mailMessage.Date + Environment.NewLine + "To :" + mailMessage.To + Environment.NewLine + "Subject :" + mailMessage.Subject + Environment.NewLine + Environment.NewLine);
                                // The print view is set before saving the document.
                                doc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
                                // wdFormatRTF selects the RTF file format; the remaining optional
                                // arguments are left at their defaults through Type.Missing.
                                doc.SaveAs(fileInfo.FullName, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatRTF, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                // The document is closed without saving changes back to the HTML,
                                // and Word is quit after each message.
                                doc.Close(false, Type.Missing, Type.Missing);
                                appl.Quit(Type.Missing, Type.Missing, Type.Missing);
                            }
                            catch
                            {
                                // If any step failed, both calls are tried again with their own
                                // errors ignored, so Word is still asked to quit.
                                try
                                {
                                    doc.Close(false, Type.Missing, Type.Missing);
                                    appl.Quit(Type.Missing, Type.Missing, Type.Missing);
                                }
                                catch
                                { }
                            }
                            

                            // The message is counted even when the Word step failed, because that
                            // failure is caught above.
                            globalVarTelvaren.fileCount++;
                            itemsCount++;

                        
                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }
        #endregion

        #region XPS conversation

        /// <summary>
        /// Renders each message to HTML in temp, opens it in Word through COM, puts a From, Sent,
        /// To and Subject block in front, and saves the result as XPS in the output subfolder. A
        /// new Word instance is started and quit for each message.
        /// </summary>
        public static void TelvarenXpsConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;
            FileInfo fi;
            FileInfo xpsInfo;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }

                Directory.CreateDirectory(savePath + mboxFileName);
                // The temp subfolder holds the HTML that Word opens for each message.
                Directory.CreateDirectory(tempPath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Same numbered-suffix rule as the RTF converter, checked against the
                            // names of the temp HTML files.
                            if (File.Exists(tempPath + mboxFileName + @"\" + fileName + ".html"))
                            {
                                int i = 1;
                                fileName = fileName + "(" + i.ToString() + ")";

                                while (File.Exists(tempPath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").html"))
                                {
                                    i++;
                                }
                                fileName = fileName + "(" + i.ToString() + ")";
                            }

                            mailMessage.Save(tempPath + mboxFileName + @"\" + fileName + ".html", SaveOptions.DefaultHtml);

                            fi = new FileInfo(tempPath + mboxFileName + @"\" + fileName + ".html");

                            // The XPS takes the same base name as the HTML it is made from.
                            xpsInfo = new FileInfo(savePath + mboxFileName + @"\" + fileName + ".xps");
                            Microsoft.Office.Interop.Word.Application word;
                            Microsoft.Office.Interop.Word.Document doc;
                            // doc is given a value before the try so the catch can call Close on
                            // it.
                            word = new Microsoft.Office.Interop.Word.Application();
                            doc = new Microsoft.Office.Interop.Word.Document();

                            try
                            {
                                object missing = Type.Missing;
                                doc = word.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                word.Visible = false;
                                // The HTML is opened after a blank document is added, and doc ends
                                // up referring to the opened file.
                                doc = word.Documents.Open(fi.FullName,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing, ref missing,
                               ref missing, ref missing, ref missing);
                                doc.Activate();

                                try
                                {
                                    // Linked pictures are embedded by saving each picture with the
                                    // document and breaking its link, so the images appear in the
                                    // XPS. A shape that fails is skipped.
                                    foreach (Microsoft.Office.Interop.Word.InlineShape shape in doc.InlineShapes)
                                    {
                                        if (shape.LinkFormat != null)
                                        {
                                            try
                                            {
                                                shape.LinkFormat.SavePictureWithDocument = true;
                                                shape.LinkFormat.BreakLink();
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                                catch
                                { }
                                // The same four-line header block as in the RTF output, followed
                                // by a blank line.
                                doc.Content.InsertBefore("From :" + mailMessage.From + Environment.NewLine + "Sent :" + mailMessage.Date + Environment.NewLine + "To :" + mailMessage.To + Environment.NewLine + "Subject :" + mailMessage.Subject + Environment.NewLine + Environment.NewLine);
                                doc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
                                // wdFormatXPS has Word write the document as XPS.
                                doc.SaveAs(xpsInfo.FullName, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXPS, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                doc.Close(false, Type.Missing, Type.Missing);
                                word.Quit(Type.Missing, Type.Missing, Type.Missing);
                            }
                            catch
                            {
                                // After a failure, closing and quitting are tried again with
                                // errors ignored.
                                try
                                {
                                    doc.Close(false, Type.Missing, Type.Missing);
                                    word.Quit(Type.Missing, Type.Missing, Type.Missing);
                                }
                                catch
                                { }
                            }

                            // The message is counted whether or not the Word step succeeded.
                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }

        #endregion

        #region MHTML conversation

        /// <summary>
        /// Saves each filtered message as an .mht file with SaveOptions.DefaultMhtml, one file per
        /// message in the per-input output subfolder.
        /// </summary>
        public static void TelvarenMhtmlConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";

                globalVarTelvaren.startTime = DateTime.Now;

                globalVarTelvaren.mboxName = filePath;
                mboxFileName = Path.GetFileName(filePath);
                
                if (Directory.Exists(savePath + mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count


                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Example: with "a.mht" present and no "a(1).mht", the message is
                            // saved as "a(1).mht".
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".mht"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").mht"))
                                {
                                    i++;
                                }
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").mht", SaveOptions.DefaultMhtml);


                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".mht", SaveOptions.DefaultMhtml);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;

                        
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }

            globalVarTelvaren.processComplete = true;
        }
        #endregion

        #region ZIMBRA conversation

        /// <summary>
        /// Saves each filtered message as an .eml file in a per-input subfolder. After all inputs
        /// are done, each subfolder of the run folder is packed into "&lt;name&gt;.tgz" and then
        /// deleted.
        /// </summary>
        public static void TelvarenZimbraConversation()
        {
            //--------------------------------Aspose License-------------------------------------
            Aspose.Email.License license = new Aspose.Email.License();
            license.SetLicense("Aspose.Email.lic");
            //--------------------------------Aspose License Ends-------------------------------------

            savePath = globalVarTelvaren.outputPath + @"\" + System.Windows.Forms.Application.ProductName + "_" + DateTime.Now.ToString("dd-MM-yy HH-mm-ss-tt") + @"\" + globalVarTelvaren.outputFormat + @"/";
            System.IO.Directory.CreateDirectory(savePath);
            String fileName;

            foreach (String filePath in globalVarTelvaren.mboxFileList)
            {

                if (globalVarTelvaren.stopProcess == true)
                {
                    break;
                }
                globalVarTelvaren.fileCount = 0;
                itemsCount = 0;
                globalVarTelvaren.completedFile = "";
                
                globalVarTelvaren.startTime = DateTime.Now;
                
                globalVarTelvaren.mboxName = filePath;
                
                mboxFileName = Path.GetFileName(filePath);
                // Same "_n" suffix rule for an existing output subfolder as the other folder-based
                // converters.
                if(Directory.Exists(savePath+mboxFileName))
                {
                    int i = 1;
                    while (Directory.Exists(savePath + mboxFileName + "_" + i.ToString()))
                    {
                        i++;
                    }
                    mboxFileName = mboxFileName + "_" + i.ToString();
                }
                Directory.CreateDirectory(savePath + mboxFileName);

                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                MboxrdStorageReader mb = new MboxrdStorageReader(fs, false);

                globalVarTelvaren.totalFile = mb.GetTotalItemsCount(); // get count

                while((mailMessage = mb.ReadNextMessage())!=null)
                {

                    if (globalVarTelvaren.stopProcess == true)
                    {
                        break;
                    }

                    if (globalVarTelvaren.licenseType == "Demo" && itemsCount == 20)
                    {
                        break;
                    }

                    try
                    {

                        if (FilterMessage(mailMessage) == true)
                        {

                            try
                            {
                                fromAddress = mailMessage.From.Address;
                            }
                            catch
                            {
                                fromAddress = "Contact@domain.com";
                            }
                            fileName = filenameCreation(mailMessage.Date.ToString(), mailMessage.Subject, fromAddress);
                            if (fileName.Length > 80)
                            {
                                fileName = fileName.Substring(0, 80);
                            }
                            // Example: with "a.eml" present and no "a(1).eml", the message is
                            // saved as "a(1).eml".
                            if (File.Exists(savePath + mboxFileName + @"\" + fileName + ".eml"))
                            {
                                int i = 1;
                                while (File.Exists(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").eml"))
                                {
                                    i++;
                                }
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + "(" + i.ToString() + ").eml", SaveOptions.DefaultEml);

                            }
                            else
                            {
                                mailMessage.Save(savePath + mboxFileName + @"\" + fileName + ".eml", SaveOptions.DefaultEml);
                            }

                            globalVarTelvaren.fileCount++;
                            itemsCount++;
                        }
                        mailMessage.Dispose();
                        }
                    catch
                    {
                    }
                }
                fs.Close();

                globalVarTelvaren.mboxName = "";
                globalVarTelvaren.completedFile = filePath;
                Thread.Sleep(1000);
            }
            // Every subfolder of savePath is archived, which here is each input's subfolder.
            // Example: "box.mbox" becomes "box.mbox.tgz" beside it. This runs after a stop request
            // as well, so partly converted inputs are archived too.
            DirectoryInfo dir = new DirectoryInfo(savePath);
            DirectoryInfo[] folders = dir.GetDirectories();

            foreach (DirectoryInfo fold in folders)
            {
                // CreateTarGZ has finished and closed the archive before the folder is removed, so
                // the delete never touches a folder that is still being read.
                CreateTarGZ(savePath + fold.Name + ".tgz", fold.FullName);
                // The folder is deleted with all its .eml files, which leaves only the archives in
                // the run folder.
                Directory.Delete(savePath + fold.Name, true);

            }
            // processComplete is raised only after archiving, so the run counts as complete only
            // once the archives are written.
            globalVarTelvaren.processComplete = true;
        }

        // Create tar and gz files

        public static void CreateTarGZ(string destpath, string sourcepath)
        {
            // Disposal runs in reverse order, first the tar archive, then the gzip stream, then
            // the file, so the tar ends up fully written and compressed before the file is closed.
            using (Stream destinationStream = System.IO.File.Create(destpath))
                using (Stream gzip = new GZipOutputStream(destinationStream))
                using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(gzip))
                {
                    // RootPath is the parent folder, so paths inside the archive are stored
                    // relative to it rather than as full drive paths.
                    tarArchive.RootPath = System.IO.Path.GetDirectoryName(sourcepath);
                    // The entry for the folder itself is created first; its contents are added by
                    // WriteEntry below.
                    TarEntry tarEntry = TarEntry.CreateEntryFromFile(sourcepath);
                    // The entry is named by the folder's last path part, for example "box.mbox",
                    // so the archive unpacks into a single folder.
                    tarEntry.Name = System.IO.Path.GetFileName(sourcepath);
                    // true makes WriteEntry add the folder's contents recursively.
                    tarArchive.WriteEntry(tarEntry, true);
                }
        }
        #endregion

        /// <summary>
        /// Builds a file name from the message date, subject and sender according to
        /// globalVarTelvaren.nameFormat. Only the date text before its first space is used, and an
        /// empty subject becomes "Subject". If nameFormat matches none of the six options, the
        /// result is the cleaned subject alone.
        /// </summary>
        public static String filenameCreation(String mailDate, String mailSubject,String mailFrom)
        {
            

            // Example: "25/12/2023 14:05:00" becomes "25/12/2023". Date text without a space makes
            // IndexOf return -1 and Substring throw, and the caller's catch then skips the
            // message.
            mailDate = mailDate.Substring(0, mailDate.IndexOf(" "));

            // Only the empty string is replaced; a subject of spaces is left as it is.
            if (mailSubject == "")
            {
                mailSubject = "Subject";
            }


            // The subject goes through the clean extension before it is joined into the name; the
            // sender address is joined unchanged.
            mailSubject = mailSubject.clean();

            string[] splitdate;

            // The date is split on "-", "/" or ".", depending on the current culture's format. The
            // parts are taken in the culture's order, so "DD-MM-YYYY" labels hold only when that
            // culture writes day first. For example "25/12/2023" gives [25, 12, 2023], and
            // YYYY-MM-DD then yields "2023-12-25".
            if (mailDate.Contains("-"))
            {
                // Dates written with "-" are split on that character alone.
                splitdate = mailDate.Split('-');
            }
            else
            {
                // Other dates are split on "/" or ".". A date with fewer than three parts makes
                // the index lookups below throw.
                splitdate = mailDate.Split('/', '.');
            }
            // Worked example with parts [25, 12, 2023], sender S and subject Report: this format
            // gives "Report_25-12-2023".
            if (globalVarTelvaren.nameFormat == "Subject + Date(DD - MM - YYYY)")
            {
                mailDate = splitdate[0] + "-" + splitdate[1] + "-" + splitdate[2];
                mailSubject = mailSubject + "_" + mailDate;
            }
            else if (globalVarTelvaren.nameFormat == "From + Subject + Date(YYYY - MM - DD)")
            {
                // The parts are reversed, so the same example gives "S_Report_2023-12-25".
                mailDate = splitdate[2] + "-" + splitdate[1] + "-" + splitdate[0];
                mailSubject = mailFrom + "_" + mailSubject + "_" + mailDate;
            }
            else if (globalVarTelvaren.nameFormat == "Date(DD - MM - YYYY) + From + Subject")
            {
                
                mailDate = splitdate[0] + "-" + splitdate[1] + "-" + splitdate[2];
                mailSubject = mailDate + "_" + mailFrom + "_" + mailSubject;
            }
            else if (globalVarTelvaren.nameFormat == "Date(YYYY - MM - DD) + From + Subject")
            {
                mailDate = splitdate[2] + "-" + splitdate[1] + "-" + splitdate[0];
                mailSubject = mailDate + "_" + mailFrom + "_" + mailSubject;
            }
            else if (globalVarTelvaren.nameFormat == "Date(MM - DD - YYYY) + From + Subject")
            {
                // The first two parts are swapped, so the same example gives
                // "12-25-2023_S_Report".
                mailDate = splitdate[1] + "-" + splitdate[0] + "-" + splitdate[2];
                mailSubject = mailDate + "_" + mailFrom + "_" + mailSubject;
            }
             else if (globalVarTelvaren.nameFormat == "Date(YYYY - MM - DD) + Subject")
            {
                // The same example gives "2023-12-25_Report", without the sender.
                mailDate = splitdate[2] + "-" + splitdate[1] + "-" + splitdate[0];
                mailSubject = mailDate + "_" + mailSubject;
            }
            // The result carries no extension; the caller adds it and cuts the name to 80
            // characters.
            return mailSubject;
        }

        /// <summary>
        /// Returns true when the message should be converted. With applyFiltering off, every
        /// message passes. With it on, only the first enabled filter, in the order date, subject,
        /// sender, receiver, CC, BCC, attachments, is applied, and any later filters are ignored.
        /// </summary>
        public static Boolean FilterMessage(MailMessage mailMessage)
        {
           // The starting value true is kept when filtering is on but no single filter flag is
           // set.
           Boolean isMessageFiltered = true;
            // applyFiltering gates all of the filter flags below.
            if (globalVarTelvaren.applyFiltering == true)
            {
                // The date filter wins over every other filter when it is enabled.
                if (globalVarTelvaren.dateFilter == true)
                {
                    // The range is inclusive at both ends and is compared against the message's
                    // Date value as it is.
                    if (mailMessage.Date >= globalVarTelvaren.fromDate && mailMessage.Date <= globalVarTelvaren.toDate)
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;
                }
                else if (globalVarTelvaren.subjectFiltering == true)
                {
                    // The condition text has to equal "Contains" or "Doesn't Contains" exactly;
                    // any other text rejects the message. The match is case-sensitive, and a null
                    // subject throws, which the caller's catch treats as a skipped message.
                    if (globalVarTelvaren.subjectCondition == "Contains" && mailMessage.Subject.Contains(globalVarTelvaren.subjectValue))
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.subjectCondition == "Doesn't Contains" && !mailMessage.Subject.Contains(globalVarTelvaren.subjectValue))
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;
                }
                else if (globalVarTelvaren.senderFiltering == true)
                {
                    // A message with no From header throws here, so it is skipped by the caller
                    // instead of being filtered.
                    if (globalVarTelvaren.senderCondition == "Contains" && mailMessage.From.Address.Contains(globalVarTelvaren.senderValue))
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.senderCondition == "Doesn't Contains" && !mailMessage.From.Address.Contains(globalVarTelvaren.senderValue))
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;

                }
                else if (globalVarTelvaren.reciverFiltering == true)
                {
                    // The same Contains and Doesn't Contains rule is applied to the To collection,
                    // with the configured receiver value.
                    if (globalVarTelvaren.reciverCondition == "Contains" && mailMessage.To.Contains(globalVarTelvaren.reciverValue))
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.reciverCondition == "Doesn't Contains" && !mailMessage.To.Contains(globalVarTelvaren.reciverValue))
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;

                }
                else if (globalVarTelvaren.carboncopyFiltering == true)
                {
                    // The same rule is applied to the CC collection.
                    if (globalVarTelvaren.carboncopyCondition == "Contains" && mailMessage.CC.Contains(globalVarTelvaren.carboncopyValue))
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.carboncopyCondition == "Doesn't Contains" && !mailMessage.CC.Contains(globalVarTelvaren.carboncopyValue))
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;
                }
                else if (globalVarTelvaren.blindcopyFiltering == true)
                {
                    // The same rule is applied to the Bcc collection.
                    if (globalVarTelvaren.blindcopyCondition == "Contains" && mailMessage.Bcc.Contains(globalVarTelvaren.blindcopyValue))
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.blindcopyCondition == "Doesn't Contains" && !mailMessage.Bcc.Contains(globalVarTelvaren.blindcopyValue))
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;
                }
                else if (globalVarTelvaren.applyAttachmentFiltering == true)
                {
                    // saveAttachFile true keeps only messages that have attachments, and false
                    // keeps only messages without any.
                    if (globalVarTelvaren.saveAttachFile == true && mailMessage.Attachments.Count > 0)
                    {
                        isMessageFiltered = true;
                    }
                    else if (globalVarTelvaren.saveAttachFile == false && mailMessage.Attachments.Count == 0)
                    {
                        isMessageFiltered = true;
                    }
                    else
                        isMessageFiltered = false;
                }
            }
            // Callers convert the message only when this is true, and dispose it either way.
            return isMessageFiltered;
        }
    }
}
