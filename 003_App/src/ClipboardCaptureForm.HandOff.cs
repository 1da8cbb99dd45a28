using System;
using System.IO;
using System.Windows.Forms;

namespace App
{
    public partial class ClipboardCaptureForm
    {
        /// <summary>
        /// The hand-off text (the clipboard's text when none is given) is the Base64 of the path
        /// of the file the client side sent: a page image, or a zip archive of pages. The pages
        /// are put in the scan folder, saved in the chosen format and folder (SaveAsPdf), and
        /// removed again. A hand-off that arrives while one is processed is ignored.
        /// </summary>
        private void ProcessScan(string content)
        {
            if (scanInProgress)
            {
                return;
            }
            scanInProgress = true;
            try
            {
                pendingFile = content != "" ? content : Clipboard.GetText();
                sourceFile = DecodeBase64(pendingFile.Trim());
                scanFolder = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.ReadString(47637));
                DeleteFiles(scanFolder);
                if (Path.GetExtension(sourceFile).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractZipArchive(sourceFile, scanFolder);
                }
                else
                {
                    File.Copy(sourceFile, Path.Combine(scanFolder, Path.GetFileName(sourceFile)));
                }
                SaveAsPdf();
                DeleteFiles(scanFolder);
            }
            finally
            {
                scanInProgress = false;
            }
        }
    }
}
