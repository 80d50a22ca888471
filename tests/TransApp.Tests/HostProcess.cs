/*
 * Runs the host program as a child dotnet process, with the server address and the device data
 * folder passed through its environment, and reads its standard output screen by screen. A screen
 * ends at a "> " prompt that starts a line. The constructor reads the first screen, and each Do
 * sends one command line and reads the screen that follows into Screen. Dispose kills the process
 * if it is still running.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace TransApp.Tests
{
    /// <summary>
    /// One start of the program on the host stand-in, in its own process as on a phone, driven through its
    /// typed commands; each answer is the screen that follows.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        private readonly Process _process;

        public HostProcess(string registrationUrl, string dataDir)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{ServerStandIn.Built("TransApp.Host")}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["TRANSAPP_REGISTRATION_URL"] = registrationUrl;
            start.Environment["TRANSAPP_DATA_DIR"] = dataDir;
            _process = Process.Start(start);
            // Blocks until the program prints its first prompt.
            Screen = ReadScreen();
        }

        public string Screen { get; private set; }

        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            return Screen = ReadScreen();
        }

        private string ReadScreen()
        {
            var text = new StringBuilder();
            int c;
            while ((c = _process.StandardOutput.Read()) != -1)
            {
                text.Append((char)c);
                // A prompt counts only at the very start of the output or right after a newline,
                // so a "> " inside a line does not end the screen. For example, "Login\n> "
                // returns "Login\n".
                if (text.Length >= 2 && text[text.Length - 1] == ' ' && text[text.Length - 2] == '>' && (text.Length == 2 || text[text.Length - 3] == '\n'))
                {
                    return text.ToString(0, text.Length - 2);
                }
            }
            // Output ended without a prompt, so everything read so far is returned.
            return text.ToString();
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.Kill();
                _process.WaitForExit();
            }
            _process.Dispose();
        }
    }
}
