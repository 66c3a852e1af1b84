/*
 * Holds, in plain static fields with no locking, the settings that FormMain copies from its
 * controls when Convert is clicked, and the progress that the converter thread writes back for
 * FormMain's timer to show. Filter settings come as a flag, condition and value set for each
 * criterion.
 */
using System;
using System.Collections.Generic;

namespace RenriTia._0_
{
    /// <summary>
    /// Settings that the main window sets and the converters read, and the progress that the
    /// converters report back to the main window.
    /// </summary>
    static class globalVarTelvaren
    {
        public static List<string> mboxFileList = new List<string>();
        public static string licenseType = "Demo";

        public static string outputPath = "";
        public static string outputFormat = "";
        public static string nameFormat = "";
        public static bool splitFile = false;
        /// <summary>
        /// This is the combo box text as shown, such as "500 MB", not a byte count.
        /// </summary>
        public static string splitSize = "";

        /// <summary>
        /// FormMain sets exactly one of these four, chosen by the attachment combo box index.
        /// </summary>
        public static bool embedAttach = false;
        public static bool separateAttach = false;
        public static bool pdfAttach = false;
        public static bool appendAttach = false;
        public static bool singleFile = false;

        public static bool applyFiltering = false;
        public static bool dateFilter = false;
        /// <summary>
        /// These stay DateTime.MinValue until the first Convert copies the pickers' values.
        /// </summary>
        public static DateTime fromDate;
        public static DateTime toDate;
        public static bool subjectFiltering = false;
        public static string subjectCondition = "";
        public static string subjectValue = "";
        public static bool senderFiltering = false;
        public static string senderCondition = "";
        public static string senderValue = "";
        public static bool reciverFiltering = false;
        public static string reciverCondition = "";
        public static string reciverValue = "";
        public static bool carboncopyFiltering = false;
        public static string carboncopyCondition = "";
        public static string carboncopyValue = "";
        public static bool blindcopyFiltering = false;
        public static string blindcopyCondition = "";
        public static string blindcopyValue = "";
        public static bool applyAttachmentFiltering = false;
        public static bool saveAttachFile = false;

        /// <summary>
        /// Stop raises stopProcess, and each Convert clears it together with processComplete;
        /// processComplete is what makes the timer stop.
        /// </summary>
        public static bool stopProcess = false;
        public static bool processComplete = false;
        public static string mboxName = "";
        public static int fileCount = 0;
        public static int totalFile = 0;
        public static string completedFile = "";
        public static DateTime startTime;
    }
}
