/*
 * Loads one snapshot of the user's scan settings from the "scanoptions" section of ScanOptions.ini
 * in the profile folder and exposes them as read-only properties. The constructor turns each raw
 * string into typed values, often twice: once for the library's PixelType and PageSize enums and
 * once as integer EZ codes. It raises a matching *setup flag when a key is present and recognised,
 * so callers can tell configured values from defaults. The region methods reread the
 * left/top/right/bottom keys on demand instead of during construction. All keyword comparisons are
 * exact and case-sensitive, and unrecognised values leave the field defaults in place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ini;
using System.Globalization;
namespace TwainConsoleDemo
{
    class ScanOptions
    {
        string _compression = "";
        string _PDFcompression = "";
        /// <summary>
        /// Defaults like this survive only when a key is missing or unrecognised. Fields filled by
        /// TryParse are explicitly reset after a failed parse, because TryParse writes 0 on
        /// failure.
        /// </summary>
        int _Quality = 60;
        RectangleF _ScanRegion;
        Vintasoft.Twain.PageSize _PSize = Vintasoft.Twain.PageSize.USLETTER;
        int _EZTiffCompression = 100;

        Boolean _Datasourcenoui;
        Boolean _Logging;

        //local variables from INI

        Boolean _Scan;
        public bool adfsetup;
        public bool colorsetup;
        public bool duplexsetup;
        /// <summary>
        /// _Resolution is static, so every instance shares it and the most recent construction
        /// wins.
        /// </summary>
        public bool resolutionsetup; public static int _Resolution = 300;
        public bool papersizesetup;
        public bool brightnesssetup;
        public bool contrastsetup;
        public bool regionsetup;
        public bool regionsetupdriver;
        public bool thresholdsetup;

        string _ScannerName = ""; 
        string _ADF = "Flatbed";
        string _Filename = "";
        string _Format = "Auto";
        Boolean _Ask;
        Boolean _DSAsk;
        Boolean _OCR;
        int _Threshold = 128;
        string _DataSourceCompression;

        int _Brightness = 0;

        int _EZBrightness = 0;
        int _EZContrast = 0;
        int _EZPageSize = 0;
        int _Contrast = 0;
        Boolean _Progress;
         public Boolean _Deskew;        
        public Boolean _Crop;
        public Boolean _Invert;
        /// <summary>
        /// _Color and _EZColor are set together in the constructor: Black/White maps to 0, Mono to
        /// 1 and Color to 2. With no match, the pair stays at BlackAndWhite and 1.
        /// </summary>
        Vintasoft.Twain.PixelType _Color = Vintasoft.Twain.PixelType.BlackAndWhite;
        int _EZColor = 1;
        Boolean _ShowUI;
        Boolean _SkipIfBlank;

        Boolean _duplex = false;

        Boolean _AutoBrightness;
        Boolean _AutoCrop;
       
       
        

        /// <summary>
        /// Kept after construction because the region methods read coordinates from it later.
        /// </summary>
        private Ini.IniFile ini;
        public ScanOptions()
        {

            //get locations

            String cSidDirPath = Functions.profilelocation("");

            //create objects

            ini = new Ini.IniFile(cSidDirPath + "ScanOptions.ini");

            string scansetting1 = ini.IniReadValue("scanoptions", "scan");
            // Only the exact lowercase text "true" enables this; "True" or "1" leave it false.
            if (scansetting1 == "true")
            {
                _Scan = true;

            }


            //Adf
            string ADF = ini.IniReadValue("scanoptions", "adf");
            // Any non-empty value is taken as-is, with no check against known feeder names. An
            // empty value keeps "Flatbed".
            if (ADF != "")
            {
                _ADF = ADF;
                adfsetup = true;
            }
            //color

            string color = ini.IniReadValue("scanoptions", "color");

            if (color == "Black/White")
            {
                _Color = Vintasoft.Twain.PixelType.BlackAndWhite;
                _EZColor = 0;
                colorsetup = true;
            }
            else if (color == "Color")
            {              
                _Color = Vintasoft.Twain.PixelType.Rgb;
                _EZColor = 2;
                colorsetup = true;
            }
            else if (color == "Mono")
            {
                _EZColor = 1;
                _Color = Vintasoft.Twain.PixelType.Gray8;
                colorsetup = true;
            }


            //duplex

            string duplex = ini.IniReadValue("scanoptions", "duplex");

            if (duplex == "duplex")
            {
                _duplex = true;
                duplexsetup = true;
            }


            //Resolution

            string resolution = ini.IniReadValue("scanoptions", "resolution");

            // On failure TryParse has already written 0 into the shared static, which is why the
            // else branch restores 300.
            Boolean resolutioncheck = Int32.TryParse(resolution, out _Resolution);
            if (resolutioncheck)
            {

                resolutionsetup = true;

            }
            else
            {
                resolutionsetup = false;
                _Resolution = 300;
            }


            _ScannerName = ini.IniReadValue("scanoptions", "scanner");


            string Size = ini.IniReadValue("scanoptions", "size");

            //Quality
            string Quality = ini.IniReadValue("scanoptions", "quality");

            Boolean Qualitycheck = Int32.TryParse(Quality, out _Quality);

            // A failed parse leaves 0 in _Quality, so 60 is restored; any parsed integer is kept
            // without a range check.
            if (!Qualitycheck)
            {

                _Quality = 60;

            }




            string local = ini.IniReadValue("scanoptions", "localdialog");
            // Only the exact keyword "UIShow" turns the driver UI on; the progress flag below
            // works the same way with "ProgressShow".
            if (local == "UIShow")
            {


                _ShowUI = true;
            }



            string statusprogress = ini.IniReadValue("scanoptions", "progress");
            if (statusprogress == "ProgressShow")
            {

                
                _Progress = true;
            }



            string resultfile= ini.IniReadValue("scanoptions", "format");



            // An empty value, which is also what a missing key returns, maps to "Auto". Any other
            // text is passed through unchecked.
            if(resultfile=="")
            {
                _Format = "Auto";
            }
            else
            {

                _Format = resultfile;
            }



            string compress = ini.IniReadValue("scanoptions", "compression");

          
            // Compression, filename and scanner name are stored as raw strings, so an empty value
            // stays empty.
            _compression = compress;

            string Filename = ini.IniReadValue("scanoptions", "filename");
            _Filename = Filename;


            string Brightness = ini.IniReadValue("scanoptions", "brightness");

            Boolean Brightnesscheck = Int32.TryParse(Brightness, out _Brightness);
            if (!Brightnesscheck)
            {

                _Brightness = 0;


            }
            else
            {

                // A stored value B yields two scales: EZ = B*10 - 1000 and plain = B - 100. For B
                // = 150 that gives 500 and 50. B = 100 maps both to 0, which matches the values
                // used when the key is absent.
                _EZBrightness = (_Brightness * 10) - 1000;

                _Brightness = _Brightness - 100;



                brightnesssetup = true;
               
                

            }

            string threshold = ini.IniReadValue("scanoptions", "threshold");

            // Any integer is accepted unchanged. A failed parse leaves 0 in _Threshold, so it is
            // reset to 128.
            Boolean thresholdcheck = Int32.TryParse(threshold, out _Threshold);
            if (!thresholdcheck)
            {

                _Threshold = 128;


            }
            else
            {

                thresholdsetup = true;



            }

            string Contrast = ini.IniReadValue("scanoptions", "contrast");

            Boolean contrastcheck = Int32.TryParse(Contrast, out _Contrast);
            if (!contrastcheck)
            {

                _Contrast = 0;


            }
            else
            {

                // Uses the same mapping as brightness: a stored 80 gives EZ -200 and plain -20.
                _EZContrast = (_Contrast * 10) - 1000;
                
                _Contrast = _Contrast - 100;



                contrastsetup = true;
               
                
            }



            string papersize = ini.IniReadValue("scanoptions", "size");

            // CheckPageSize sets papersizesetup true on an enum-name match; the EZ mapping that
            // follows only ever clears it, and only for the same two keywords.
            CheckPageSize(papersize);

            //converting pagesize for EZTwain
            
            _EZPageSize = EZCheckPageSize(papersize);










            //PDFCompression
            string PDFcompressionstring = ini.IniReadValue("scanoptions", "PDFCompression");
            // Kept as raw text; interpreting it is left to the property's readers.
            _PDFcompression = PDFcompressionstring;



            //Ask
            string Ask = ini.IniReadValue("scanoptions", "ask");
            // Each flag from here on is enabled only by its own exact keyword, such as "ask",
            // "OCR", "deskew", "crop" or "invert", and stays false for any other text.
            if (Ask == "ask")
            {
                _Ask = true;
            }


            //DSAsk
            string DSAsk = ini.IniReadValue("scanoptions", "DSAsk");
            if (DSAsk == "ask")
            {
                _DSAsk = true;
            }




            //OCR
            string OCR = ini.IniReadValue("scanoptions", "OCR");
            if (OCR == "OCR")
            {
                _OCR = true;
            }




            //Deskew
            string Deskew = ini.IniReadValue("scanoptions", "deskew");
            if (Deskew == "deskew")
            {
                _Deskew = true;

            }



            //Crop
            string Crop = ini.IniReadValue("scanoptions", "crop");
            if (Crop == "crop")
            {
                _Crop = true;
               
            }



            //Invert
            string Invert = ini.IniReadValue("scanoptions", "invert");
            if (Invert == "invert")
            {
                _Invert = true;

            }


            //autobrightness
            string AutoBrightness = ini.IniReadValue("scanoptions", "autobright");
            if (AutoBrightness == "autobright")
            {
                _AutoBrightness = true;

            }




            // setting region

            string setRegion = ini.IniReadValue("scanoptions", "region");
            // Only the flags are set here; the coordinates themselves are read later by
            // GetScanRegion, GetIniScanRegion or GetScanregionDriver.
            if (setRegion == "true")
            {
                regionsetup = true;


            }



            //driver setting region

            string setRegionDriver = ini.IniReadValue("scanoptions", "regiondriver");
            if (setRegionDriver == "true")
            {
                regionsetupdriver = true;


            }

            


            //setting manual compression

            _DataSourceCompression = ini.IniReadValue("scanoptions", "DataSourceCompression");



            string NoUI = ini.IniReadValue("scanoptions", "datasourcenoui");
            // Requires the exact lowercase "true", like the scan and region flags.
            if (NoUI == "true")
            {
                _Datasourcenoui = true;


            }






            string logging = ini.IniReadValue("scanoptions", "logging");
            if (logging == "logging")
            {
                _Logging = true;

            }

            //EZ Twain Settings
            string SkipIfBlank = ini.IniReadValue("scanoptions", "skipifblank");
            // The keyword here is "skip", not the key name "skipifblank".
            if (SkipIfBlank == "skip")
            {
                _SkipIfBlank = true;
            }












        }


        public RectangleF ScanRegion
        {
            get
            {
                return _ScanRegion;
            }
        }

        public Boolean Datasourcenoui
        {
            get
            {
                return _Datasourcenoui;
            }
        }



        public Boolean Logging
        {
            get
            {
                return _Logging;
            }
        }



        public Boolean Scan
        {
            get
            {
                return _Scan;
            }
        }

        public Boolean Ask
        {
            get
            {
                return _Ask;
            }
        }



        public Boolean DSAsk
        {
            get
            {
                return _DSAsk;
            }
        }

        public Boolean OCR
        {
            get
            {
                return _OCR;
            }
        }


        public int Quality
        {

            get
            {

                return _Quality;


            }
        }

        public string DataSourceCompression
        {

            get
            {

                return _DataSourceCompression;


            }
        }


        public Vintasoft.Twain.PageSize PSize
        {
            get
            {
                return _PSize;
            }
        }

  

            

        public int EZTiffCompression
        {
            get
            {
                return _EZTiffCompression;
            }
        }



        /// <summary>
        /// Returns the shared static value, which reflects the last ScanOptions constructed.
        /// </summary>
        public int Resolution
        {
            get
            {
                return _Resolution;
            }
        }


        public string ScannerName
        {
            get
            {
                return _ScannerName;
            }
        }

        public string ADF
        {
            get
            {
                return _ADF;
            }
        }

        public string Filename
        {
            get
            {
                return _Filename;


            }

        }
        public string Format
        {
            get
            {
                return _Format;


            }

        }


        /// <summary>
        /// Already shifted by -100 in the constructor; EZBrightness holds the other scale.
        /// </summary>
        public int Brightness
        {
            get
            {
                return _Brightness;

            }
        }

        public int EZBrightness
        {
            get
            {
                return _EZBrightness;

            }
        }

        public int EZContrast
        {
            get
            {
                return _EZContrast;

            }

        }


        public int EZPageSize
        {
            get
            {
                return _EZPageSize;

            }

        }
        
      
        public Vintasoft.Twain.PixelType Color
        {
            get
            {
                return _Color;
            }

        }

        public int EZColor
        {
            get
            {
                return _EZColor;
            }

        }

        public int Threshold
        {
            get
            {
                return _Threshold;
            }
        }


        public int Contrast
        {

            get
            {
                return _Contrast;
            }
        }


        public Boolean Progress
        {

            get
            {
                return _Progress;
            }
        }

        public Boolean Deskew
        {

            get
            {
                return _Deskew;
            }
        }

        public Boolean Crop
        {

            get
            {
                return _Crop;


            }

        }


        public Boolean Invert
        {
            get
            {
                return _Invert;

            }

        }



        public Boolean ShowUI
        {
            get
            {
                return _ShowUI;


            }

        }


        public Boolean SkipIfBlank
        {

            get
            {
                return _SkipIfBlank;


            }

        }

        public Boolean duplex
        {
            get
            {
                return _duplex;
            }

        }

        public Boolean AutoBrightness
        {
            get
            {
                return _AutoBrightness;
            }

        }

        public Boolean AutoCrop
        {
            get
            {
                return _AutoCrop;
            }

        }





        public string Compression
        {

            get
            {

                return _compression;


            }

        }



        public string PDFCompressionINI
        {

            get
            {

                return _PDFcompression;


            }

        }

        /// <summary>
        /// The keyword checks sit inside the loop, so "Automatic" and "Auto Crop" exit on the first
        /// iteration. Otherwise the text must equal an enum member name exactly, such as "A4". No
        /// match leaves _PSize at USLETTER and papersizesetup unchanged.
        /// </summary>
        private void CheckPageSize(string pagesize)
        {


            foreach (Vintasoft.Twain.PageSize val in Enum.GetValues(typeof(Vintasoft.Twain.PageSize)))
            {

                if (pagesize == "Automatic")
                {
                    papersizesetup = false;

                    break;
                }

                if (pagesize == "Auto Crop")
                {
                    papersizesetup = false;
                    _AutoCrop = true;
                    break;
                }

                if (pagesize == val.ToString())
                {
                    _PSize = val;
                    papersizesetup = true;
                    break;
                }


            }

        }

        /// <summary>
        /// Maps a page-size name to its integer EZ code; "None" and any name not listed give 0.
        /// "Automatic" and "Auto Crop" repeat CheckPageSize's flag changes and then fall through to
        /// the final return of 0.
        /// </summary>
        private int EZCheckPageSize(string pagesize)
        {


             if (pagesize == "Automatic")
            {
                papersizesetup = false;

                
            }

            if (pagesize == "Auto Crop")
            {
                papersizesetup = false;
                _AutoCrop = true;
                
            }


            if (pagesize == "None")
            {

                return 0;
            }
            


            if (pagesize == "USLEGAL")
            {

                return 4;


            }



            if (pagesize == "USLETTER")
            {

                return 3;


            }



            if (pagesize == "A0")
            {

                return 19;


            }


            if (pagesize == "A1")
            {

                return 20;


            }


            if (pagesize == "A2")
            {

                return 21;


            }



            if (pagesize == "A3")
            {

                return 11;


            }


            if (pagesize == "A4")
            {

                return 1;


            }


            if (pagesize == "A5")
            {

                return 5;


            }



            if (pagesize == "A6")
            {

                return 13;


            }


            if (pagesize == "A7")
            {

                return 22;


            }

            if (pagesize == "A8")
            {

                return 23;


            }
            if (pagesize == "BUSINESSCARD")
            {

                return 53;


            }

            if (pagesize == "USSTATEMENT")
            {

                return 52;


            }

            return 0;



        }




        /// <summary>
        /// Uses the coordinates as stored: left and top become X and Y, and right and bottom are
        /// used directly as width and height. Empty or non-numeric values make float.Parse throw,
        /// and nothing here catches it.
        /// </summary>
        public RectangleF GetScanregionDriver()
        {
            // Dots become commas, and the nl-NL culture, which uses a comma as the decimal
            // separator, parses them. As a result, both "12.5" and "12,5" read as 12.5 whatever
            // the machine's culture. Only the first five characters are kept, so "12.3456" becomes
            // "12,34".
            string Left = ini.IniReadValue("scanoptions", "left").Replace(".", ",");

            if (Left.Length > 5)
            {
                Left = Left.Substring(0, 5);

            }


            string Top = ini.IniReadValue("scanoptions", "top").Replace(".", ",");

            if (Top.Length > 5)
            {
                Top = Top.Substring(0, 5);

            }
            string Right = ini.IniReadValue("scanoptions", "right").Replace(".", ",");
            if (Right.Length > 5)
            {
                Right = Right.Substring(0, 5);

            }
            string Bottom = ini.IniReadValue("scanoptions", "bottom").Replace(".", ",");

            if (Bottom.Length > 5)
            {
                Bottom = Bottom.Substring(0, 5);

            }
            float x = float.Parse(Left, new CultureInfo("nl-NL").NumberFormat);
            float y = float.Parse(Top, new CultureInfo("nl-NL").NumberFormat);
            float width = float.Parse(Right, new CultureInfo("nl-NL").NumberFormat);
            float height = float.Parse(Bottom, new CultureInfo("nl-NL").NumberFormat);

            return new RectangleF(x, y, width, height);
        }


        /// <summary>
        /// Reads one coordinate by name, with the same dot-to-comma and five-character treatment.
        /// An empty value returns 0, and a name other than top, bottom, left or right also returns
        /// 0. Non-numeric text still throws.
        /// </summary>
        public float GetIniScanRegion(string position)
        {
            switch (position)
            {

                case "top":
                    string Top = ini.IniReadValue("scanoptions", "top").Replace(".", ",");

                    if (Top.Length > 5)
                    {
                        Top = Top.Substring(0, 5);

                    }



                    if (Top.Length == 0)
                    {

                        return 0;
                    }
                    else
                    {
                        return float.Parse(Top, new CultureInfo("nl-NL").NumberFormat);
                    }





                case "bottom":
                    string Bottom = ini.IniReadValue("scanoptions", "bottom").Replace(".", ",");

                    if (Bottom.Length > 5)
                    {
                        Bottom = Bottom.Substring(0, 5);

                    }

                    if (Bottom.Length == 0)
                    {

                        return 0;
                    }
                    else
                    {
                        return float.Parse(Bottom, new CultureInfo("nl-NL").NumberFormat);
                    }

                case "left":
                    string Left = ini.IniReadValue("scanoptions", "left").Replace(".", ",");

                    if (Left.Length > 5)
                    {
                        Left = Left.Substring(0, 5);

                    }

                    if (Left.Length == 0)
                    {

                        return 0;
                    }
                    else
                    {
                        return float.Parse(Left, new CultureInfo("nl-NL").NumberFormat);
                    }






                case "right":
                    string Right = ini.IniReadValue("scanoptions", "right").Replace(".", ",");

                    if (Right.Length > 5)
                    {
                        Right = Right.Substring(0, 5);

                    }
                    if (Right.Length == 0)
                    {

                        return 0;
                    }
                    else
                    {
                        return float.Parse(Right, new CultureInfo("nl-NL").NumberFormat);
                    }



            }

            return 0;
        }



        /// <summary>
        /// Converts the stored coordinates into the layout's units, treating them as spanning a 216
        /// x 279 letter page. The divisors are 216/layout.Right and 279/layout.Bottom. With
        /// layout.Right = 100, a stored left of 21.6 becomes 21.6 / 2.16 = 10. FromLTRB treats
        /// right and bottom as edges, not sizes.
        /// </summary>
        public RectangleF GetScanRegion(RectangleF layout)
        {

          

            try
            {
                float left = 0;
                float top = 0;
                float bottom = 0;
                float right = 0;
                
                    string Left = ini.IniReadValue("scanoptions", "left").Replace(".", ",");

                    if (Left.Length > 5)
                    {
                        Left = Left.Substring(0, 5);

                    }


                    string Top = ini.IniReadValue("scanoptions", "top").Replace(".", ",");

                    if (Top.Length > 5)
                    {
                        Top = Top.Substring(0, 5);

                    }
                    string Right = ini.IniReadValue("scanoptions", "right").Replace(".", ",");
                    if (Right.Length > 5)
                    {
                        Right = Right.Substring(0, 5);

                    }
                    string Bottom = ini.IniReadValue("scanoptions", "bottom").Replace(".", ",");

                    if (Bottom.Length > 5)
                    {
                        Bottom = Bottom.Substring(0, 5);

                    }

                //letter 216 mm x 279 mm (8.5 x 11 inches) 





                float width = 216 / layout.Right;
                // A zero layout.Right or layout.Bottom gives an infinite divisor and therefore
                // zero coordinates, not an exception, because float division does not throw.
                float height = 279 / layout.Bottom;




                left = float.Parse(Left, new CultureInfo("nl-NL").NumberFormat)/width ;
                top = float.Parse(Top, new CultureInfo("nl-NL").NumberFormat) / height;
                right = float.Parse(Right, new CultureInfo("nl-NL").NumberFormat) / width ;
                bottom = float.Parse(Bottom, new CultureInfo("nl-NL").NumberFormat) / height;


                return RectangleF.FromLTRB(left, top, right, bottom);

            }
            catch (Exception ex)
            {

                // Any parse failure, including an empty coordinate, is written to the profile text
                // log and produces an all-zero rectangle.
                Functions.log(ex.Message,"Scan region Calc",ScannerName,"");
                return new RectangleF(0, 0, 0, 0);
            }


           
        }


     
    }
}
