/*
 * Static helpers for the scanning console. They build temp and install paths, read the engine and
 * data-source-manager choices from the current user's registry, share progress and cancel keys
 * through the registry, probe whether a file is locked and append plain-text error records. Each
 * method opens and closes its own registry key or file, so no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;



namespace TwainConsoleDemo
{
    class Functions
    {


        /// <summary>
        /// Returns %TEMP%\tsscan\&lt;8 random chars&gt;\file and makes sure that folder exists, but
        /// does not create the file. GetRandomFileName yields an 8.3 name such as "abcdefgh.ijk",
        /// and Remove keeps only its first eight characters, so each call gets a fresh subfolder.
        /// </summary>
        public static string tempfile(String file)
        {

            string filer = System.IO.Path.GetRandomFileName();

            string tempname = filer.Remove((8), (filer.Length - (8)));


       

            // GetTempPath ends with a separator, so plain concatenation forms a valid folder path.
            string tempfilepath = System.IO.Path.Combine(System.IO.Path.GetTempPath() + "tsscan\\" + tempname, file);

            // Creation failures are swallowed, and the path is returned even when the folder could
            // not be made.
            try
            {

                if (System.IO.Directory.Exists(System.IO.Path.GetTempPath() + "tsscan\\" + tempname))
                {
                 
                }
                else
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "tsscan\\" + tempname);

                }
            }
            catch (Exception ex)
            {

            }

            return tempfilepath;
        }

        /// <summary>
        /// ProgramFiles(x86) is set only on 64-bit Windows, so its absence selects the regular
        /// Program Files folder.
        /// </summary>
        public static string installdir(String file)
        {




            string appPath = "";


            String installdirectory = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");

            if (installdirectory == null)
            {

                appPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\QuaroRio\\" + "TSScan\\" + file;

            }

            else
            {

                appPath = installdirectory + "\\QuaroRio\\" + "TSScan\\" + file;



            }

            return appPath;
        }

        /// <summary>
        /// Returns "V3.0" or "V2.5" only when the registry holds exactly that text. A missing key,
        /// a missing value or any other text gives "V2.0".
        /// </summary>
        public static string GetScanEngine()
        {


            RegistryKey loggerregistry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan", true);


            if (loggerregistry == null)
            {
                return "V2.0";

            }

            if ((string)loggerregistry.GetValue("ScanEngine") == null)
            {
                loggerregistry.Close();
                return "V2.0";

            }


            String engine = (string)loggerregistry.GetValue("ScanEngine");
            loggerregistry.Close();

            if (engine == "V3.0")
            {



                return "V3.0";

            }

            if (engine == "V2.5")
            {

                return "V2.5";

            }



            return "V2.0";

        }




        /// <summary>
        /// Every argument yields the same roaming AppData\TSScan\ folder. The path ends in a
        /// backslash, so callers append file names directly.
        /// </summary>
        public static string profilelocation(String foldertype)
        {

            String cSidDirPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            



            string folderuse = cSidDirPath + "\\TSScan\\";


            if (foldertype == "root")
            {

                folderuse = cSidDirPath + "\\TSScan\\";



            }

            return folderuse;
        }


        /// <summary>
        /// Returns true when the file is marked read-only or cannot be opened exclusively. It also
        /// returns true when the file is missing, because File.GetAttributes then throws
        /// FileNotFoundException, which is an IOException. FileShare.None fails while another
        /// handle is open. On an empty file ReadByte returns -1 without throwing, so the file
        /// counts as free.
        /// </summary>
        public static bool isFileOpenOrReadOnly(String file)
        {



            try
            {

                if ((File.GetAttributes(file) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(file, FileMode.OpenOrCreate, System.IO.FileAccess.Read, System.IO.FileShare.None))
                    {
                        try
                        {
                            stream.ReadByte();


                            return false;



                        }
                        catch (IOException exc)
                        {
                            return true;

                        } //file open or read/only

                        finally
                        {
                            stream.Close();
                            stream.Dispose();

                        }
                    }
                }
                else
                {
                    return true;


                }

            }
            catch (IOException exc)
            {
                //file is Read-Only or something
                return true;

            }
        }

        /// <summary>
        /// Overwrites the single progress value under the TwainProgress subkey, creating that
        /// subkey first when it is absent.
        /// </summary>
        public static  void ScanningUpdate(string progress)
        {
            RegistryKey registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan\\TwainProgress", true);

            if (registry == null)
            {
                registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\QuaroRio\\TSScan\\TwainProgress");

            }
            registry.SetValue("progress", progress);
            registry.Close();
        }

       /// <summary>
       /// Ensures that both the TwainCancel and TwainProgress subkeys exist under the current user.
       /// No values are written here.
       /// </summary>
       public static  void CreateRegistry()
        {

            RegistryKey registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan\\TwainCancel", true);

            if (registry == null)
            {
                registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\QuaroRio\\TSScan\\TwainCancel");

            }
            

            //progress

            RegistryKey registryprogress = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan\\TwainProgress", true);

            if (registryprogress == null)
            {
                registryprogress = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\QuaroRio\\TSScan\\TwainProgress");

            }
            registry.Close();
            registryprogress.Close();






        }



        /// <summary>
        /// Appends a four-line record to TSScanLog.txt in the profile folder: timestamp, scanner,
        /// function and message. The append flag creates the file if needed, but a missing TSScan
        /// folder makes the constructor throw, and nothing here catches it.
        /// </summary>
        public static void log(string errormessage, string type, string scanner,string other)
        {

            string location = Functions.profilelocation("") + "TSScanLog.txt";


            StreamWriter logger;

          

            logger = new StreamWriter(location, true);

            logger.WriteLine(DateTime.Now);
            logger.WriteLine("ScannerName=" + scanner);
            logger.WriteLine("Function=" + type);
            logger.WriteLine("Error Message=" + errormessage);

            logger.Close();



        }

        /// <summary>
        /// Returns true only when the DSM value is exactly "TWAIN2 DSM"; a missing key or value
        /// gives false. The using block closes the key on both return paths.
        /// </summary>
        public static bool DSM()
        {
            RegistryKey registryDSM = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan", true);

            if (registryDSM == null)
            {

                return false;
            }


            using (registryDSM)
            if ((string)registryDSM.GetValue("DSM") == "TWAIN2 DSM")
            {


                return true;


            }


            return false;
        }










    }






}
