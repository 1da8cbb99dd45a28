/*
 * Command-line entry point that runs one of three INI-driven jobs chosen by the arguments. "scan"
 * copies ScanOptions into a DeviceSettings and hands it to VintasoftBridge.Scan together with a
 * temp file name. "savescanners" writes the detected scanner list to Scanners.ini. "pagesizes"
 * stores the selected scanner's page sizes in Scanners.ini. Both INI files sit under the profile
 * location, and the two listing jobs write status info "0" to ScanStatus.ini when they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TwainConsoleDemo;
using Ini;
using TSScanEngine3;

namespace TSScanEngine_v3
{
    class Program
    {
        static void Main(string[] args)
        {
            //getting command
            bool doscan = false, doscannerlist = false, dogetscannercaps = false, dogetpagesizes = false;
            // Arguments are matched exactly and case-sensitively, and unrecognised ones are
            // ignored. If several are given, the if/else chain below runs only one job, giving
            // scan priority, then savescanners, then pagesizes.
            foreach (string parameter in args)
            {
                if (parameter == "scan")
                    doscan = true;
                else if (parameter == "savescanners")
                    doscannerlist = true;

                else if (parameter == "pagesizes")
                    dogetpagesizes = true;

                else if (parameter == "getcaps")
                    dogetscannercaps = true;
            }
            // The INI file names are appended directly to this string with no separator added.
            string profilelocation = TwainConsoleDemo.Functions.profilelocation("");


            IniFile scanStatusIni = new IniFile(profilelocation +  "ScanStatus.ini");
            IniFile scannersIni = new IniFile(profilelocation  +  "Scanners.ini");
            
           
            VintasoftBridge VFB = new VintasoftBridge();
            //set settings
            if (doscan)
            {
                //reading with IniFile open or reading class
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "ScanOptions: 1");
                TwainConsoleDemo.ScanOptions SO = new TwainConsoleDemo.ScanOptions();
                // Every option is copied field by field from ScanOptions. A setting missed here
                // keeps the DeviceSettings default, such as Resolution 300 or ADF "Flatbed".
                DeviceSettings sd = new DeviceSettings();
                //this "scan" SO process data:
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "ScanOptions: 2");
                sd.ADF = SO.ADF;
                sd.ADFSetup = SO.adfsetup;
                sd.Ask = SO.Ask;
                sd.AutoBrightness = SO.AutoBrightness; 
                sd.AutoCrop = SO.AutoCrop;
                sd.Brightness = SO.Brightness;
                sd.BrightnessSetup = SO.brightnesssetup;
                sd.Color = SO.Color;
                sd.ColorSetup = SO.colorsetup;
                sd.Contrast = SO.Contrast;
                sd.ContrastSetup = SO.contrastsetup;
                sd.DataSourceCompression = SO.DataSourceCompression;
                sd.Compression = SO.Compression;
                sd.PDFCompression = SO.PDFCompressionINI;
                sd.DataSourceNoUI = SO.Datasourcenoui;
                sd.DSAsk = SO.DSAsk;
                sd.Duplex = SO.duplex;
                sd.DuplexSetup = SO.duplexsetup; 
                sd.Format = SO.Format;
                sd.Invert = SO.Invert;
                sd.PageSize = SO.PSize;
                sd.PaperSizeSetup = SO.papersizesetup;
                sd.RegionSetup = SO.regionsetup;
                sd.RegionSetupDriver = SO.regionsetupdriver;
                sd.Resolution = SO.Resolution;
                sd.ResolutionSetup = SO.resolutionsetup;
                sd.ShowUI = SO.ShowUI;
                sd.SkipIfBlank = SO.SkipIfBlank;
                sd.Threshold = SO.Threshold;
                sd.ThresholdSetup = SO.thresholdsetup;
                sd.JpegQuality = SO.Quality;

                // Each region edge is read separately. How the values are interpreted depends on
                // whether RegionSetup or RegionSetupDriver is on.
                sd.regionTop = SO.GetIniScanRegion("top");
                sd.regionBottom = SO.GetIniScanRegion("bottom");
                sd.regionLeft = SO.GetIniScanRegion("left");
                sd.regionRight = SO.GetIniScanRegion("right");
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "ScanOptions: 3");
                // Set from Functions.DSM() before the scan, since DeviceSettings does not compute
                // it itself.
                sd.IsTwain2Compatible = TwainConsoleDemo.Functions.DSM();
                string tempfilename = TwainConsoleDemo.Functions.tempfile("");
                Logging.Logger.Instance.Log(Logging.LogLevel.INFO, "Scan using scanner: " + SO.ScannerName);
                VFB.Scan(SO.ScannerName, sd, tempfilename);
            } 
            else if (doscannerlist)
            {
                //get the scanner list
                List<string> ScannersList = VFB.GetScannerList();
                // Count is rewritten on every pass, so it ends at the number of scanners. The
                // previously chosen Last scanner is kept if it still appears in the new list.
                string last = scannersIni.IniReadValue("Scanners", "Last"); //get last scanner
                bool lastfound = false;
                for (int i = 0; i < ScannersList.Count; i++)
                {
                    //save scanners to file
                    scannersIni.IniWriteValue("Scanners", "Scanner" + i, ScannersList[i]); //write the list of scanners
                    scannersIni.IniWriteValue("Scanners", "Count", (1 + i).ToString());

                    if (!lastfound)
                    {
                        if (ScannersList[i] == last)
                        {
                            lastfound = true;
                        }

                    }
                   
                }
                // Example: list A, B with a stored Last of C gives Last = A and Count = 2. With an
                // empty list, Last becomes an empty string.
                if (!lastfound)
                {
                    if(ScannersList.Count > 0)
                    {
                        scannersIni.IniWriteValue("Scanners", "Last", ScannersList[0]); //write scanner in ini file
                    }
                    else
                    {
                        scannersIni.IniWriteValue("Scanners", "Last", ""); //write scanner in ini file
                    }
                                                                               
                }
                // With an empty list the loop never writes Count, so it is set to 0 here.
                if(ScannersList.Count == 0)
                {
                   
                        scannersIni.IniWriteValue("Scanners", "Count", "0"); // no scanners available
                    
                } 
                scanStatusIni.IniWriteValue("status", "info", "0"); //scanner exists
            }
            else if (dogetpagesizes)
            {
                string scannername = scannersIni.IniReadValue("SelectedScanner", "scanner");
                // Any "?" in the stored name is replaced with "®" before the name is used to query
                // page sizes.
                if (scannername.Contains("?"))
                {
                    scannername = scannername.Replace("?", "®");
                }
                // The returned string is stored unchanged under SelectedScanner/pagesizes.
                string pagesizesstringlist = VFB.GetScannerPageSizes(scannername);
                //save scanners pagesizes
                scannersIni.IniWriteValue("SelectedScanner", "pagesizes", pagesizesstringlist);

                scanStatusIni.IniWriteValue("status", "info", "0"); //scanner exists
            }

        }
    }
}
