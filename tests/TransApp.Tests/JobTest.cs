using System;
using System.IO;

namespace TransApp.Tests
{
    /// <summary>
    /// A job test: its own server stand-in and device folder; the program runs on the host stand-in in a child process.
    /// </summary>
    public abstract class JobTest : IDisposable
    {
        protected readonly ServerStandIn _server = new ServerStandIn();
        protected readonly string _device = Path.Combine(Path.GetTempPath(), "transapp-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => _server.Dispose();

        /// <summary>Registers the device with the plain customer key and signs the user in; Screen shows what follows.</summary>
        protected HostProcess SignIn(string user, string password)
        {
            var app = new HostProcess(_server.Url, _device);
            Steps(app, "type 2 TRANSDEMO", "tap 3", "type txtUsername " + user, "type txtPassword " + password, "tap btnLogin");
            return app;
        }

        protected static string Steps(HostProcess app, params string[] commands)
        {
            foreach (var command in commands)
            {
                app.Do(command);
            }
            return app.Screen;
        }
    }
}
