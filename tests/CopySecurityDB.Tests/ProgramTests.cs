/*
 * Runs the built executable under Mono in a scratch folder and checks, through the files and
 * printed text, how it copies security2.fdb from a temp folder onto an instance folder. With no
 * source, nothing is printed and the instance is untouched; with a source, the instance is
 * overwritten; with the instance folder missing, a path error is printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace CopySecurityDB.Tests
{
    public class ProgramTests
    {
        // Runs the built program under Mono as the README starts it; returns what it prints.
        private static string Run(string workDir)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "CopySecurityDB.exe") + "\"")
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Resolved from the output folder, five levels up.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.GetFullPath(Path.Combine(bin, "../../../../../stubs/registry"));
            start.EnvironmentVariables["TMPDIR"] = "C:/";
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Every run, including the failing one, must exit with code zero, so errors show
                // only in the printed text.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void Main_CopiesTempDatabaseOverTheInstances()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // On Unix, C: is a plain folder name and the backslash stays inside a name, so this
            // makes one folder called Windows\Temp.
            string instance = Path.Combine(dir, "Firebird"), temp = Path.Combine(dir, "C:", "Windows\\Temp");
            Directory.CreateDirectory(instance);
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(instance, "security2.fdb"), "old");

            Assert.Equal("", Run(dir));
            Assert.Equal("old", File.ReadAllText(Path.Combine(instance, "security2.fdb")));

            File.WriteAllText(Path.Combine(temp, "security2.fdb"), "new");
            Run(dir);
            Assert.Equal("new", File.ReadAllText(Path.Combine(instance, "security2.fdb")));

            Directory.Delete(instance, true);
            Assert.Contains("Could not find a part of the path", Run(dir));
        }
    }
}
