/*
 * Runs the web-server stand-in for a test: on a free loopback port with a data folder of its own,
 * ready once it prints its "listening" line, stopped on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// The class owns one child dotnet process. The constructor returns only once the child is
    /// listening, and Dispose kills the child if it is still running.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly Process mProcess;

        public string DataDir { get; private set; }
        public string Address { get; private set; }

        public ServerProcess()
        {
            DataDir = Play.NewDataDir();
            // Binding to port 0 lets the system pick a free loopback port. The probe is then
            // stopped so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "127.0.0.1:" + port;

            // The tests' output is bin/CONFIG/TFM; the server's is stubs/Server/bin/CONFIG/TFM.
            DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // The output folder is tests/bin/CONFIG/TFM, so four Parent steps go through CONFIG,
            // bin and tests to the root.
            string root = tfm.Parent.Parent.Parent.Parent.FullName;
            string dll = Path.Combine(root, "stubs", "Server", "bin", tfm.Parent.Name, tfm.Name, "Server.dll");
            ProcessStartInfo psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // The server is passed three arguments in this order: the dll, the port and the data
            // folder.
            psi.ArgumentList.Add(dll);
            psi.ArgumentList.Add(port.ToString());
            psi.ArgumentList.Add(DataDir);
            mProcess = Process.Start(psi);
            ManualResetEventSlim listening = new ManualResetEventSlim();
            // The handlers are attached before reading begins. Standard error is drained unread so
            // the child cannot block on a full pipe.
            mProcess.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("listening")) listening.Set(); };
            mProcess.ErrorDataReceived += (s, e) => { };
            mProcess.BeginOutputReadLine();
            mProcess.BeginErrorReadLine();
            // After thirty seconds without a listening line, the child is killed and the
            // constructor throws.
            if (!listening.Wait(TimeSpan.FromSeconds(30)))
            {
                Dispose();
                throw new InvalidOperationException("the server did not start: " + dll);
            }
        }

        /// <summary> Writes a file under the server's data folder. </summary>
        public void Put(string path, string text)
        {
            // The path is relative to DataDir, and any missing folders are created.
            string file = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        public void Dispose()
        {
            if (!mProcess.HasExited)
            {
                mProcess.Kill();
                mProcess.WaitForExit();
            }
            mProcess.Dispose();
        }
    }
}
