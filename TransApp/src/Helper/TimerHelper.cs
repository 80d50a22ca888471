/*
 * Drives a single countdown shown in one Xamarin.Forms Label, kept in static state so only one
 * countdown exists at a time. StartCountDownTimer stores the seconds and label, then a one-second
 * timer decrements the count and writes it as "MM:SS".
 */
using Xamarin.Forms;

namespace TransApp.Helper
{
    public static class TimerHelper
    {
        private static System.Timers.Timer CountDownTimer;
        public static int countDownTimeInSeconds { get; set; }
        public static Label label { get; set; }

        public static void StartCountDownTimer(int TotalTimeinSeconds, Label lblTimer)
        {
            countDownTimeInSeconds = TotalTimeinSeconds;
            label = lblTimer;
            // The Elapsed handler runs on a thread-pool thread, which is why the label writes
            // below go through BeginInvokeOnMainThread.
            CountDownTimer = new System.Timers.Timer();
            CountDownTimer.Interval = 1000;
            CountDownTimer.Elapsed += CountDownTimer_Elapsed;
            CountDownTimer.Start();
        }

        public static void StopCountDownTimer()
        {
            if (CountDownTimer != null)
            {
                CountDownTimer.Stop();
                CountDownTimer.Dispose();
            }
        }

        internal static void CountDownTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The count is decremented before display, so the first tick after starting from 125
            // shows 124.
            --countDownTimeInSeconds;
            // Example: 124 gives 2 minutes and 4 seconds, shown as "02:04"; minute counts of 100
            // or more print three digits.
            if (countDownTimeInSeconds > 59)
            {
                var numOfMinutes = countDownTimeInSeconds / 60;
                var numOfExtraSeconds = countDownTimeInSeconds % 60;
                var numOfMinutesText = (numOfMinutes < 10 ? "0" : "") + numOfMinutes;
                var numOfExtraSecondsText = (numOfExtraSeconds < 10 ? "0" : "") + numOfExtraSeconds;
                Device.BeginInvokeOnMainThread(() =>
                {
                    label.Text = numOfMinutesText + ":" + numOfExtraSecondsText;
                });
            }
            else
            {
                // Counts from 0 to 59 are shown with minutes fixed at "00", e.g. 7 becomes
                // "00:07".
                var numOfSeconds = (countDownTimeInSeconds < 10 ? "0" : "") + countDownTimeInSeconds;
                Device.BeginInvokeOnMainThread(() =>
                {
                    label.Text = "00:" + numOfSeconds;
                });
            }
        }
    }
}
