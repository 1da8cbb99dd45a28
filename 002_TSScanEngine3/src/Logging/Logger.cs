/*
 * Writes per-user, size-rotated log lines, gated by a registry switch and by a minimum level read
 * from an INI file. The lazily created singleton loads LoggerSetting.ini once in its constructor,
 * writing defaults when the file is missing. The static fields then hold the level, file count and
 * size limit for every later call. Each Log call re-reads the registry switch, compares levels and
 * asks GetLogFileName for a target file, which walks the numbered files and deletes the oldest
 * once all are full. Failures in setup, configuration and writing are printed to the console and
 * swallowed rather than thrown.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Principal;
using Ini;
using System.Diagnostics;

namespace Logging
{

    class Logger
    {
        /// <summary>
        /// Created on first access to Instance and never reset afterwards, so it lives as long as
        /// the process.
        /// </summary>
        private static Logger instance;
        /// <summary>
        /// These defaults stay in effect when the settings file is missing or a value fails to
        /// parse. They are also the values written into a newly created settings file.
        /// </summary>
        private static LogLevel ConfiguredLogLevel = LogLevel.INFO;
        private static int MaxLogFiles = 3;
        /// <summary>
        /// Measured in MiB, because GetLogFileName compares the file length with MaxFileSize *
        /// 1048576; the default of 1 means 1,048,576 bytes.
        /// </summary>
        private static ulong MaxFileSize = 1;

        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }

        private Logger()
        {

            // Configuration errors never escape the constructor, so Instance still returns a
            // usable logger when the settings file is unreadable.
            try
            {
                    LoadConfiguration();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Returns the client folder under roaming AppData and creates it on first use, so the
        /// settings file and the logs folder can be placed inside it.
        /// </summary>
        string GetAppDataDirectory()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);


            string TSScanClientDir = appData + "\\TSScan Client";

            if (!Directory.Exists(TSScanClientDir))
            {
                Directory.CreateDirectory(TSScanClientDir);


            }






            return TSScanClientDir;
        }

        string GetLoggerDirectory()
        {

            string TSScanClientDir = GetAppDataDirectory();
            string LogsDirectory = TSScanClientDir + "\\logs";
            if (!Directory.Exists(LogsDirectory))
            {
                Directory.CreateDirectory(LogsDirectory);

            }

            return LogsDirectory;
        }

        /// <summary>
        /// Picks the file to append to. For user DOMAIN\bob with MaxLogFiles 3, it tries
        /// DOMAIN.bob-0.log, -1 and -2 in order and takes the first that is missing or under the
        /// size limit. If all three are full, the oldest of the user's files is deleted and its
        /// path is returned, so Log recreates it empty.
        /// </summary>
        public string GetLogFileName()
        {
            string LogsDirectory = GetLoggerDirectory();

            //To support multiple user,
            //We must store the log per user
            string UserName = WindowsIdentity.GetCurrent().Name;
            UserName = UserName.Replace("\\", ".");

            // This value is the result when MaxLogFiles is zero or negative and the loop body
            // never runs.
            string LogFileName = LogsDirectory + "\\" + UserName + "-" + 0 + ".log";



            for (int i = 0; i < MaxLogFiles; i++)
            {
                //To keep the log folder clean, We must 
                //limit the logging file
                //and the file size

                LogFileName = LogsDirectory + "\\" + UserName + "-" + i + ".log";

                FileInfo Info = new FileInfo(LogFileName);
                // && binds tighter than ||, so this reads: the file is missing, or it exists and
                // is below the limit.
                if (File.Exists(LogFileName) && (ulong)Info.Length < MaxFileSize * 1048576
                    ||
                    !File.Exists(LogFileName))
                {
                    break;
                }

                if (i + 1 == MaxLogFiles)
                {
                    // Reached only after every numbered file was found full. The pattern matches
                    // all of this user's log files, including any outside the 0..MaxLogFiles-1
                    // range.
                    LogFileName = GetOldestFile(LogsDirectory, UserName + "-*.log");

                    // A failed delete is ignored, so Log then appends to the oldest file even
                    // though it is still full.
                    try
                    {
                        File.Delete(LogFileName);
                    }
                    catch
                    {
                    }
                    break;
                }

            }

            return LogFileName;
        }

        /// <summary>
        /// Sorts the matching paths by last write time in ascending order, using the dates as sort
        /// keys, and returns the first path, which is the least recently written.
        /// </summary>
        string GetOldestFile(string LogsDirectory, string pattern)
        {
            // Returned when listing or sorting throws, and also when no file matches, since
            // Files[0] then throws. This name does not include the user name.
            string fallbackFile = LogsDirectory + "\\user-" + 0 + ".log";

            try
            {
                //Retrive files using the pattern
                string[] Files = Directory.GetFiles(LogsDirectory, pattern);

                //Collecting date times and sorting the
                //current file directory array
                DateTime[] fileDate = new DateTime[Files.Length];

                for (int i = 0; i < Files.Length; ++i)
                    fileDate[i] = (new FileInfo(Files[i])).LastWriteTime;

                Array.Sort(fileDate, Files);

                return Files[0];
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
            }
            
            return fallbackFile;
        }

        private void LoadConfiguration()
        {
            try
            {




                //#1 Look for the config file
                //#2 Create it if it does not exist  
                //#3 Read configurations inside the file.

                string AppDataDir = GetAppDataDirectory();
                string ConfigPath = AppDataDir + "\\LoggerSetting.ini";

                // A new file receives the current static values, and nothing is read back from it
                // during this run.
                if (!File.Exists(ConfigPath))
                {
                    //config file not found .. creating it
                    FileStream stream = File.Create(ConfigPath);
                    stream.Close();


                    IniFile vConfig = new IniFile(ConfigPath);

                    /* Default values will be set here */
                    vConfig.IniWriteValue("Log", "Level", LogLevelToString(Logger.ConfiguredLogLevel));
                    vConfig.IniWriteValue("Log", "MaxLogFiles", MaxLogFiles.ToString());
                    vConfig.IniWriteValue("Log", "MaxFileSize", MaxFileSize.ToString());

                }
                else
                {

                    //Read Configurations
                    IniFile vConfig = new IniFile(ConfigPath);

                    string SLogLevel = vConfig.IniReadValue("Log", "Level");
                    // The level is stored before the integers are parsed. A missing or non-numeric
                    // MaxLogFiles makes int.Parse throw, which keeps the new level but leaves both
                    // limits at their defaults.
                    ConfiguredLogLevel = LogLevelFromString(SLogLevel);

                    MaxLogFiles = int.Parse(vConfig.IniReadValue("Log", "MaxLogFiles"));
                    MaxFileSize = ((ulong)int.Parse(vConfig.IniReadValue("Log", "MaxFileSize")));


                }



            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }



        }

        /* Eum.. for some reasons
         * I could not find a way to use
         * this method inside LogLevel eum
         */

        private LogLevel LogLevelFromString(string sLogLevel)
        {

            // Matching is exact and case-sensitive. Any other text, including the empty string
            // returned for a missing key, yields UNKNOWN.
            switch (sLogLevel)
            {

                case "INFO":
                    return LogLevel.INFO;


                case "MEDIUM":
                    return LogLevel.MEDIUM;


                case "ERROR":
                    return LogLevel.ERROR;


                default:
                    return LogLevel.UNKNOWN;

            }

        }

        /// <summary>
        /// Inverse of LogLevelFromString, so the four names round-trip through the settings file.
        /// </summary>
        private string LogLevelToString(LogLevel LogLevel)
        {

            switch (LogLevel)
            {
                case LogLevel.INFO:
                    return "INFO";


                case LogLevel.MEDIUM:
                    return "MEDIUM";


                case LogLevel.ERROR:
                    return "ERROR";


                default:
                    return "UNKNOWN";


            }
        }

        /// <summary>
        /// Written into every line so that entries from several processes sharing one user's log
        /// can be told apart.
        /// </summary>
        string GetAppPID()
        {
            Process vCurrentProcess = Process.GetCurrentProcess();
            return vCurrentProcess.Id.ToString();
        }

        /// <summary>
        /// Runs on every Log call, so changing the registry value takes effect without a restart.
        /// Any value whose string form equals "true", ignoring case, enables logging. A missing key
        /// or value is created as "False", and any exception counts as disabled.
        /// </summary>
        bool IsLoggingEnabled()
        {
            try
            {




                // Opened writable because a default value may be added below.
                RegistryKey vRegKey = Registry.CurrentUser.OpenSubKey("Software\\QuaroRio\\TSScan Client", true);
                if (vRegKey != null)
                {
                    if (Convert.ToString(vRegKey.GetValue("LoggingEnabled")).ToLower().Equals("True".ToLower()))
                    {
                        /* Logging is enabled */
                        vRegKey.Close();

                        return true;

                    }

                    if (vRegKey.GetValue("LoggingEnabled") == null)
                    {

                        vRegKey.SetValue("LoggingEnabled", "False");
                    }
                }
                else
                {
                    vRegKey = Registry.CurrentUser.CreateSubKey("Software\\QuaroRio\\TSScan Client");


                    vRegKey.SetValue("LoggingEnabled", "False");

                }
                vRegKey.Close();



            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return false;



        }

        /// <summary>
        /// The registry switch is checked before the level, and the target file is chosen on each
        /// call, so rotation happens between writes and never splits a line.
        /// </summary>
        public void Log(LogLevel LogLevel, String message)
        {



            try
            {

                if (!IsLoggingEnabled())
                {
                    return;
                }

                // How UNKNOWN compares against the other levels depends on the enum's declared
                // order.
                if (LogLevel >= ConfiguredLogLevel)
                {
                    DateTime CurrentTime = DateTime.Now;
                    string LogFile = GetLogFileName();



                    if (!File.Exists(LogFile))
                    {
                        FileStream File = System.IO.File.Create(LogFile);
                        File.Close();
                    }

                    StreamWriter LogWriter = System.IO.File.AppendText(LogFile);
                    // {0,-8} left-aligns the text within eight characters: "[INFO]" gets two
                    // trailing spaces, "[MEDIUM]" gets none, and longer text such as "[UNKNOWN]"
                    // is not cut.
                    string SLogLevel = string.Format("{0,-8}", "[" + LogLevelToString(LogLevel) + "]");
                    string SPID = string.Format("{0,-8}", "[" + GetAppPID() + "]");
                    // The timestamp is day/month/year with 24-hour time, followed by the padded
                    // PID, the padded level, an arrow and the message.
                    LogWriter.WriteLine(CurrentTime.ToString("dd/MM/yyyy HH:mm:ss") + " " + SPID + SLogLevel + "-> " + message);
                    LogWriter.Flush();
                    LogWriter.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

            }
        }
    }

}
