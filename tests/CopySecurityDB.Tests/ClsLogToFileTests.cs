/*
 * Writes one entry of each log type to a fresh temporary file and checks each line's prefix and
 * optional timestamp. It then points the log at a missing folder and checks that the failure is
 * printed rather than the file being created.
 */
using System;
using System.IO;
using CopySecurityDB;
using Xunit;

namespace CopySecurityDB.Tests
{
    public class ClsLogToFileTests
    {
        [Fact]
        public void WriteFile_AppendsTypedLines_AndReportsErrors()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string log = Path.Combine(dir, "log.txt");

            clsLogToFile.WriteFile("info", clsLogToFile.LOGTYPE.bcLogInfo, false, log);
            clsLogToFile.WriteFile("warning", clsLogToFile.LOGTYPE.bcLogWarning, false, log);
            clsLogToFile.WriteFile("error", clsLogToFile.LOGTYPE.bcLogError, false, log);
            clsLogToFile.WriteFile("plain", clsLogToFile.LOGTYPE.bcLogNoHeader, false, log);
            clsLogToFile.WriteFile("timed", clsLogToFile.LOGTYPE.bcLogInfo, true, log);

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(5, lines.Length);
            Assert.Equal("INF::info|WAR::warning|ERR::error|plain", string.Join("|", lines, 0, 4));
            // The timestamp flag adds ": " and a date with a four-digit year and a 12-hour time
            // ending in AM or PM.
            Assert.Matches(@"^INF::timed: \d\d/\d\d/\d{4} \d\d:\d\d:\d\d [AP]M$", lines[4]);

            var output = new StringWriter();
            Console.SetOut(output);
            // An empty reader makes any console read end at once instead of waiting for input.
            Console.SetIn(new StringReader(""));
            string missing = Path.Combine(dir, "missing", "log.txt");
            clsLogToFile.WriteFile("lost", clsLogToFile.LOGTYPE.bcLogError, true, missing);
            Assert.NotEmpty(output.ToString().Trim());
            Assert.False(File.Exists(missing));
        }
    }
}
