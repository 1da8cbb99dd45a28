/*
 * Runs a form that is hidden by default, joins the Windows clipboard viewer chain, and polls every
 * second for a flag file; both the clipboard notice and the poll call ProcessScan. The user picks
 * an output format and a save folder, and the folder can be remembered in a settings file under
 * the application data folder. SaveAsPdf reads every file in scanFolder and orders them, either by
 * a number embedded in each name or by natural string order. It then writes them under savePath as
 * JPEGs, TIFFs, plain copies or one PDF, asking before it overwrites a file. The constructor must
 * run InitializeComponent before it touches any control, and it registers Handle as a clipboard
 * viewer last; Dispose takes the window out of the chain.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using System.Runtime.InteropServices;

using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

using FreeImageAPI;

using System.Drawing.Imaging;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

namespace App
{
    public partial class ClipboardCaptureForm : Form
    {
        private RichTextBox richTextBox;
        /// <summary>
        /// Successor in the clipboard viewer chain, taken from SetClipboardViewer's return value.
        /// It is replaced when WM_CHANGECBCHAIN reports that this window has left the chain, and it
        /// receives every forwarded clipboard message.
        /// </summary>
        private IntPtr nextClipboardViewer = IntPtr.Zero;

        #region Imports

        public static bool allowDuplicates;

        /// <summary>
        /// Takes the window handle as an int, so the constructor casts Handle to int and casts the
        /// returned previous viewer back to IntPtr.
        /// </summary>
        [DllImport ( "User32.dll" )]
        protected static extern int SetClipboardViewer ( int hWndNewViewer );

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);
        /// <summary>
        /// Forwards clipboard notices to nextClipboardViewer unchanged, so later viewers in the
        /// chain still receive them.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        #endregion

        private string pendingFile;

        /// <summary>
        /// Static, and reset from defaultHidden on every construction. SetVisibleCore applies it in
        /// place of the requested visibility. When it is false, the constructor opens MainForm and
        /// SaveAsPdf also writes a TIFF into the application data folder.
        /// </summary>
        public static bool startHidden;

        private string lastScanFile;

        private string scanPrefix;

        /// <summary>
        /// SaveAsPdf lists the files in this folder several times; a null value makes
        /// Directory.GetFiles throw.
        /// </summary>
        private string scanFolder;

        private string tempFolder;

        private string sourceFile;

        private bool scanInProgress;

        private string currentFile;

        /// <summary>
        /// Holds the '.'-split tail of the file name that SaveAsPdf examined most recently while
        /// sorting by number.
        /// </summary>
        private string[] nameParts;

        /// <summary>
        /// Name of the multi-page TIFF, taken from the first ordered file.
        /// </summary>
        private string multiPageName;

        private int lengthValue;

        public static bool defaultHidden = true;

        /// <summary>
        /// The order matters: controls first, then the poll timer, the settings folder and the
        /// remembered path, then the optional MainForm, and clipboard registration last.
        /// </summary>
        public ClipboardCaptureForm()
        {
            InitializeComponent();
            StartPollTimer();
            Logger2.Instance.Write(StringTable.ReadString(47531), LogLevel.DefaultLogCategory, true);
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The settings path is built by concatenation, so the table string has to carry its
            // own leading separator.
            settingsFile = string.Concat(appDataFolder, StringTable.ReadString(47596));
            // Makes sure the folder exists before any SaveSettings write. CreateDirectory would
            // also succeed on an existing folder, so the check only skips a redundant call.
            if (!Directory.Exists(string.Concat(appDataFolder, StringTable.ReadString(47637))))
            {
                Directory.CreateDirectory(string.Concat(appDataFolder, StringTable.ReadString(47637)));
            }
            // The remembered path is restored only when the settings file exists. Otherwise
            // pathTextBox stays empty, and SaveAsPdf falls back to the desktop.
            if (File.Exists(settingsFile))
            {
                // LoadSavePath is outside any try block, so a read failure here aborts
                // construction.
                pathTextBox.Text = LoadSavePath();
                savePath = pathTextBox.Text;
            }
            Logger2.Instance.Write(StringTable.ReadString(47652), LogLevel.DefaultLogCategory, true);
            // Setting index 0 raises SelectedIndexChanged, which sets outputFormat to the first
            // item in lower case.
            formatComboBox.SelectedIndex = 0;
            startHidden = defaultHidden;
            // When the form is not hidden, MainForm is opened, and closing it also closes this
            // form. A scan is requested right away. Any failure in this block is logged and
            // construction continues.
            if (!startHidden)
            {
                try
                {
                    Logger2.Instance.Write(StringTable.ReadString(47691), LogLevel.DefaultLogCategory, true);
                    MainForm mainForm = new MainForm();
                    mainForm.FormClosed += new FormClosedEventHandler(OnMainFormClosed);
                    mainForm.Show();
                    Logger2.Instance.Write(StringTable.ReadString(47718), LogLevel.DefaultLogCategory, true);
                    // This runs before SetClipboardViewer, so if RequestScan uses the clipboard,
                    // this window is not yet in the chain to see the change.
                    RequestScan();
                    Logger2.Instance.Write(StringTable.ReadString(47767), LogLevel.DefaultLogCategory, true);
                    outputFormat = "";
                    scanMode = "";
                }
                catch (Exception ex)
                {
                    Logger2.Instance.Write(string.Concat(StringTable.ReadString(47816), ex.Message), LogLevel.DefaultLogCategory, true);
                }
            }
            Logger2.Instance.Write(StringTable.ReadString(47851), LogLevel.DefaultLogCategory, true);
            // Reading Handle creates the window handle if it does not exist yet. The return value
            // is the previous first viewer, which becomes the target for forwarded messages.
            nextClipboardViewer = (IntPtr)SetClipboardViewer((int)this.Handle);
            Logger2.Instance.Write(StringTable.ReadString(47898), LogLevel.DefaultLogCategory, true);
        }

        /// <summary>
        /// Returns the whole settings file text untrimmed, or an empty string when settingsFile is
        /// null or empty. Read exceptions reach the caller.
        /// </summary>
        private string LoadSavePath()
        {
            string result = "";
            if (!String.IsNullOrEmpty(settingsFile))
            {
                result = File.ReadAllText(settingsFile);
            }
            return result;
        }

        /// <summary>
        /// Sets the shared ScanState.ExitCode to 2 and closes this form, just as cancelButton_Click
        /// does.
        /// </summary>
        private void OnMainFormClosed(object sender, FormClosedEventArgs e)
        {
            ScanState.ExitCode = 2;
            this.Close();
        }

        /// <summary>
        /// Ignores the requested value, so Show() or Visible = true leave the form hidden while
        /// startHidden is true.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(startHidden);
        }
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Leaves the clipboard viewer chain that the constructor joined.
                ChangeClipboardChain(this.Handle, nextClipboardViewer);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // WM_DRAWCLIPBOARD: the clipboard contents changed; the notice is passed on to
                // the next viewer. Neither handled message reaches base.WndProc.
                case 0x0308:

                    OnClipboardChanged();
                    SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);

                    break;
                // WM_CHANGECBCHAIN. If the window leaving the chain is our successor, lParam names
                // the window after it, and that window becomes the new target. Otherwise the
                // notice is passed down the chain.
                case 0x030D:
                    if (m.WParam == nextClipboardViewer)
                        nextClipboardViewer = m.LParam;
                    else
                        SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);

                    break;
                default:
                    //Call parent
                    base.WndProc(ref m);
                    break;
            }
        }
        /// <summary>
        /// Creates its own local timer, separate from the designer's timer field. It ticks every
        /// 1000 ms from construction on.
        /// </summary>
        private void StartPollTimer()
        {
            Timer pollTimer = new Timer();
            pollTimer.Tick += new System.EventHandler(OnPollTimerTick);
            pollTimer.Interval = 1000;
            pollTimer.Start();
        }

        /// <summary>
        /// The flag file is the trigger and the data file is the payload. When the flag exists, the
        /// data is read, both files are deleted, and the text goes to ProcessScan.
        /// </summary>
        private void OnPollTimerTick(object sender, System.EventArgs e)
        {
            string dataFile = StringTable.ReadString(45343);
            string flagFile = StringTable.ReadString(45408);
            try
            {
                if (File.Exists(flagFile))
                {
                    // If the flag exists but reading throws, nothing is deleted. The same files
                    // are tried again a second after the failure's message box is closed.
                    string content = File.ReadAllText(dataFile);
                    // Checked only after the read, so a missing data file has already thrown in
                    // ReadAllText and reached the catch block.
                    if (File.Exists(dataFile))
                    {
                        File.Delete(dataFile);
                    }
                    File.Delete(flagFile);
                    // ProcessScan runs after both files are gone, so a request written while it
                    // runs is picked up by a later tick.
                    ProcessScan(content);
                }
            }
            catch (Exception ex)
            {
                ((Timer)sender).Stop();
                // The timer is stopped while this modal box is open, so ticks do not stack more
                // boxes for the same failure.
                MessageBox.Show(ex.ToString());
                ((Timer)sender).Start();
            }
        }

        /// <summary>
        /// Every clipboard change runs ProcessScan with empty text. Exceptions are only logged, so
        /// nothing escapes the WndProc handler.
        /// </summary>
        private void OnClipboardChanged()
        {
            try
            {
                ProcessScan("");
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(45475), ex.Message), LogLevel.DefaultLogCategory, true);
            }
        }

        /// <summary>
        /// Same call as the clipboard path, but without a try block, so exceptions reach the
        /// event's caller.
        /// </summary>
        private void OnScanRequested(object sender, EventArgs e)
        {
            ProcessScan("");
        }

        /// <summary>
        /// Only when the flag file exists: shows a message box, then decodes the data file's bytes
        /// with Encoding.Default. Both files are then deleted whether or not the read worked.
        /// Failures are logged with message and stack trace, and an empty string is returned when
        /// nothing was read.
        /// </summary>
        private static string ReadPendingFile()
        {
            string dataFile = StringTable.ReadString(45343);
            string flagFile = StringTable.ReadString(45408);
            byte[] fileBytes = new Byte[0];
            string content = "";
            try
            {
                if (File.Exists(flagFile))
                {
                    if (File.Exists(flagFile))
                    {
                        DialogResult answer = MessageBox.Show(StringTable.ReadString(45494));
                        fileBytes = System.IO.File.ReadAllBytes(dataFile);
                        content = System.Text.Encoding.Default.GetString(fileBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(45475), ex.Message), LogLevel.DefaultLogCategory, true);
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(45537), ex.StackTrace), LogLevel.DefaultLogCategory, true);
            }
            try
            {
                if (File.Exists(dataFile))
                {
                    File.Delete(dataFile);
                }
                if (File.Exists(flagFile))
                {
                    File.Delete(flagFile);
                }
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(45475), ex.Message), LogLevel.DefaultLogCategory, true);
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(45537), ex.StackTrace), LogLevel.DefaultLogCategory, true);
            }
            return content;
        }
        /// <summary>
        /// Walks both arrays up to the first mismatch and returns true only if the lengths match
        /// and the walk reaches the end. Example: {1,2,3} against {1,2,4} stops at index 2 and
        /// gives false. Two empty arrays give true. A null argument throws when Length is read.
        /// </summary>
        public bool AreByteArraysEqual(byte[] first, byte[] second)
        {
            if (first.Length == second.Length)
            {
                int index = 0;
                while ((index < first.Length) &&
                    (first[index] == second[index])
                )
                    index++;

                if (index == first.Length)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Deletes only the top-level files; subfolders stay. The first delete that fails throws
        /// and leaves the remaining files in place.
        /// </summary>
        protected void DeleteFiles(String folder)
        {
            string[] files = Directory.GetFiles(folder);
            foreach (String file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Writes every scanFolder file in outputFormat's form. Four independent checks compare
        /// outputFormat with table strings, so more than one branch can run for a file only if
        /// those strings are equal. Output goes under savePath.
        /// </summary>
        protected void SaveAsPdf()
        {
            Logger2.Instance.Write(StringTable.ReadString(45869), LogLevel.DefaultLogCategory, true);
            string baseName = "";

            // orderedFiles starts in whatever order Directory.GetFiles returns.
            string[] scanFiles = Directory.GetFiles(scanFolder);

            List<string> orderedFiles = new List<string>();
            Logger2.Instance.Write(StringTable.ReadString(45912), LogLevel.DefaultLogCategory, true);
            foreach (string scanFile in scanFiles)
            {
                orderedFiles.Add(scanFile);
            }

            string[] nameSegments;
            string numberText;
            string cleanNumber;
            int position = default(int);
            try
            {
                // In number mode, each full path is split on a table separator. The text before it
                // gives baseName, so the last file processed wins. The text after it, up to the
                // first '.', has two table strings removed and is parsed as the page position. A
                // failed parse leaves position at 0.
                if (ScanOptions.SortByNumber)
                {
                    foreach (string scanFile in scanFiles)
                    {
                        Logger2.Instance.Write(StringTable.ReadString(45955), LogLevel.DefaultLogCategory, true);

                        string fileName = scanFile;
                        string[] separators = new string[1];
                        separators[0] = StringTable.ReadString(38678);
                        nameSegments = fileName.Split(separators, StringSplitOptions.None);
                        // Segment 0 still contains the directory. GetFileNameWithoutExtension
                        // strips the directory and any extension.
                        baseName = Path.GetFileNameWithoutExtension(nameSegments[0]);
                        if (nameSegments.Length > 1)
                        {
                            Logger2.Instance.Write(StringTable.ReadString(46000), LogLevel.DefaultLogCategory, true);
                            this.nameParts = nameSegments[1].Split('.');
                            numberText = this.nameParts[0].Replace(StringTable.ReadString(46043), "");
                            cleanNumber = numberText.Replace(StringTable.ReadString(46046), "");
                            bool parsed = int.TryParse(cleanNumber, out position);
                            // The file moves from its place in the list to its number's place.
                            orderedFiles.Remove(scanFile);
                            // Example with 3 files: a file numbered 5 is removed, leaving 2; since
                            // 5 >= 2, it goes in at Max(0, Min(4, 2)) = 2, the end. A file
                            // numbered 1 goes in at index 1. A negative number is less than Count,
                            // so Insert receives a negative index and throws after the file was
                            // already removed.
                            if (position >= orderedFiles.Count)
                            {
                                orderedFiles.Insert(Math.Max(0, Math.Min(position - 1, orderedFiles.Count)), scanFile);
                            }
                            else
                            {
                                orderedFiles.Insert(position, scanFile);
                            }
                            Logger2.Instance.Write(StringTable.ReadString(46049), LogLevel.DefaultLogCategory, true);
                        }
                    }
                }
                else
                {
                    Logger2.Instance.Write(StringTable.ReadString(46094), LogLevel.DefaultLogCategory, true);
                    // baseName comes from the first file before sorting. An empty folder throws
                    // here; the catch below logs it and the output loop then does nothing.
                    baseName = Path.GetFileNameWithoutExtension(orderedFiles[0]);
                    Logger2.Instance.Write(StringTable.ReadString(46137), LogLevel.DefaultLogCategory, true);
                    NaturalStringComparer comparer = new NaturalStringComparer();
                    orderedFiles.Sort(comparer.Compare);
                    Logger2.Instance.Write(StringTable.ReadString(46180), LogLevel.DefaultLogCategory, true);
                    // After the natural sort, the last file moves to the front. Example: a1, a2,
                    // a10 sorts to a1, a2, a10, the insert gives a10, a1, a2, a10, and removing
                    // the last entry leaves a10, a1, a2.
                    string lastFile = orderedFiles[orderedFiles.Count - 1];
                    orderedFiles.Insert(0, lastFile);
                    orderedFiles.RemoveAt(orderedFiles.Count - 1);
                    Logger2.Instance.Write(StringTable.ReadString(46223), LogLevel.DefaultLogCategory, true);
                }
            }
            catch (Exception ex)
            {
                // Sorting errors are only logged. Output continues with whatever orderedFiles
                // holds at that moment.
                Logger2.Instance.Write(string.Concat(ex.Message, StringTable.ReadString(23559), ex.StackTrace), LogLevel.DefaultLogCategory, true);
            }
            Logger2.Instance.Write(StringTable.ReadString(46266), LogLevel.DefaultLogCategory, true);

            // One document collects pages across all iterations and is saved only on the last one.
            PdfSharp.Pdf.PdfDocument pdfDocument = new PdfSharp.Pdf.PdfDocument();
            // An empty path box sends output to the desktop. Otherwise savePath keeps the value
            // set by the constructor or by browseButton_Click.
            if (pathTextBox.Text == "")
            {
                savePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            }
            for (int n = 0; (n < orderedFiles.Count); n++)
            {
                Logger2.Instance.Write(StringTable.ReadString(46311), LogLevel.DefaultLogCategory, true);
                // The separator string is removed before the directory and extension are stripped,
                // so pageName is the file name without that separator.
                String pageName = Path.GetFileNameWithoutExtension(orderedFiles[n].Replace(StringTable.ReadString(38678), ""));
                string documentName = baseName;
                if (outputFormat == StringTable.ReadString(46356))
                {
                    Logger2.Instance.Write(StringTable.ReadString(46363), LogLevel.DefaultLogCategory, true);

                    // Image.FromFile keeps the source file open until the image is disposed.
                    // Copying it onto a new Bitmap of the same size lets the source be released
                    // before the JPEG is saved.
                    Image sourceImage = Image.FromFile(orderedFiles[n]);
                    Image jpegImage = new Bitmap(sourceImage.Width, sourceImage.Height);
                    Graphics graphics = Graphics.FromImage(jpegImage);
                    graphics.DrawImage(sourceImage, new Rectangle(0, 0, jpegImage.Width, jpegImage.Height),
                     0, 0, sourceImage.Width, sourceImage.Height, GraphicsUnit.Pixel);
                    graphics.Dispose();
                    sourceImage.Dispose();
                    string targetFile = string.Concat(savePath, StringTable.ReadString(12332), pageName, StringTable.ReadString(46410));

                    // On a name clash the user chooses: Yes overwrites, and No saves under
                    // GetUniqueFileName's numbered name.
                    if (File.Exists(targetFile))
                    {
                        System.Windows.Forms.DialogResult answer = MessageBox.Show(string.Format(StringTable.ReadString(46419), targetFile), StringTable.ReadString(46518), MessageBoxButtons.YesNo);
                        if (answer == System.Windows.Forms.DialogResult.Yes)
                        {
                            jpegImage.Save(targetFile, ImageFormat.Jpeg);
                            jpegImage.Dispose();
                        }
                        else
                        {
                            jpegImage.Save(GetUniqueFileName(targetFile), ImageFormat.Jpeg);
                            jpegImage.Dispose();
                        }
                    }
                    else
                    {
                        jpegImage.Save(targetFile, ImageFormat.Jpeg);
                        jpegImage.Dispose();
                    }
                }
                if (outputFormat == StringTable.ReadString(46547))
                {
                    Logger2.Instance.Write(StringTable.ReadString(46556), LogLevel.DefaultLogCategory, true);
                    // The count of files in scanFolder, not orderedFiles.Count, decides between a
                    // single-page and a multi-page TIFF.
                    string[] folderFiles = Directory.GetFiles(scanFolder);
                    if (folderFiles.Length == 1)
                    {
                        string targetFile = string.Concat(savePath, StringTable.ReadString(12332), pageName, StringTable.ReadString(46605));
                        if (File.Exists(targetFile))
                        {
                            System.Windows.Forms.DialogResult answer = MessageBox.Show(string.Format(StringTable.ReadString(46419), targetFile), StringTable.ReadString(46518), MessageBoxButtons.YesNo);
                            if (answer == System.Windows.Forms.DialogResult.Yes)
                            {
                                Image tiffImage = Image.FromFile(orderedFiles[n]);
                                tiffImage.Save(targetFile, System.Drawing.Imaging.ImageFormat.Tiff);
                                tiffImage.Dispose();
                            }
                            else
                            {
                                Image tiffImage = Image.FromFile(orderedFiles[n]);
                                tiffImage.Save(GetUniqueFileName(targetFile), System.Drawing.Imaging.ImageFormat.Tiff);
                                tiffImage.Dispose();
                            }
                        }
                        else
                        {
                            string imagePath = orderedFiles[n].ToString();
                            Image tiffImage = Image.FromFile(imagePath);
                            tiffImage.Save(targetFile, System.Drawing.Imaging.ImageFormat.Tiff);
                            tiffImage.Dispose();
                        }
                    }
                    else
                    {
                        Logger2.Instance.Write(StringTable.ReadString(46616), LogLevel.DefaultLogCategory, true);
                        // With several files, one LZW multi-page TIFF of all ordered files is
                        // written. It is named after orderedFiles[0], has no overwrite prompt, and
                        // is written again on each outer iteration.
                        EncoderValue compression = System.Drawing.Imaging.EncoderValue.CompressionLZW;
                        string[] allFiles = Directory.GetFiles(scanFolder);
                        // Every pass assigns the same value, so the name depends only on
                        // orderedFiles[0].
                        for (int index = 0; index < orderedFiles.Count; index++)
                        {
                            multiPageName = Path.GetFileNameWithoutExtension(orderedFiles[0].Replace(StringTable.ReadString(38678), ""));
                        }
                        string multiPageFile = string.Concat(savePath, StringTable.ReadString(12332), multiPageName, StringTable.ReadString(46605));
                        MultiPageImage.SaveMultiPageTiff(orderedFiles.ToArray(), multiPageFile, compression);
                    }
                }
                Logger2.Instance.Write(StringTable.ReadString(46661), LogLevel.DefaultLogCategory, true);
                if (outputFormat == StringTable.ReadString(46708))
                {
                    // Copies the source file unchanged. On Yes the old target is deleted first,
                    // because File.Copy without overwrite throws when the target exists.
                    string copyFile = string.Concat(savePath, StringTable.ReadString(12332), pageName, StringTable.ReadString(45740));
                    Logger2.Instance.Write(StringTable.ReadString(46717), LogLevel.DefaultLogCategory, true);
                    if (File.Exists(copyFile))
                    {
                        System.Windows.Forms.DialogResult answer = MessageBox.Show(string.Format(StringTable.ReadString(46768), copyFile), StringTable.ReadString(46518), MessageBoxButtons.YesNo);
                        if (answer == System.Windows.Forms.DialogResult.Yes)
                        {
                            File.Delete(copyFile);
                            File.Copy(orderedFiles[n], copyFile);
                        }
                        else
                        {
                            File.Copy(orderedFiles[n], GetUniqueFileName(copyFile));
                        }
                    }
                    else
                    {
                        File.Copy(orderedFiles[n], copyFile);
                    }
                }
                Logger2.Instance.Write(StringTable.ReadString(46875), LogLevel.DefaultLogCategory, true);
                // Adds one page per file and draws the image at the page's top-left corner at its
                // own size. Pages[n] is the page just added, since pages are added only in this
                // branch, one per iteration. The file is saved as baseName plus a table extension
                // once the last image is drawn.
                if (outputFormat == StringTable.ReadString(44426))
                {
                    Logger2.Instance.Write(StringTable.ReadString(46922), LogLevel.DefaultLogCategory, true);
                    PdfSharp.Pdf.PdfPage page = pdfDocument.Pages.Add(new PdfSharp.Pdf.PdfPage());

                    XGraphics pageGraphics = XGraphics.FromPdfPage(pdfDocument.Pages[n]);
                    XImage pageImage = XImage.FromFile(orderedFiles[n]);
                    pageGraphics.DrawImage(pageImage, 0, 0);
                    string pdfFile = string.Concat(savePath, StringTable.ReadString(12332), documentName, StringTable.ReadString(31223));
                    // If an earlier iteration throws, this is never reached and no PDF is saved.
                    if (n == orderedFiles.Count - 1)
                    {
                        pdfDocument.Save(pdfFile);
                        pdfDocument.Close();
                    }
                    pageImage.Dispose();
                    pageGraphics.Dispose();
                    if (n == orderedFiles.Count - 1)
                    {
                        pdfDocument.Dispose();
                    }
                }
                // When the form is shown, a TIFF with a fixed table name in the application data
                // folder is also written, and rewritten on each iteration. It is an LZW multi-page
                // TIFF of all ordered files unless scanFolder holds exactly one file, in which
                // case it is the current file.
                if (!startHidden)
                {
                    Logger2.Instance.Write(StringTable.ReadString(46971), LogLevel.DefaultLogCategory, true);
                    String appDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    String targetFile = Path.Combine(appDataFolder, StringTable.ReadString(47016));
                    string[] folderFiles = Directory.GetFiles(scanFolder);
                    if (folderFiles.Length != 1)
                    {
                        EncoderValue compression = System.Drawing.Imaging.EncoderValue.CompressionLZW;
                        this.myEncoder = System.Drawing.Imaging.Encoder.Compression;
                        MultiPageImage.SaveMultiPageTiff(orderedFiles.ToArray(), targetFile, compression);
                    }
                    else
                    {
                        Image singleImage = Image.FromFile(orderedFiles[n]);
                        singleImage.Save(targetFile, System.Drawing.Imaging.ImageFormat.Tiff);
                        singleImage.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Returns path unchanged if it is free. Otherwise it formats the name with counter 1, 2, …
        /// through a table format string until the candidate does not exist. Example: if the target
        /// and the candidate numbered 1 both exist, the candidate numbered 2 is returned.
        /// </summary>
        private string GetUniqueFileName(string path)
        {
            int counter = 1;
            String fileName = Path.GetFileNameWithoutExtension(path);
            String extension = Path.GetExtension(path);
            String directory = Path.GetDirectoryName(path);
            String candidate = path;
            while (File.Exists(candidate))
            {
                String numberedName = string.Format(StringTable.ReadString(47061), fileName, counter++);
                candidate = Path.Combine(directory, string.Concat(numberedName, extension));
            }
            return candidate;
        }

        /// <summary>
        /// Extracts the file entries of a zip archive into outFolder, creating subfolders as
        /// needed. An existing file with the same name is replaced, because File.Create truncates
        /// it.
        /// </summary>
        public void ExtractZipArchive(string archivePath, string outFolder)
        {
            Logger2.Instance.Write(StringTable.ReadString(47078), LogLevel.DefaultLogCategory, true);
            ZipFile zipFile = null;
            try
            {
                FileStream archiveStream = File.OpenRead(archivePath);
                zipFile = new ZipFile(archiveStream);
                // The base folder is a full path ending in a separator, so a prefix test cannot
                // match a sibling folder such as "out2" for "out".
                string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFolder += Path.DirectorySeparatorChar;
                }
                foreach (ZipEntry entry in zipFile)
                {
                    if (entry.IsFile)
                    {
                        String entryName = entry.Name;
                        // Each entry is resolved to a full path, and an entry outside the base
                        // folder is skipped. Example: "../x.txt" under C:\out resolves to C:\x.txt
                        // and is not written. A null outFolder passes the step above, but
                        // Path.Combine throws here.
                        string fullPath = Path.GetFullPath(Path.Combine(outFolder, entryName));
                        if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        byte[] buffer = new byte[4096];
                        Stream zipStream = zipFile.GetInputStream(entry);
                        string directoryName = Path.GetDirectoryName(fullPath);
                        // An entry at the root of the target still has a non-empty directory name,
                        // so this creates the folder path that holds the file.
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        FileStream fs = File.Create(fullPath);
                        try
                        {
                            StreamUtils.Copy(zipStream, fs, buffer);
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                if (zipFile != null)
                {
                    // Setting IsStreamOwner before Close makes closing the ZipFile also close
                    // archiveStream.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Throws FormatException for text that is not Base64 and ArgumentNullException for null.
        /// The decoded bytes are read as UTF-8.
        /// </summary>
        public static String DecodeBase64(String value)
        {
            byte[] bytes = Convert.FromBase64String(value);

            String result = Encoding.UTF8.GetString(bytes);
            return result;
        }

        public int length
        {
            get
            {
                return lengthValue;
            }
            set
            {
                lengthValue = value;
            }
        }

        private void scanButton_Click(object sender, System.EventArgs e)
        {
            RequestScan();
        }

        /// <summary>
        /// If the table-named directory exists, the request text is written to a table-named file,
        /// replacing its contents. Otherwise the same text goes onto the clipboard, which a
        /// registered clipboard viewer would see as a change.
        /// </summary>
        private void RequestScan()
        {
            string scanDirectory = StringTable.ReadString(47111);
            string requestFile;
            if (Directory.Exists(scanDirectory))
            {
                requestFile = StringTable.ReadString(47156);
                File.WriteAllText(requestFile, StringTable.ReadString(47231));
                return;
            }
            string request = StringTable.ReadString(47231);
            Clipboard.SetText(request);
        }

        /// <summary>
        /// The path box is read-only, so this dialog is the only place the user can change it.
        /// savePath follows the selection, and an empty selection means the desktop.
        /// </summary>
        private void browseButton_Click(object sender, System.EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                pathTextBox.Text = folderBrowserDialog.SelectedPath;
                selectedPath = pathTextBox.Text;
                if (selectedPath == "")
                {
                    savePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                else
                {
                    savePath =
                        pathTextBox.Text = folderBrowserDialog.SelectedPath;
                }
                // The new folder reaches the settings file only when remember is checked.
                if (rememberCheckBox.Checked)
                {
                    SaveSettings();
                }
            }
        }

        /// <summary>
        /// outputFormat is lower-cased, so SaveAsPdf's table strings must be lower case to match
        /// it.
        /// </summary>
        private void formatComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string selectedFormat = formatComboBox.Items[formatComboBox.SelectedIndex].ToString();
            outputFormat = selectedFormat.ToLower();
        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
        }
        private System.Drawing.Imaging.Encoder encoder;
        public System.Drawing.Imaging.Encoder myEncoder
        {
            get
            {
                return encoder;
            }
            set
            {
                encoder = value;
            }
        }
        private void acquireButton_Click(object sender, System.EventArgs e)
        {
        }

        private void ClipboardCaptureForm_Load(object sender, System.EventArgs e)
        {
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            ScanState.ExitCode = 2;
            this.Close();
        }

        /// <summary>
        /// Fires on both check and uncheck. SaveSettings writes only when the box is checked, so
        /// unchecking leaves the file as it was.
        /// </summary>
        private void rememberCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            SaveSettings();
        }

        private void pathTextBox_TextChanged(object sender, System.EventArgs e)
        {
        }

        private Label pathLabel;

        /// <summary>
        /// Empty until the constructor builds it; LoadSavePath returns empty while it is empty.
        /// </summary>
        private string settingsFile=@"";

        private string scanMode = StringTable.ReadString(27450);

        /// <summary>
        /// Replaces the settings file's contents with the trimmed path when remember is checked.
        /// </summary>
        private void SaveSettings()
        {
            string path = "";
            if (rememberCheckBox.Checked)
            {
                path = pathTextBox.Text.Trim();
                File.WriteAllText(settingsFile,path);
            }
        }

        /// <summary>
        /// Builds and lays out the controls. These event subscriptions are the only link from the
        /// buttons, combo box and checkbox to their handlers. The path box is read-only, and the
        /// form uses a fixed dialog border with no maximize box.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClipboardCaptureForm));
            this.scanButton = new System.Windows.Forms.Button();
            this.timer = new System.Windows.Forms.Timer(components);
            this.formatComboBox = new System.Windows.Forms.ComboBox();
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.pathLabel = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.formatLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.rememberCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // scanButton
            // 
            this.scanButton.Location = new System.Drawing.Point(370, 137);
            this.scanButton.Name = StringTable.ReadString(36282);
            this.scanButton.Size = new System.Drawing.Size(97, 23);
            this.scanButton.TabIndex = 1;
            this.scanButton.Text = StringTable.ReadString(47268);
            this.scanButton.UseVisualStyleBackColor = true;
            this.scanButton.Click += new System.EventHandler(this.scanButton_Click);
            // 
            // formatComboBox
            // 
            this.formatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.formatComboBox.Items.AddRange(new object[] {
            StringTable.ReadString(47277),
            StringTable.ReadString(47284),
            StringTable.ReadString(47291),
            StringTable.ReadString(31659)});
            this.formatComboBox.Location = new System.Drawing.Point(87, 39);
            this.formatComboBox.Name = StringTable.ReadString(47300);
            this.formatComboBox.Size = new System.Drawing.Size(87, 21);
            this.formatComboBox.TabIndex = 2;
            this.formatComboBox.SelectedIndexChanged += new System.EventHandler(this.formatComboBox_SelectedIndexChanged);
            // 
            // pathTextBox
            // 
            this.pathTextBox.Location = new System.Drawing.Point(87, 83);
            this.pathTextBox.Name = StringTable.ReadString(47319);
            this.pathTextBox.ReadOnly = true;
            this.pathTextBox.Size = new System.Drawing.Size(336, 20);
            this.pathTextBox.TabIndex = 3;
            this.pathTextBox.TextChanged += new System.EventHandler(this.pathTextBox_TextChanged);
            // 
            // pathLabel
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.BackColor = System.Drawing.Color.Transparent;
            this.pathLabel.ForeColor = System.Drawing.Color.Black;
            this.pathLabel.Location = new System.Drawing.Point(6, 86);
            this.pathLabel.Name = StringTable.ReadString(1616);
            this.pathLabel.Size = new System.Drawing.Size(75, 13);
            this.pathLabel.TabIndex = 4;
            this.pathLabel.Text = StringTable.ReadString(47358);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(437, 83);
            this.browseButton.Name = StringTable.ReadString(35330);
            this.browseButton.Size = new System.Drawing.Size(30, 20);
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = StringTable.ReadString(47387);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // formatLabel
            // 
            this.formatLabel.AutoSize = true;
            this.formatLabel.BackColor = System.Drawing.Color.Transparent;
            this.formatLabel.ForeColor = System.Drawing.Color.Black;
            this.formatLabel.Location = new System.Drawing.Point(6, 42);
            this.formatLabel.Name = StringTable.ReadString(3086);
            this.formatLabel.Size = new System.Drawing.Size(65, 13);
            this.formatLabel.TabIndex = 9;
            this.formatLabel.Text = StringTable.ReadString(47394);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(85, 137);
            this.cancelButton.Name = StringTable.ReadString(24354);
            this.cancelButton.Size = new System.Drawing.Size(135, 23);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = StringTable.ReadString(42879);
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // rememberCheckBox
            // 
            this.rememberCheckBox.AutoSize = true;
            this.rememberCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.rememberCheckBox.Location = new System.Drawing.Point(87, 109);
            this.rememberCheckBox.Name = StringTable.ReadString(47419);
            this.rememberCheckBox.Size = new System.Drawing.Size(75, 17);
            this.rememberCheckBox.TabIndex = 11;
            this.rememberCheckBox.Text = StringTable.ReadString(47446);
            this.rememberCheckBox.UseVisualStyleBackColor = false;
            this.rememberCheckBox.CheckedChanged += new System.EventHandler(this.rememberCheckBox_CheckedChanged);
            // 
            // ClipboardCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringTable.ReadString(47465));
            this.ClientSize = new System.Drawing.Size(479, 167);
            this.Controls.Add(this.rememberCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.pathLabel);
            this.Controls.Add(this.pathTextBox);
            this.Controls.Add(this.formatComboBox);
            this.Controls.Add(this.scanButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = (System.Drawing.Icon)resources.GetObject(StringTable.ReadString(2299));
            this.MaximizeBox = false;
            this.Name = StringTable.ReadString(47508);
            this.Text = StringTable.ReadString(14836);
            this.Load += new System.EventHandler(this.ClipboardCaptureForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Folder prefix for SaveAsPdf output, joined to file names with a table separator string
        /// rather than Path.Combine.
        /// </summary>
        private string savePath;

        private string selectedPath;

        private string outputFormat;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button scanButton;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ComboBox formatComboBox;
        private System.Windows.Forms.TextBox pathTextBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox rememberCheckBox;

        /// <summary>
        /// For two strings, the result comes from LogicalStringComparer.CompareLogical. Any pair
        /// that is not two strings, nulls included, returns -1 whichever order the arguments come
        /// in.
        /// </summary>
        public class NaturalStringComparer : System.Collections.IComparer
        {
            //INCREASING ORDER SORT
            public NaturalStringComparer() { }

            public int Compare(Object x, Object y)
            {
                if (x is string)
                {
                    if (y is string)
                    {
                        return LogicalStringComparer.CompareLogical((string)x, (string)y);
                    }
                }

                return -1;
            }
        }
        /// <summary>
        /// Comparer for sorting files by date
        /// </summary>
        private class FileDateComparer : IComparer<FileInfo>
        {
            public FileDateComparer() { }

            /// <summary>
            /// Orders by LastWriteTime ascending: the earlier file comes first and equal times give
            /// 0. A null argument throws.
            /// </summary>
            public int Compare(FileInfo fi1, FileInfo fi2)
            {
                int result;
                if (fi1.LastWriteTime == fi2.LastWriteTime)
                    result = 0;
                else if (fi1.LastWriteTime > fi2.LastWriteTime)
                    result = 1;
                else
                    result = -1;

                return result;
            }
        }
    }
}
