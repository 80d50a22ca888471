// Stands in for Android and the Xamarin.Forms platform: one run of the app on the host, from its start
// through each command to the screen that follows once the app's work has settled.
using System;
using System.IO;
using Xamarin.Forms;

namespace TransApp.Host
{
    public sealed class Session
    {
        private readonly UiThread _ui = new UiThread();
        private readonly Screen _screen;
        private readonly Commands _commands;

        /// <summary>Sets up the platform and starts the app that start makes (on the UI thread, as Android's OnCreate runs).</summary>
        public Session(Func<Screen, Application> start)
        {
            Platform.Init(_ui);
            _screen = _ui.Invoke(() => new Screen());
            _commands = new Commands(_screen);
            _ui.Idle = _screen.Update;
            _ui.Invoke(() =>
            {
                start(_screen).SendStart();
                return true;
            });
        }

        /// <summary>How long the UI thread must stay quiet before the screen is shown (TRANSAPP_HOST_QUIET_MS, default 300).</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable("TRANSAPP_HOST_QUIET_MS"), out var ms) ? ms : 300);

        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(30);

        public Screen Screen => _screen;

        /// <summary>Carries out the command, then answers the screen once the app has settled.</summary>
        public string Do(string command)
        {
            string error = null;
            try
            {
                _ui.Invoke(() =>
                {
                    _commands.Run(command);
                    return true;
                });
            }
            catch (Exception ex) when (ex is HostException || ex is FormatException || ex is IOException || ex is IndexOutOfRangeException)
            {
                error = "! " + ex.Message + Environment.NewLine;
            }
            return error + Show();
        }

        /// <summary>The screen once the app's work has settled (rendering may start more work: then it waits again).</summary>
        public string Show()
        {
            for (int round = 0; ; round++)
            {
                var settled = _ui.WaitUntilSettled(Quiet, MaxWait);
                var before = _ui.Executed;
                var text = _ui.Invoke(_screen.Render);
                if (!settled || round == 10 || (_ui.WaitUntilSettled(Quiet, MaxWait) && _ui.Executed == before + 1))
                {
                    _screen.Printed();
                    return settled ? text : text + "* (the app is still busy)" + Environment.NewLine;
                }
            }
        }
    }
}
