/*
 * Copies a Firebird security database from the Windows temp folder into the default Firebird
 * instance directory, and also provides a small append-only text logger. Main reads the instance
 * directory from the registry, builds both paths, and overwrites the destination only when the
 * source file exists. Any failure is reduced to a console message. WriteFile in clsLogToFile is
 * not called by Main; it tags a message by level, optionally adds a timestamp, and appends it as
 * one line to the given file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CopySecurityDB
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string startupPath = Application.StartupPath;
            try
            {
                // When the key is absent, nothing is copied and no message is printed.
                RegistryKey instancesKey = Registry.LocalMachine.OpenSubKey(@"Software\Firebird Project\Firebird Server\Instances");
                if (instancesKey != null)
                {
                    // The value is used as a directory; if it is missing, ToString below throws
                    // and the catch prints the message.
                    var _defaultInstance = instancesKey.GetValue("DefaultInstance");
                    // The first three characters of the temp path are taken as the drive root, so
                    // a temp path on C: gives C:\Windows\Temp regardless of the user's own temp
                    // folder.
                    var _tempPathRoot = Path.GetTempPath().Substring(0, 3) + "Windows\\Temp";
                    var _Newpath = Path.Combine(_tempPathRoot, "security2.fdb");
                    var _Oldpath = Path.Combine(_defaultInstance.ToString(), "security2.fdb");
                    if (File.Exists(_Newpath))
                    {
                        // The third argument allows an existing security2.fdb in the instance
                        // directory to be replaced.
                        File.Copy(_Newpath, _Oldpath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }

    public class clsLogToFile
    {
        private const long m_clngOneMB = 1048576L;

        /// <summary>
        /// strStartUp_Path is the full path of the log file itself, which is created if missing.
        /// </summary>
        public static void WriteFile(string strData, LOGTYPE intLogType, bool blnLogTime, string strStartUp_Path)
        {
            System.Globalization.CultureInfo cultureInfo = null;
            System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = null;
            System.IO.FileStream fileStream = null;
            System.IO.StreamWriter streamWriter = null;
            try
            {
                cultureInfo = new System.Globalization.CultureInfo("en-US");
                dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
                dateTimeFormatInfo.ShortDatePattern = "MM/dd/yyyy";
                dateTimeFormatInfo.LongTimePattern = "hh:mm:ss tt";
                dateTimeFormatInfo.ShortTimePattern = "hh:mm:ss tt";
                dateTimeFormatInfo.DateSeparator = "/";
                dateTimeFormatInfo.TimeSeparator = ":";
                cultureInfo.DateTimeFormat = dateTimeFormatInfo;
                string path = strStartUp_Path;
                new System.IO.FileInfo(path);
                // bcLogNoHeader matches none of these branches, so the message is written without
                // a prefix.
                if (intLogType == LOGTYPE.bcLogInfo)
                {
                    strData = "INF::" + strData;
                }
                else
                {
                    if (intLogType == LOGTYPE.bcLogWarning)
                    {
                        strData = "WAR::" + strData;
                    }
                    else
                    {
                        if (intLogType == LOGTYPE.bcLogError)
                        {
                            strData = "ERR::" + strData;
                        }
                    }
                }
                DateTime now = DateTime.Parse(System.DateTime.Now.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                // With the "g" pattern and the patterns set above, the stamp looks like MM/dd/yyyy
                // hh:mm:ss tt in 12-hour form with AM or PM.
                string text = now.ToString("g", cultureInfo);
                if (blnLogTime)
                {
                    strData = strData + ": " + text;
                }
                fileStream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                streamWriter = new System.IO.StreamWriter(fileStream);
                // Seeking to the end makes each call append instead of overwriting earlier lines.
                streamWriter.BaseStream.Seek(0L, System.IO.SeekOrigin.End);
                streamWriter.Write(strData + System.Environment.NewLine);
                streamWriter.Flush();
                streamWriter.Close();
                fileStream.Close();
                streamWriter = null;
                fileStream = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // This waits for console input, so a failed write blocks the caller until Enter is
                // pressed.
                Console.ReadLine();
                strData = "";
            }
            finally
            {
                cultureInfo = null;
                dateTimeFormatInfo = null;
                fileStream = null;
                streamWriter = null;
            }
        }

        public enum LOGTYPE
        {
            bcLogNoHeader,
            bcLogInfo,
            bcLogError,
            bcLogWarning
        }
    }
}
