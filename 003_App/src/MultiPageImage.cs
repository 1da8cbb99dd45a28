/*
 * Splits a multi-page image into per-frame TIFF files and joins lists of image files back into one
 * multi-page TIFF. It also renders a single frame as an in-memory image and shows message boxes
 * above other windows. MultiPageImage loads its source image once in the constructor and keeps it
 * until Dispose. Every frame operation moves that shared image's active frame. DestinationPath
 * must be set before either method that writes frame files, because CreateFrameFiles builds its
 * paths from it.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;


namespace App
{
    public class MultiPageImage : IDisposable
    {
        /// <summary>
        /// Source path. GetFileName always reads this field, so changing FilePath changes the base
        /// name of later frame files.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Filled only by the path constructor. After the parameterless constructor it stays 0, so
        /// CreateFrameFiles writes nothing and PageCount reports 0.
        /// </summary>
        private int frameCount;
        /// <summary>
        /// Opened with Image.FromFile and kept for the object's lifetime. It is null after the
        /// parameterless constructor.
        /// </summary>
        private Image image;

        private string destinationPath;

        public MultiPageImage(string path)
        {
            filePath = path;

            image = Image.FromFile(filePath);
            // Must follow the load, because CountFrames reads frame data from image.
            CountFrames();
        }

        public MultiPageImage()
        {
        }

        private void CountFrames()
        {
            // Only the first frame dimension is used. Frames along any other dimension are not
            // counted.
            var guid = image.FrameDimensionsList[0];
            FrameDimension dimension = new FrameDimension(guid);
            frameCount = image.GetFrameCount(dimension);
        }

        private string GetFileName(string path)
        {
            // Takes the text between the last backslash and the last dot of filePath. For example,
            // C:\scans\doc.tif gives lastPathIdx 8 and dotIdx 12, so the substring starts at 9
            // with length 3 and returns "doc".
            int dotIdx = filePath.LastIndexOf(".");
            int lastPathIdx = filePath.LastIndexOf(@"\");
            // A name without an extension ends at the end of the path.
            if (dotIdx <= lastPathIdx) dotIdx = filePath.Length;
            return filePath.Substring(lastPathIdx + 1, dotIdx - lastPathIdx - 1);
        }

        public ArrayList CreateFrameFiles(string directory, EncoderValue compression)
        {
            // Frame files go into the given directory, named from the source file's base name.
            string basePath = directory + @"\" + GetFileName(filePath);
            ArrayList fileList = new ArrayList();
            try
            {
                var guid = image.FrameDimensionsList[0];
                FrameDimension dimension = new FrameDimension(guid);
                Encoder encoder = System.Drawing.Imaging.Encoder.Compression;
                int n = 0;

                for (int i = 0; i < frameCount; i++)
                {
                    // The active frame must be selected before Save, since Save writes only the
                    // current frame.
                    image.SelectActiveFrame(dimension, n);
                    EncoderParameters encoderParameter = new EncoderParameters(1);
                    encoderParameter.Param[0] = new EncoderParameter(encoder, (int)compression);

                    ImageCodecInfo codecInfo = GetEncoderInfo("image/tiff");
                    // The file name comes from a format string read from StringTable, with the
                    // base path and the zero-based frame index as arguments. The list keeps files
                    // in frame order.
                    string extFilename = String.Format(StringTable.ReadString(44855), basePath, i.ToString());
                    image.Save(extFilename, codecInfo, encoderParameter);
                    fileList.Add(extFilename);
                    n++;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return fileList;
        }

        public static void SaveMultiPageTiff(string[] files, string outputPath, EncoderValue compression)
        {
            try
            {

                // A single input is copied byte for byte, overwriting outputPath. The compression
                // argument has no effect in this case.
                if (files.Length == 1)
                {
                    System.IO.File.Copy(files[0], outputPath, true);
                    return;
                }

                Encoder saveEncoder;
                Encoder compressionEncoder;
                EncoderParameters encoderParams = new EncoderParameters(2);


                saveEncoder = Encoder.SaveFlag;
                compressionEncoder = System.Drawing.Imaging.Encoder.Compression;


                // The first page is written with Save under one save-flag value. Each later page
                // is appended with SaveAdd under a second value, and a final SaveAdd under a third
                // value closes the file. The calls must happen in that order, and all of them go
                // through the first bitmap.
                encoderParams.Param[0] = new EncoderParameter(saveEncoder, 18L);
                encoderParams.Param[1] = new EncoderParameter(compressionEncoder, (int)compression);

                Bitmap bm = null;
                int i = 0;

                ImageCodecInfo info = GetEncoderInfo("image/tiff");
                foreach (String strFile in files)
                {
                    if (i == 0)
                    {
                        bm = (Bitmap)Image.FromFile(strFile);
                        bm.Save(outputPath, info, encoderParams);
                    }
                    else
                    {
                        encoderParams.Param[0] = new EncoderParameter(saveEncoder, 23L);
                        Bitmap bm2 = (Bitmap)Image.FromFile(strFile);
                        // bm stays open as the target of every append. Each added bitmap is
                        // disposed right after its page is written.
                        bm.SaveAdd(bm2, encoderParams);
                        bm2.Dispose();
                    }
                    // This check runs after the page is handled, so the closing call follows the
                    // last page. With two files, the first is saved and the second is appended,
                    // then the file is closed in the same pass.
                    if (i == files.Length - 1)
                    {
                        encoderParams.Param[0] = new EncoderParameter(saveEncoder, 20L);
                        bm.SaveAdd(encoderParams);
                    }
                    i++;
                }
                bm.Dispose();
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Does the same as the static overload, but for an ArrayList of path strings, such as the
        /// list returned by CreateFrameFiles.
        /// </summary>
        public void SaveMultiPageTiff(ArrayList files, string outputPath, EncoderValue compression)
        {
            try
            {

                if (files.Count == 1)
                {
                    System.IO.File.Copy((String)files[0], outputPath, true);
                    return;
                }

                Encoder saveEncoder;
                Encoder compressionEncoder;
                EncoderParameters encoderParams = new EncoderParameters(2);


                saveEncoder = Encoder.SaveFlag;
                compressionEncoder = System.Drawing.Imaging.Encoder.Compression;


                encoderParams.Param[0] = new EncoderParameter(saveEncoder, 18L);
                encoderParams.Param[1] = new EncoderParameter(compressionEncoder, (int)compression);

                Bitmap bm = null;
                int i = 0;

                ImageCodecInfo info = GetEncoderInfo("image/tiff");
                foreach (String strFile in files)
                {
                    if (i == 0)
                    {
                        bm = (Bitmap)Image.FromFile(strFile);
                        bm.Save(outputPath, info, encoderParams);
                    }
                    else
                    {
                        encoderParams.Param[0] = new EncoderParameter(saveEncoder, 23L);
                        Bitmap bm2 = (Bitmap)Image.FromFile(strFile);
                        bm.SaveAdd(bm2, encoderParams);
                        bm2.Dispose();
                    }

                    if (i == files.Count - 1)
                    {
                        encoderParams.Param[0] = new EncoderParameter(saveEncoder, 20L);
                        bm.SaveAdd(encoderParams);
                    }
                    i++;
                }
                bm.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SaveFramesFrom(int pageIndex, EncoderValue compression, string outputPath)
        {
            try
            {
                ArrayList fileList;
                fileList = CreateFrameFiles(destinationPath, compression);
                // pageIndex must be a valid index into the frame list, or the ArrayList indexer
                // throws. That page's file is appended again at the end. For example, with 3
                // frames and pageIndex 1 the pages are f0, f1, f2, f1, so the output has 4 pages.
                string fileKey = (string)fileList[pageIndex];
                fileList.Add(fileKey);
                this.SaveMultiPageTiff(fileList, outputPath, compression);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Searches the installed encoders linearly for an exact, case-sensitive match on the MIME
        /// type. It throws if none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < codecs.Length; j++)
            {
                if (codecs[j].MimeType.ToString().Equals(mimeType))
                    return codecs[j];
            }
            throw new Exception(mimeType + " mime type not found in ImageCodecInfo");
        }

        public Image GetFrameImage(int pageIndex)
        {
            MemoryStream ms1 = null;
            Image frameImage = null;
            try
            {
                ms1 = new MemoryStream();

                var guid = image.FrameDimensionsList[0];
                FrameDimension dimension = new FrameDimension(guid);

                // This leaves the shared image on pageIndex. Later calls that depend on the active
                // frame see that frame.
                image.SelectActiveFrame(dimension, pageIndex);

                // The frame is re-encoded as JPEG in memory and decoded again into a separate
                // image. The stream is left open on success because an image made with
                // Image.FromStream needs its stream for its whole life. The caller owns the
                // returned image.
                image.Save(ms1, ImageFormat.Jpeg);
                frameImage = Image.FromStream(ms1);

                return frameImage;

            }
            catch (Exception)
            {
                ms1.Close();
                frameImage?.Dispose();
                throw;
            }
        }

        public void SaveFramesAsTiff(string outputPath, EncoderValue compression)
        {
            // Writes one file per frame into DestinationPath, then joins them into outputPath in
            // frame order.
            ArrayList fileList = CreateFrameFiles(destinationPath, compression);
            this.SaveMultiPageTiff(fileList, outputPath, compression);
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public string DestinationPath
        {
            get { return destinationPath; }
            set { destinationPath = value; }
        }

        /// <summary>
        /// Number of frames counted at construction time. Assigning FilePath does not reload the
        /// image or recount.
        /// </summary>
        public int PageCount
        {
            get { return frameCount; }
        }

        #region IDisposable 멤버

        public void Dispose()
        {
            // Releases the file handle taken by Image.FromFile. Until then, the source file cannot
            // be replaced.
            image?.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class TopmostMessageBox
    {
        public TopmostMessageBox()
        {
        }

        /// <summary>
        /// Uses an empty caption, an OK button and the Asterisk icon.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }


        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {

            // A 1×1 form is placed 10 pixels beyond the bottom-right corner of the primary
            // screen's working area. It is shown and made topmost, then used as the message box
            // owner, so the dialog opens above other windows without a visible parent. The form is
            // disposed once the dialog returns.
            Form messageForm = new Form();
            messageForm.Size = new Size(1, 1);
            messageForm.StartPosition = FormStartPosition.Manual;
            Rectangle screenRectangle = Screen.PrimaryScreen.WorkingArea;
            messageForm.Location = new Point(screenRectangle.Right + 10, screenRectangle.Bottom + 10);
            messageForm.Show();
            messageForm.Focus();
            messageForm.BringToFront();
            messageForm.TopMost = true;

            DialogResult result = MessageBox.Show(messageForm, text, caption, buttons, icon);
            messageForm.Dispose();
            return result;
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Form messageForm = new Form();
            // Unlike the four-argument overload, this one also keeps the hidden owner form out of
            // the taskbar.
            messageForm.ShowInTaskbar = false;
            messageForm.Size = new Size(1, 1);
            messageForm.StartPosition = FormStartPosition.Manual;
            Rectangle screenRectangle = Screen.PrimaryScreen.WorkingArea;
            messageForm.Location = new Point(screenRectangle.Right + 10, screenRectangle.Bottom + 10);
            messageForm.Show();
            messageForm.Focus();
            messageForm.BringToFront();
            messageForm.TopMost = true;

            DialogResult result = MessageBox.Show(messageForm, text, caption, buttons, icon, defaultButton);
            messageForm.Dispose();
            return result;
        }
    }
}
