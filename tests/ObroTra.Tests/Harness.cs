using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ObroTra.Tests
{
    /// <summary>
    /// The server stand-in (stubs/Server) on a free port of 127.0.0.1, for the life of a test class,
    /// and phones: the app on the device stand-in (stubs/Device), each run a child process fed input
    /// lines and read as text. Each device has its own data folder (settings and SQLite file), kept
    /// between its runs and deleted with the fixture.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private static readonly TimeSpan DeviceTimeout = TimeSpan.FromSeconds(120);

        private readonly Process _server;
        private readonly StringBuilder _serverLog = new StringBuilder();
        private readonly List<string> _devices = new List<string>();

        public string Url { get; }

        public ServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;

            _server = Start(Program("stubs/Server", "ObroTra.Server.dll"), "--urls", Url);
            _server.OutputDataReceived += (s, e) => Log(e.Data);
            _server.ErrorDataReceived += (s, e) => Log(e.Data);
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();

            var clock = Stopwatch.StartNew();
            while (!Answers(port))
            {
                if (_server.HasExited || clock.Elapsed > TimeSpan.FromSeconds(30))
                {
                    Dispose();
                    throw new InvalidOperationException("The server stand-in did not start on " + Url + ":\n" + ServerLog);
                }
                Thread.Sleep(100);
            }
        }

        public string ServerLog
        {
            get { lock (_serverLog) { return _serverLog.ToString(); } }
        }

        /// <summary>
        /// A new phone: a fresh data folder.
        /// </summary>
        public string NewDevice()
        {
            var folder = Directory.CreateTempSubdirectory("obrotra-device-").FullName;
            _devices.Add(folder);
            return folder;
        }

        /// <summary>
        /// Starts the app on the phone with this data folder, types the lines, then quits; returns
        /// what the screen showed.
        /// </summary>
        public string Run(string device, params string[] input)
        {
            return RunAt(device, "-20.16,57.50", input);
        }

        /// <summary>
        /// The same, with the phone's GPS at this position ("lat,lon").
        /// </summary>
        public string RunAt(string device, string position, params string[] input)
        {
            var output = new StringBuilder();
            using (var phone = Start(Program("stubs/Device", "Device.dll"), "--data", device, "--server", Url, "--position", position))
            {
                phone.OutputDataReceived += (s, e) => { lock (output) { output.AppendLine(e.Data); } };
                phone.ErrorDataReceived += (s, e) => { };
                phone.BeginOutputReadLine();
                phone.BeginErrorReadLine();
                foreach (var line in input.Append("quit"))
                {
                    phone.StandardInput.WriteLine(line);
                }
                phone.StandardInput.Close();
                if (!phone.WaitForExit(DeviceTimeout))
                {
                    phone.Kill(true);
                    throw new TimeoutException("The device did not quit within " + DeviceTimeout + ":\n" + output);
                }
                phone.WaitForExit();
            }
            lock (output)
            {
                return output.ToString();
            }
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill(true);
                _server.WaitForExit();
            }
            _server.Dispose();
            foreach (var folder in _devices)
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// The built program of a project of this repository (the test project builds it first).
        /// </summary>
        private static string Program(string project, string file)
        {
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = bin;
            while (root != null && !File.Exists(Path.Combine(root.FullName, "ObroTra.sln")))
            {
                root = root.Parent;
            }
            // This assembly is in <project>/bin/<Configuration>/<TargetFramework>.
            var path = Path.Combine(root?.FullName ?? ".", project, "bin", bin.Parent.Name, bin.Name, file);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Not built: " + path);
            }
            return path;
        }

        private static Process Start(string program, params string[] arguments)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Path.GetDirectoryName(program),
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(program);
            foreach (var argument in arguments)
            {
                start.ArgumentList.Add(argument);
            }
            return Process.Start(start);
        }

        private static bool Answers(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void Log(string line)
        {
            lock (_serverLog)
            {
                _serverLog.AppendLine(line);
            }
        }
    }

    /// <summary>
    /// Reading the device's screens: each starts with a line "PAGE <page path> (<view model>)".
    /// </summary>
    public static class Screens
    {
        public static IEnumerable<string> Pages(string output)
        {
            return Lines(output).Where(x => x.StartsWith("PAGE "));
        }

        public static string First(string output)
        {
            return Pages(output).FirstOrDefault();
        }

        public static string Last(string output)
        {
            return Pages(output).LastOrDefault();
        }

        /// <summary>
        /// The last value shown under this name ("  Name = value", also a row's or object's field).
        /// </summary>
        public static string Value(string output, string name)
        {
            return Lines(output).Select(x => x.TrimStart()).Where(x => x.StartsWith(name + " = ")).Select(x => x.Substring(name.Length + 3)).LastOrDefault();
        }

        public static IEnumerable<string> Alerts(string output)
        {
            return Lines(output).Where(x => x.StartsWith("ALERT "));
        }

        /// <summary>
        /// What the device printed after each input line that starts this way, up to the next
        /// input line, in order.
        /// </summary>
        public static string[] Steps(string output, string input)
        {
            return ("\n" + output).Split("\n> ").Where(x => x.StartsWith(input)).ToArray();
        }

        public static string Step(string output, string input)
        {
            return Steps(output, input).LastOrDefault() ?? "";
        }

        private static IEnumerable<string> Lines(string output)
        {
            return output.Split('\n').Select(x => x.TrimEnd('\r'));
        }
    }

    public static class Input
    {
        public static string[] SignIn(string email, string password, bool remember = false)
        {
            var lines = new List<string> { "set UserName " + email, "set Password " + password };
            if (remember)
            {
                lines.Add("tap SetRememberMeCommand");
            }
            lines.Add("tap SignInCommand");
            return lines.ToArray();
        }

        /// <summary>
        /// Signs in, then the lines.
        /// </summary>
        public static string[] As(string email, string password, params string[] then)
        {
            return SignIn(email, password).Concat(then).ToArray();
        }
    }
}
