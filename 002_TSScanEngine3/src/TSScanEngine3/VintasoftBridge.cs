/*
 * Drives a TWAIN scanner through one scanning session, reports the outcome through INI files, and
 * also lists scanners and a scanner's page sizes. Scan opens a device manager and a device,
 * applies the given settings, then loops on modal acquisition. Each acquired page may be adjusted,
 * gets an encoder picked by format and pixel type, and is saved under directoryForImages, while
 * ScanStatus.ini records status codes, the last file name and a page count. Batches repeat while
 * the settings allow more pages and the user agrees. The progress handler and Scan share a static
 * counter that throttles progress reports, and each public method opens and closes its own device
 * manager.
 */
using Logging;
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.IO;

using TSScan_Server;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;
using Ini;


namespace TSScanEngine3
{
    public class VintasoftBridge
    {
        /// <summary>
        /// Percentage threshold for the next progress report. The handler raises it by 5 per
        /// report, and Scan resets it to 0 after each page and at completion. Being static, it is
        /// shared by all instances.
        /// </summary>
        static int imageAcquiringProgress = 0;

        public VintasoftBridge()
        {
            TwainGlobalSettings twainGlobalSettings = new TwainGlobalSettings();
            // Registers the TWAIN library for this instance, ahead of any device manager that Scan
            // or the listing methods create.
            twainGlobalSettings.Register("REGISTRATION_USER", "registration@example.com", "REGISTRATION_KEY");
        }

		

        /// <summary>
        /// scannerName must not be null, because Contains is called on it before any other check.
        /// Errors inside the main try are not rethrown; they are logged and written to
        /// ScanStatus.ini as info 3, with the message under the error key.
        /// </summary>
        public void Scan(string scannerName,DeviceSettings deviceSettings, string directoryForImages)
        {            
            DeviceManager deviceManager = null;
            Device currentDevice = null;
            // True means no further batch follows. It is recomputed at the start of each batch
            // from the Ask flags, and set to true on cancel, on failure or when the user answers
            // No.
            bool endLoop = true;
            // Count of saved pages. While it is 0, a page is saved even if it was found blank, so
            // the first acquired page is always written.
            int firstimage = 0;

            String fileFormat = "";

            // ScanStatus.ini carries the session outcome and Scanners.ini the last used scanner.
            // The folder string is joined to each file name by plain concatenation, so it needs a
            // trailing separator for the files to land inside that folder.
            string Profilelocation = TwainConsoleDemo.Functions.profilelocation("");

            IniFile scanStatusIni = new IniFile(Profilelocation + "ScanStatus.ini");
            IniFile scannersIni = new IniFile(Profilelocation + "Scanners.ini");

            try
            {
                deviceManager = new DeviceManager();
                deviceManager.ApplicationProductName = "QuaroRio TSScan";

                deviceManager.IsTwain2Compatible = deviceSettings.IsTwain2Compatible;

    		    deviceManager.Open();
                
                Logger.Instance.Log(LogLevel.INFO, "Opened device manager.");

                // Every '?' becomes '®' before the lookup by name, e.g. "Scanner?" is looked up as
                // "Scanner®".
                if (scannerName.Contains("?"))
                {
                    scannerName = scannerName.Replace("?", "®");
                }
                    
                DeviceCollection devices = deviceManager.Devices;
                

                currentDevice = devices.Find(scannerName);
                // If neither the named device nor a default device exists, the State access below
                // throws, and the catch records status 3.
                if(currentDevice == null) //If device does not exist, use default
                {
                    currentDevice = deviceManager.DefaultDevice;
                }
               
                if (currentDevice.State == DeviceState.Closed) //If device closed, open
                {
                    currentDevice.Open();
                }

                Logger.Instance.Log(LogLevel.INFO, "Opened device: " + currentDevice.Info.ProductName);
                                
                // Progress events go to the throttled handler below while AcquireModal runs.
                currentDevice.ImageAcquiringProgress += new EventHandler<ImageAcquiringProgressEventArgs>(CurrentDevice_ImageAcquiringProgress);

                AcquireModalState acquireModalState = AcquireModalState.Inactive;
                // Page counter used both in file names and as the copies value. Only JPEG pages
                // advance it, so for TIFF and PDF it stays 0 and every page reuses the same
                // Image00 name with a multi-page encoder.
                int imageCount = 0;

                // Name reported if the scan completes before any page is saved, e.g. image00.pdf
                // when Format is pdf.
                string fileName = Path.Combine(directoryForImages, "image0" + imageCount + "." + deviceSettings.Format);
                
                //Initialize Device Settings
                deviceSettings.InitializeDeviceSettings(ref currentDevice);

                // Each pass of this loop is one batch of pages. Another pass runs only while
                // endLoop stays false.
                do
                {
               
                    #region starting

                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.DataSourceNoUI: " + deviceSettings.DataSourceNoUI);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.DSAsk: " + deviceSettings.DSAsk);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.Ask: " + deviceSettings.Ask);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.Compression: " + deviceSettings.Compression);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.PDFCompression: " + deviceSettings.PDFCompression);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.Resolution: " + deviceSettings.Resolution);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.ResolutionSetup: " + deviceSettings.ResolutionSetup);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.GetTiffCompression: " + deviceSettings.GetTiffCompression());
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.GetPdfImageCompression: " + deviceSettings.GetPdfImageCompression());
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> deviceSettings.DataSourceCompression: " + deviceSettings.DataSourceCompression);
                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> currentDevice.TransferMode: " + currentDevice.TransferMode);

                    // With the data source UI hidden, DSAsk decides whether another batch may
                    // follow; with it shown, Ask decides. For example, DataSourceNoUI true and
                    // DSAsk false give endLoop true: one batch and no prompt.
                    if (deviceSettings.DataSourceNoUI)
                    {
                        endLoop = !deviceSettings.DSAsk;
                    }
                    else
                    {
                        endLoop = !deviceSettings.Ask;

                        if (!endLoop)
                        {
                             //Reopen scanner if it was closed
                            try
                            {           
                                // When further batches are allowed, a device left closed by the
                                // previous batch is reopened and the settings are applied again to
                                // it. If this fails, a warning is shown and the acquire below
                                // still runs.
                                if (currentDevice.State == DeviceState.Closed)
                                {
                                    currentDevice.Open();
                                    deviceSettings.InitializeDeviceSettings(ref currentDevice);
                                }
                            }
                            catch (TwainDeviceException ex)
                            {
                                System.Windows.Forms.MessageBox.Show("Exception while scanning. Message: " + ex.Message + Environment.NewLine + "Stack Trace: " + ex.StackTrace, "TSScan Client - Engine 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }

                    #endregion

                    // AcquireModal is called repeatedly, returning one state per call, until it
                    // reports Inactive; the switch handles each state.
                    do        
                    {
                        acquireModalState = currentDevice.AcquireModal();
                        switch (acquireModalState)
                        {
                            #region image acquired

                            case AcquireModalState.ImageAcquired:

                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired");

                                object imageEncoder = null;
                                // Brightness and contrast are applied in code only when the UI is
                                // hidden, automatic brightness is off, brightness setup is on and
                                // the page is not black and white.
                                if ((!deviceSettings.ShowUI) && (!deviceSettings.AutoBrightness) &&  deviceSettings.BrightnessSetup && (currentDevice.AcquiredImage.ImageInfo.PixelType != PixelType.BlackWhite))
                                {
                                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> ChangeBrightness and ChangeContrast ");
                                    currentDevice.AcquiredImage.ChangeBrightness(deviceSettings.Brightness);
                                    currentDevice.AcquiredImage.ChangeContrast(deviceSettings.Contrast);
                               }
                               
                                // The name uses imageCount before any increment below. With
                                // imageCount 0 and Format jpg, the name is Image00.jpg in
                                // directoryForImages; with imageCount 10 it is Image010.jpg.
                                fileName = Path.Combine(directoryForImages, "Image0" + imageCount + "." + deviceSettings.Format);

                                
                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> deviceSettings.Format: " + deviceSettings.Format + ", deviceSettings.DataSourceCompression: " + deviceSettings.DataSourceCompression);
                                

                                // In Auto mode, the extension and encoder come from the page's
                                // pixel type and the data source compression rather than from
                                // Format.
                                if (deviceSettings.Format.Equals("Auto")) //Depends on DataSource
                                {
                                    // Black-and-white pages always go to a multi-page TIFF with
                                    // CCITT4 compression.
                                    if (currentDevice.AcquiredImage.ImageInfo.PixelType == PixelType.BlackWhite)
                                    {
                                        fileFormat = "tif";

                                        TwainTiffEncoderSettings twainTiffEncoderSettings = new TwainTiffEncoderSettings();
                                        twainTiffEncoderSettings.TiffCompression = TiffCompression.Ccitt4;
                                        twainTiffEncoderSettings.JpegQuality = deviceSettings.JpegQuality; 
                                        twainTiffEncoderSettings.TiffMultiPage = true;

                                        imageEncoder = twainTiffEncoderSettings;
                                    }
                                    else
                                    {
                                        Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> deviceSettings.DataSourceCompression: " + deviceSettings.DataSourceCompression);

                                        if (deviceSettings.DataSourceCompression.Equals("JPG"))
                                        {
                                            fileFormat = "jpg";
                                            // The count rises after the name was built, so the
                                            // first JPEG page is saved as Image00.jpg and leaves
                                            // imageCount at 1.
                                            imageCount++;

                                                TwainJpegEncoderSettings twainJpegEncoderSettings = new TwainJpegEncoderSettings();
                                                twainJpegEncoderSettings.JpegQuality = deviceSettings.JpegQuality;

                                                imageEncoder = twainJpegEncoderSettings;
                                        }
                                        else if (deviceSettings.DataSourceCompression.Equals("JPG(in TIFF)"))
                                        {
                                            // "JPG(in TIFF)" keeps a TIFF file but compresses its
                                            // pages as JPEG, whereas "NONE" gives an uncompressed
                                            // multi-page TIFF.
                                            fileFormat = "tif";

                                            TwainTiffEncoderSettings twainTiffEncoderSettings = new TwainTiffEncoderSettings();
                                            twainTiffEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                            twainTiffEncoderSettings.TiffCompression = TiffCompression.Jpeg;
                                            twainTiffEncoderSettings.TiffMultiPage = true;                                            

                                            imageEncoder = twainTiffEncoderSettings;
                                        }
                                        
                                        else if (deviceSettings.DataSourceCompression.Equals("NONE"))
                                        {
                                            fileFormat = "tif";

                                            TwainTiffEncoderSettings twainTiffEncoderSettings = new TwainTiffEncoderSettings();
                                            twainTiffEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                            twainTiffEncoderSettings.TiffCompression = TiffCompression.None;
                                            twainTiffEncoderSettings.TiffMultiPage = true;

                                            imageEncoder = twainTiffEncoderSettings;
                                        }
                                    }

                                    Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> fileFormat: " + fileFormat);
                                }
                                else
                                {
                                    // An explicit Format is used directly as the extension, and
                                    // only jpg, tif and pdf get an encoder here.
                                    fileFormat = deviceSettings.Format;
                                    if (deviceSettings.Format.Equals("jpg"))
                                    {
                                        // As in Auto mode, JPEG pages get separate numbered files,
                                        // so the counter advances only for them.
                                        imageCount++;

                                        TwainJpegEncoderSettings twainJpegEncoderSettings = new TwainJpegEncoderSettings();
                                        twainJpegEncoderSettings.JpegQuality = deviceSettings.JpegQuality; 
                                        imageEncoder = twainJpegEncoderSettings;

                                        Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> using jpeg encoder");
                                    }
                                    else if (deviceSettings.Format.Equals("tif") || deviceSettings.Format.Equals("pdf"))
                                    {

                                        // Black-and-white pages ignore the compression settings:
                                        // PDF uses JPEG image compression, and TIFF uses CCITT4.
                                        if (currentDevice.AcquiredImage.ImageInfo.PixelType == PixelType.BlackWhite)
                                        {
                                            if (deviceSettings.Format.Equals("pdf"))
                                            {

                                                TwainPdfEncoderSettings twainJpegEncoderSettings = new TwainPdfEncoderSettings();
                                                twainJpegEncoderSettings.PdfImageCompression = PdfImageCompression.Jpeg;
                                                twainJpegEncoderSettings.PdfDocumentInfo.Creator = "QuaroRio TSScan";                                              
                                                twainJpegEncoderSettings.PdfMultiPage = true;
                                                twainJpegEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                                imageEncoder = twainJpegEncoderSettings;

                                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> using pdf encoder");
                                            }
                                            else
                                            {

                                                TwainTiffEncoderSettings twainJpegEncoderSettings = new TwainTiffEncoderSettings();
                                                twainJpegEncoderSettings.TiffCompression = TiffCompression.Ccitt4;
                                                twainJpegEncoderSettings.TiffMultiPage = true;
                                                twainJpegEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                                imageEncoder = twainJpegEncoderSettings;

                                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> using tif encoder");
                                            }
                                        }
                                        else
                                        {

                                            if (deviceSettings.Format.Equals("pdf"))
                                            {

                                                TwainPdfEncoderSettings twainPdfEncoderSettings = new TwainPdfEncoderSettings();
                                                // Pages that are not black and white take their PDF
                                                // or TIFF compression from the settings' getters.
                                                twainPdfEncoderSettings.PdfImageCompression = deviceSettings.GetPdfImageCompression();
                                                twainPdfEncoderSettings.PdfDocumentInfo.Creator = "QuaroRio TSScan";                                                
                                                twainPdfEncoderSettings.PdfMultiPage = true;
                                                twainPdfEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                                imageEncoder = twainPdfEncoderSettings;
                                                

                                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> using pdf encoder");
                                            }
                                            else if (deviceSettings.Format.Equals("tif"))
                                            {

                                                TwainTiffEncoderSettings twainTiffEncoderSettings = new TwainTiffEncoderSettings();
                                                twainTiffEncoderSettings.TiffCompression = deviceSettings.GetTiffCompression();
                                                twainTiffEncoderSettings.TiffMultiPage = true;
                                                twainTiffEncoderSettings.JpegQuality = deviceSettings.JpegQuality;
                                                imageEncoder = twainTiffEncoderSettings;
                                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ImageAcquired -> using tif encoder (1) -> "+twainTiffEncoderSettings.TiffCompression.ToString());
                                            }
                                        }
                                    }
                                }

                                bool blank = false;
                                if (deviceSettings.SkipIfBlank)
                                {
                                    // Blank detection runs only when SkipIfBlank is set; otherwise
                                    // every page counts as not blank.
                                    blank = currentDevice.AcquiredImage.IsBlank(0.02F);
                                }

                                // A page is saved when it is not blank, or when no page has been
                                // saved yet.
                                if (!blank || firstimage == 0)
                                {

                                        firstimage++;
                                        // Replaces the extension built from Format with the chosen
                                        // one, e.g. Image00.Auto becomes Image00.tif for a
                                        // black-and-white page in Auto mode.
                                        fileName = Path.ChangeExtension(fileName, fileFormat);


                                        // Cleanup runs only with the UI hidden, in this order:
                                        // despeckle, then deskew, then border detection.
                                        if (deviceSettings.AutoCrop && !deviceSettings.ShowUI)
                                        {
                                            currentDevice.AcquiredImage.Despeckle(8, 25, 30, 400);
                                            currentDevice.AcquiredImage.Deskew(BorderColor.White, 5, 5);
                                            currentDevice.AcquiredImage.DetectBorder(5);
                                        }

                                        if (deviceSettings.Invert)
                                        {
                                            currentDevice.AcquiredImage.Invert();
                                        }

                                        // The page is written with the encoder settings chosen
                                        // above, and info is set to 0 after each saved page.
                                        currentDevice.AcquiredImage.Save(fileName, (TwainImageEncoderSettings)imageEncoder);
                                        scanStatusIni.IniWriteValue("status", "info", "0");

                                }
                                else if (fileFormat.Equals("jpg"))
                                {
                                    // A skipped JPEG page takes no number, and the name reported
                                    // stays the last one saved.
                                    imageCount--;
                                    // Worked case: the third JPEG page was named Image02.jpg and
                                    // left imageCount at 3. Found blank, it drops the count to 2,
                                    // and the reported name becomes Image01.jpg.
                                    fileName = Path.Combine(directoryForImages, "Image0" + (imageCount - 1) + ".jpg");
                                }

                                // Resets the progress threshold so the next page reports from 0
                                // again.
                                imageAcquiringProgress = 0;
                                
                                break;

                        #endregion

                            #region scan completed

                            case AcquireModalState.ScanCompleted:

                                
                                // Completion writes info 1, the last file name and the page count.
                                // Three saved JPEG pages give Image02.jpg and copies 3; a TIFF or
                                // PDF session gives copies 0.
                                scanStatusIni.IniWriteValue("status", "info", "1");
                                scanStatusIni.IniWriteValue("status", "filename", fileName);
                                scanStatusIni.IniWriteValue("status", "copies", imageCount.ToString());

                                imageAcquiringProgress = 0;

                                
                                // Stores the product name of the device that was actually used,
                                // which is the default device if the named one was missing.
                                scannersIni.IniWriteValue("Scanners", "Last", currentDevice.Info.ProductName);

                                break;

                            #endregion
                        
                            #region scan canceled

                            case AcquireModalState.ScanCanceled:

                               
                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ScanCanceled");
                                // Cancel writes info 2 and sets endLoop, so the batch loop ends
                                // without asking for more pages.
                                scanStatusIni.IniWriteValue("status", "info", "2");
                                scanStatusIni.IniWriteValue("status", "copies", imageCount.ToString());
                                endLoop = true;
                                
                                break;

                            #endregion

                            #region user interface closed

                            case AcquireModalState.UserInterfaceClosed:

                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> UserInterfaceClosed");

                                string currentStatus = scanStatusIni.IniReadValue("status", "info");

                                // Closing the UI after a completed scan keeps info 1; any other
                                // earlier status is turned into 2.
                                if (!currentStatus.Equals("1")) // If job is not closed properly
                                {
                                    scanStatusIni.IniWriteValue("status", "info", "2");
                                }

                                break;

                                #endregion

                            #region scan failed

                            case AcquireModalState.ScanFailed:
  
                                Logger.Instance.Log(LogLevel.INFO, "Engine 3 -> ScanFailed");
                                // Failure writes info 3 and stops the batch loop, the same way
                                // cancel does.
                                scanStatusIni.IniWriteValue("status", "info", "3");
                                scanStatusIni.IniWriteValue("status", "copies", imageCount.ToString());
                                endLoop = true;
                                
                                break;

                            #endregion
                        }
                    } while (acquireModalState != AcquireModalState.Inactive);


                    // The prompt appears only when more batches are allowed and nothing set
                    // endLoop during the batch; a Yes answer starts another pass.
                    if (!endLoop)
                    {
                        DialogResult dialogResult = TopMostMessageBox.Show("Would you like to scan more pages?", "TSScan Question", MessageBoxButtons.YesNo);

                        if (dialogResult == DialogResult.No)
                        {
                            endLoop = true;
                        }
                    }
                } while (endLoop == false);
            }
            catch (Exception ex)
            {
                // Any exception in the session is logged with its stack trace, and its message is
                // kept in the status file next to info 3.
                Logger.Instance.Log(LogLevel.ERROR, "Exception while scanning. Message: " + ex.Message + Environment.NewLine + "Stack trace: " + ex.StackTrace);
                scanStatusIni.IniWriteValue("status", "error", ex.Message);
                scanStatusIni.IniWriteValue("status", "info", "3");
            }
            finally
            {
                // Runs on success and on failure. It closes the device before its manager, and
                // each only if it is not already closed.
                if (currentDevice != null && currentDevice.State != DeviceState.Closed)
                {
                    currentDevice.Close();
                }
                if (deviceManager != null && deviceManager.State != DeviceManagerState.Closed)
                {
                    deviceManager.Close();
                }
            }
        }

        /// <summary>
        /// Reports progress only when it passes the threshold, and then raises the threshold by
        /// just 5. For example, with events at 40 then 42, the first reports and moves the
        /// threshold to 5, and the second still reports and moves it to 10, so after a jump several
        /// events in a row are reported.
        /// </summary>
        void CurrentDevice_ImageAcquiringProgress(object sender, ImageAcquiringProgressEventArgs e)
        {
            // The percentage of image data that has transfered from scanner to computer's memory

            int progress = (int)e.Progress;

            if (progress > imageAcquiringProgress)
            {
                imageAcquiringProgress = imageAcquiringProgress + 5;
                TwainConsoleDemo.Functions.ScanningUpdate(e.Progress.ToString());
                // Pumps pending window messages so the UI can refresh while the modal acquisition
                // is running.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Returns product names in the order the device manager enumerates them.
        /// </summary>
        public List<string> GetScannerList()
        {
            List<string> scannerList = new List<string>();

            DeviceManager deviceManager = null;
            try
            {
                deviceManager = new DeviceManager();
                deviceManager.Open();

                DeviceCollection devices = deviceManager.Devices;
                for (int i = 0; i < devices.Count; i++)
                {
                    scannerList.Add(devices[i].Info.ProductName);
                }
            }
            catch (Exception ex)
            {
                // On error, a warning is shown and the names gathered so far are returned,
                // possibly none.
                System.Windows.Forms.MessageBox.Show("Exception while retrieving scanner list. Message: " + ex.Message, "TSScan Client - Engine 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally 
            {
                if (deviceManager != null && deviceManager.State != DeviceManagerState.Closed)
                {
                    deviceManager.Close();
                }
            }

            return scannerList;

        }



        /// <summary>
        /// Returns the current page size first, then every other supported size, each followed by
        /// '!'. For example, current A4 with supported sizes A4 and Letter gives "A4!Letter!". On
        /// error it returns what was built so far, often "".
        /// </summary>
        public string GetScannerPageSizes(string scannerName)
        {
            string response = "";
            
            DeviceManager deviceManager = null;
            Device currentDevice = null;

            try
            {
                deviceManager = new DeviceManager();
                deviceManager.Open();

                if (scannerName.Contains("?"))
                {
                    scannerName = scannerName.Replace("?", "®");
                }

                // There is no fallback to the default device here. An unknown name makes the State
                // access below throw, which ends in the warning box.
                currentDevice = deviceManager.Devices.Find(scannerName);

                if (currentDevice.State == DeviceState.Closed) //If device closed, open
                {
                    currentDevice.Open();
                }

                response = currentDevice.PageSize + "!";
                

                PageSize[] unsorted = currentDevice.GetSupportedPageSizes();

                foreach (PageSize pagesize in unsorted)
                {
                    // The current size was already written first, so it is skipped here to avoid
                    // listing it twice.
                    if (pagesize != currentDevice.PageSize)
                    {
                        response = response + pagesize + "!";
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception retrieving scanner settiong. Message: " + ex.Message, "TSScan Client - Engine 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

                // Closes the device before the manager, each only if it is still open, whether or
                // not the lookup succeeded.
                if (currentDevice != null && currentDevice.State != DeviceState.Closed)
                {
                    currentDevice.Close();
                }

                if (deviceManager != null && deviceManager.State != DeviceManagerState.Closed)
                {
                    deviceManager.Close();
                }                

            }

            return response;
        }

    }
}
