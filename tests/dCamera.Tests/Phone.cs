/*
 * Runs PhoneHost.dll under dotnet with PHONE_HOME set to a private temp directory, sends the
 * commands as newline-separated stdin, and returns all of stdout once the host exits with code 0
 * within a minute. CameraRoll gives paths inside that same directory, so tests can check files the
 * host wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace dCamera.Tests
{
    // Starts the phone host as its own process on a phone of its own, types the commands and returns what it printed.
    public sealed class Phone
    {
        /// <summary>
        /// Each Phone makes its own directory, but every Run on one instance reuses it, so state
        /// carries over between runs.
        /// </summary>
        public readonly string Home = Directory.CreateTempSubdirectory("phone").FullName;

        public string Run(params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.Environment["PHONE_HOME"] = Home;
            using (Process host = Process.Start(start))
            {
                // Reading starts before input is written, so a host printing a lot cannot stall on
                // a full output pipe.
                Task<string> output = host.StandardOutput.ReadToEndAsync();
                host.StandardInput.Write(string.Join("\n", commands) + "\n");
                // Closing stdin marks the end of the commands, letting the host finish.
                host.StandardInput.Close();
                Assert.True(host.WaitForExit(60000), "the phone host did not end");
                Assert.Equal(0, host.ExitCode);
                return output.Result;
            }
        }

        public string CameraRoll(string name)
        {
            return Path.Combine(Home, "CameraRoll", name);
        }
    }
}
