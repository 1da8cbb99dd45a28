/*
 * Holds the scan options for one acquisition and applies them to an opened Vintasoft TWAIN Device.
 * Program copies values from ScanOptions into the public fields and properties.
 * InitializeDeviceSettings is then called with the device and, unless the driver UI is shown, sets
 * resolution, page size, threshold, feeder and duplex, pixel type, indicators and scan region, in
 * that order. Each step sits in its own try block, so a capability the device rejects is logged or
 * ignored and the later steps still run. The support checks query the device before anything is
 * written, and IsResolutionSupported may raise the Resolution field to a supported value first.
 * GetTiffCompression and GetPdfImageCompression turn the INI compression strings into encoder
 * enums for the output stage.
 */
using System;
using System.Linq;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;
using System.Drawing;

namespace TSScanEngine3
{
    public class DeviceSettings
    {
        public string Format = "Auto";

        /// <summary>
        /// Resolution starts at 300 and Threshold at 128. A Threshold left at 128 makes
        /// InitializeDeviceSettings skip the threshold step entirely, even in BW mode.
        /// </summary>
        public int Brightness, Contrast, Resolution = 300, Threshold = 128;

        internal int JpegQuality = 100;

        /// <summary>
        /// ShowUI and the ResolutionSetup, PaperSizeSetup, ColorSetup, RegionSetup and
        /// RegionSetupDriver switches steer InitializeDeviceSettings. When one of these Setup flags
        /// is false its capability keeps the driver's value, except colour, which is then forced to
        /// RGB.
        /// </summary>
        public bool Ask, DSAsk, DataSourceNoUI, AutoBrightness, AutoCrop, ShowUI, Invert, SkipIfBlank,
        ADFSetup, BrightnessSetup, ColorSetup, DuplexSetup, ResolutionSetup, PaperSizeSetup, ContrastSetup, RegionSetup, RegionSetupDriver, ThresholdSetup;

        /// <summary>
        /// Filled from Functions.DSM() by Program before the scan starts.
        /// </summary>
        internal bool IsTwain2Compatible;


        /// <summary>
        /// The feeder mode string is compared case-sensitively with "Auto Detect", "Feeder" and
        /// "Flatbed". Any other value leaves the feeder's Enabled state as the device already has
        /// it.
        /// </summary>
        public string ADF = "Flatbed";

        public string DataSourceCompression = "";

        //compression for generation from images temp
        public string Compression { get; internal set; }

        //compression for generation from pdf temp
        public string PDFCompression { get;  internal set; }

        /// <summary>
        /// The requested pixel type. BW also turns on the threshold step, and the pixel type itself
        /// is written only when ColorSetup is true.
        /// </summary>
        public PixelType Color;

        /// <summary>
        /// The page size is applied only when PaperSizeSetup is on, RegionSetup is off and the
        /// device lists the size.
        /// </summary>
        public PageSize PageSize = PageSize.UsLetter;

        public bool Duplex;

        /// <summary>
        /// Region values read from the INI. GetScanRegion treats them as left, top, right and
        /// bottom edges and scales them against the device layout. GetScanRegionDriver passes them
        /// unchanged as X, Y, width and height.
        /// </summary>
        public float regionTop, regionBottom, regionRight, regionLeft;



        /// <summary>
        /// Walks the device's horizontal resolution list in the order returned and stops at the
        /// first entry that equals or exceeds the request. In the second case it also overwrites
        /// the Resolution field, so the caller then sets that higher value. Example: list 75, 150,
        /// 300, 600 with request 200 returns true and sets Resolution to 300. Request 1200 returns
        /// false and leaves Resolution unchanged. Any exception while querying also yields false.
        /// </summary>
        private bool IsResolutionSupported(ref Device device, float resolution)
        {
            bool isSupported = false;
            try
            {
                // get supported resolutions
                float[] supportedResolutions = device.GetSupportedHorizontalResolutions().GetAsFloatArray();
                foreach (float supportedResolution in supportedResolutions)
                {
                    if (supportedResolution == resolution)
                    {
                        isSupported = true;
                        break;
                    }
                    else if (supportedResolution > resolution)
                    {
                        Resolution = (int)supportedResolution;
                        isSupported = true;
                        break;
                    }
               }
            }
            catch (Exception)
            {

            }
            return isSupported;
        }

        /// <summary>
        /// Returns true only if the requested PageSize appears in the device's supported list. A
        /// TwainException from the query counts as unsupported, while any other exception reaches
        /// the caller.
        /// </summary>
        private bool IsPageSizeSupported(ref Device device, PageSize pageSize)
        {
            //store result
            bool isSupported = false;
            try
            {
                //get supported page sizes

                System.Collections.ObjectModel.ReadOnlyCollection<PageSize> supPageSizes = device.GetSupportedPageSizes();
                foreach (PageSize p in supPageSizes)
                {

                    if (p == pageSize)
                    {
                        isSupported = true;
                        break;
                    }
                    //search for coincidence between supported and passed pages sizes


                }
            }
            catch (TwainException)
            {
                isSupported = false;
            }

            //return result
            return isSupported;
        }

        //initialize scanner for changing settings
        internal void InitializeDeviceSettings(ref Device currentDevice)
        {
            // ShowUI is passed to the device first. When it is true the whole capability block is
            // skipped and the driver dialog decides; only DisableAfterAcquire and TransferMode
            // below are still set.
            currentDevice.ShowUI = ShowUI;
            if (!ShowUI)
            {
                
                // The support check can raise the Resolution field before this assignment. The
                // same value is used for both the horizontal and vertical axes.
                if (ResolutionSetup && IsResolutionSupported(ref currentDevice, Resolution))
                {
                    
                    try
                    {
                                
                        currentDevice.Resolution = new Resolution(Resolution, Resolution);
                    }
                    catch (TwainException e)
                    {
                        
                        //use function for logging errors, because some devices can gives exceptions, but can execute program.
                        TwainConsoleDemo.Functions.log(e.Message, "Set Resolution", currentDevice.Info.ProductName, Resolution.ToString());
                    }
                }
                // Page size is skipped when RegionSetup is on, because the region branch further
                // down writes ImageLayout directly.
                if (PaperSizeSetup && !RegionSetup && IsPageSizeSupported(ref currentDevice, PageSize))
                {
                    try
                    {
                        currentDevice.PageSize = PageSize;
                    }
                    catch (TwainException e)
                    {
                        
                        TwainConsoleDemo.Functions.log(e.Message, "Set Page Size", currentDevice.Info.ProductName, PageSize.ToString());
                    }
                }
                

                //set autobiniarize
                if (Color == PixelType.BW && Threshold != 128) // skip if nothing to change
                {
                    // The threshold list is queried only while the device is in the Opened state.
                    // Otherwise, or when the list is null or the query throws, supportedThresholds
                    // stays null and no threshold is written.
                    float[] supportedThresholds = null;
                    try
                    {
                        if(currentDevice.State== DeviceState.Opened)
                        {
                            if(currentDevice.GetSupportedThresholdValues() != null)
                            {
                                supportedThresholds = currentDevice.GetSupportedThresholdValues().GetAsFloatArray();
                            }
                            
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Logger.Instance.Log(Logging.LogLevel.ERROR, "GetSupportedThresholdValues 1 exception, message: " + e.Message);
                        TwainConsoleDemo.Functions.log(e.Message, "GetSupportedThresholdValues", currentDevice.Info.ProductName, PageSize.ToString());
                    }

                    //check threshold capability
                    if (supportedThresholds != null)
                    {
                        // Scales the 0–255 Threshold by the number of supported values divided by
                        // 256. With 256 supported values and Threshold 200 the ratio is 200; with
                        // 128 values it is 100. The result is written only when the device's
                        // current threshold reads non-zero.
                        float ratio = (float)(supportedThresholds.Length) / 256f * Threshold;
                        
                        try
                        {
                            float ct = currentDevice.Threshold;
                            if (currentDevice.Threshold != 0f)
                            {
                                // set autobiniarize
                                currentDevice.Threshold = ratio;
                            }

                        }
                        catch (Exception e)
                        {
                            Logging.Logger.Instance.Log(Logging.LogLevel.ERROR, "GetSupportedThresholdValues 2 exception, message: " + e.Message);
                            TwainConsoleDemo.Functions.log(e.Message, "Get Set Threshold", currentDevice.Info.ProductName, PageSize.ToString());
                        }
                    }
                }


                //configure document feeder
                if (HasFeeder(ref currentDevice))
                {
                    //enable duplex capability
                    if (this.Duplex)
                    {
                        try
                        {
                            // When duplex is requested it is enabled only if the feeder reports a
                            // duplex mode other than None; otherwise duplex is switched off
                            // explicitly.
                            if (currentDevice.DocumentFeeder.DuplexMode != DuplexMode.None)
                            {
                                currentDevice.DocumentFeeder.DuplexEnabled = true;
                            }
                            else
                            {
                                currentDevice.DocumentFeeder.DuplexEnabled = false;
                            }
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Set Get Duplex", currentDevice.Info.ProductName, "");
                        }
                    }
                    else //one sided
                    {
                        try
                        {
                            // One-sided scans always write DuplexEnabled = false rather than
                            // relying on the device's current value.
                            currentDevice.DocumentFeeder.DuplexEnabled = false; // DONT TOUCH
                           
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Set False Duplex", currentDevice.Info.ProductName, "");
                        }
                    }
                    
                    if (ADF.Equals("Auto Detect"))
                    {
                        
                        try
                        {
                            // Auto Detect turns the feeder on only when paper is loaded and the
                            // source is not a WIA device; otherwise the feeder is left as it is.
                            // XferCount -1 asks the TWAIN source to transfer all available pages
                            // instead of a fixed count.
                            if (currentDevice.DocumentFeeder.Loaded && !currentDevice.Info.IsWIA)
                            {
                                currentDevice.DocumentFeeder.Enabled = true;
                                currentDevice.XferCount = -1;
                            }
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Feeder Loaded", currentDevice.Info.ProductName, "");
                        }
                    }else  if (ADF.Equals("Feeder"))
                    {
                        try
                        {
                            // Feeder mode enables the feeder without checking whether paper is
                            // loaded.
                            currentDevice.DocumentFeeder.Enabled = true;
                            currentDevice.XferCount = -1;
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Set Feeder Enabled", currentDevice.Info.ProductName, "");
                        }
                    }
                    else if (ADF.Equals("Flatbed"))
                    {
                        
                        try
                        {
                            currentDevice.DocumentFeeder.Enabled = false;
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Set Feeder Enabled", currentDevice.Info.ProductName, "");
                        }
                    }
                }


                
                // With ColorSetup on, an unsupported Color leaves the device's pixel type
                // untouched. With ColorSetup off, RGB is forced regardless of Color.
                if (ColorSetup)
                {
                    
                    if (IsPixelTypeSupported(ref currentDevice, Color))
                    {
                        try
                        {
                            currentDevice.PixelType = Color;
                        }
                        catch (TwainException e)
                        {
                            TwainConsoleDemo.Functions.log(e.Message, "Set Color Mode", currentDevice.Info.ProductName, Color.ToString());
                        }
                    }
                }
                else
                {
                    try
                    {
                        currentDevice.PixelType = PixelType.RGB;
                    }
                    catch (TwainException e)
                    {
                        TwainConsoleDemo.Functions.log(e.Message, "Set Color Mode", currentDevice.Info.ProductName, Color.ToString());
                    }
                }


                // A failure to hide the indicators is ignored without logging.
                try
                {
                    currentDevice.ShowIndicators = false;
                }
                catch (TwainException)
                {
                }

                 // The region is computed from the device's current ImageLayout, so it scales
                 // against whatever page size is active at this point. Both RegionSetup and
                 // RegionSetupDriver can run, and the later branch overwrites the layout.
                 if (RegionSetup)
                {
                    
                    try
                    {
                        RectangleF scanRegion = GetScanRegion(currentDevice.ImageLayout.Get());
                        currentDevice.ImageLayout.Set(scanRegion);
                    }
                    catch (TwainException e)
                    {
                        TwainConsoleDemo.Functions.log(e.Message, "Set Image Layout", currentDevice.Info.ProductName, "");
                    }
                }
                if (RegionSetupDriver)
                {
               
                    try
                    {
                        // The region fields are passed through without scaling, with regionRight
                        // and regionBottom used as width and height.
                        RectangleF scanRegion = GetScanRegionDriver();
                        currentDevice.ImageLayout.Set(scanRegion.X, scanRegion.Y, scanRegion.Width, scanRegion.Height);
                    }
                    catch (TwainException e)
                    {
                        TwainConsoleDemo.Functions.log(e.Message, "Set Image Layout", currentDevice.Info.ProductName, "");
                    }
                }
            }

            // These two steps run whether or not the UI is shown. The source is disabled after
            // each acquisition and native transfer mode is requested; if the transfer mode is
            // rejected, the error is only logged.
            currentDevice.DisableAfterAcquire = true;
            try
            {
                currentDevice.TransferMode = TransferMode.Native;
            }
            catch (TwainException e)
            {
               
                TwainConsoleDemo.Functions.log(e.Message, "Set TransferMode", currentDevice.Info.ProductName, "");
            }
        }

        //get native tiff compression from ini string
        public TiffCompression GetTiffCompression()
        {
            // Maps the INI string case-sensitively. Both JPG variants give Jpeg, ZIP gives Flate
            // and CCITT4FAX gives Group 4. AUTO and any unrecognised string give Auto.
            TiffCompression ret;
            if (Compression.Equals("JPG"))
                ret = TiffCompression.Jpeg;
            else if (Compression.Equals("JPG(in TIFF)"))
                ret = TiffCompression.Jpeg;
            else if (Compression.Equals("LZW"))
                ret = TiffCompression.Lzw;
            else if (Compression.Equals("NONE"))
                ret = TiffCompression.None;
            else if (Compression.Equals("CCITT4FAX"))
                ret = TiffCompression.CcittGroup4;
            else if (Compression.Equals("ZIP"))
                ret = TiffCompression.Flate;
            else if (Compression.Equals("AUTO"))
                ret = TiffCompression.Auto;
            else
                ret = TiffCompression.Auto;
            return ret;
        }

        //get native pdf compression from ini string
        public PdfImageCompression GetPdfImageCompression()
        {
            // Same mapping as GetTiffCompression, but driven by PDFCompression and returning the
            // PDF encoder's enum.
            PdfImageCompression ret;
            if (PDFCompression.Equals("JPG"))
                ret = PdfImageCompression.Jpeg;
            else if (PDFCompression.Equals("JPG(in TIFF)"))
                ret = PdfImageCompression.Jpeg;
            else if (PDFCompression.Equals("LZW"))
                ret = PdfImageCompression.Lzw;
            else if (PDFCompression.Equals("NONE"))
                ret = PdfImageCompression.None;
            else if (PDFCompression.Equals("CCITT4FAX"))
                ret = PdfImageCompression.CcittGroup4;
            else if (PDFCompression.Equals("ZIP"))
                ret = PdfImageCompression.Flate;
            else if (PDFCompression.Equals("AUTO"))
                ret = PdfImageCompression.Auto;
            else
                ret = PdfImageCompression.Auto;
            return ret;
        }

        //get region for scan
        private RectangleF GetScanRegionDriver()
        {
            //return given region for cap setReg Driver

            return new RectangleF(regionLeft , regionTop, regionRight , regionBottom);
        }

        //get region of interest for scan
        private RectangleF GetScanRegion(RectangleF layout)
        {
          
                //calculate region for scan according to region on screen and scanner format
            try
            {
                // Each horizontal edge is divided by 216/layout.Right and each vertical edge by
                // 279/layout.Bottom. Example: layout.Right 21.6 gives rights 10, so regionLeft 54
                // becomes left 5.4. Likewise layout.Bottom 27.9 gives bottoms 10, so regionBottom
                // 140 becomes bottom 14. FromLTRB then treats right and bottom as edges, not
                // sizes.
                float left= 0, top = 0, bottom = 0, right = 0;

                // A4 0.00 0.00 21.0 29.7
                // Letter 0 0 21.59 27.94
                // Legal 0 0 21.59 35.56
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "GetScanRegion -> layout.Left: " + layout.Left + ", layout.Top: "+ layout.Top + ", layout.Right: " + layout.Right + ", layout.Bottom: "+ layout.Bottom);
                float rights = 216 / layout.Right;
                float bottoms = 279 / layout.Bottom;
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "GetScanRegion -> rights: " + rights +", bottoms: "+ bottoms);
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "GetScanRegion -> regionLeft: " + regionLeft + ", regionTop: " + regionTop + ", regionRight: " + regionRight + ", regionBottom: " + regionBottom);
                left = regionLeft / rights;
                top = regionTop / bottoms;
                right = regionRight / rights;
                bottom = regionBottom / bottoms;

                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "GetScanRegion -> left: " + left + ", top: " + top + ", right: " + right + ", bottom: " + bottom);

                return RectangleF.FromLTRB(left, top, right, bottom);
            }
            catch (Exception)
            {
                
            }
            // Any exception during the computation returns an empty rectangle, which the caller
            // still passes to ImageLayout.Set.
            return new RectangleF(0f, 0f, 0f, 0f);
        }

        //check whether device can provide information for specified pixel type
        private bool IsPixelTypeSupported(ref Device currentDevice, PixelType color)
        {
            // Returns true only if the device lists exactly this pixel type. A TwainException
            // during enumeration counts as unsupported.
            bool isSupported = false;
            try
            {
                //check pixel type
                foreach (PixelType pt in currentDevice.GetSupportedPixelTypes())
                    if (pt == color)
                    {
                        isSupported = true;
                        break;
                    }
            }
            catch (TwainException) { }
            return isSupported;
        }

        //check whether scanner has feeder
        private bool HasFeeder(ref Device currentDevice)
        {
            // A TwainException while reading HasFeeder is logged and treated as no feeder, which
            // skips all duplex and feeder configuration in the caller.
            try
            {
                return currentDevice.HasFeeder;
            }
            catch (TwainException e)
            {
                TwainConsoleDemo.Functions.log(e.Message, "Feeder Present", currentDevice.Info.ProductName, PageSize.ToString());
            }
            return false;
        }
    }
}
