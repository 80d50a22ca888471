/*
 * Starts the shared notification services. Initialize subscribes NonStaticInitializer.Instance to
 * authentication-change messages and seeds the database tables in the background without waiting.
 * When a message reports an authenticated user, the handler sends the device registration token
 * with the customer key and username, then logs whether that succeeded.
 */
using BrariNor.Xamarin.PushNotifications.Model;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrariNor.Xamarin.PushNotifications
{
    public static class InitPNServices
    {
        public static NonStaticInitializer NonStaticInitializer
        {
            get; set;
        }

        public static void Initialize()
        {
            NonStaticInitializer.Instance.Init();
            _ = Task.Run(async () =>
            {
                await Data.CreateTablesAsync();
                return;
            });
        }

    }
    public class NonStaticInitializer
    {
        private static NonStaticInitializer nonStaticInitializer;
        /// <summary>
        /// Created on first read and then reused, so the subscription made in Init is tied to one
        /// shared object.
        /// </summary>
        public static NonStaticInitializer Instance
        {
            get
            {
                if (nonStaticInitializer == null)
                {
                    nonStaticInitializer = new NonStaticInitializer();
                }
                return nonStaticInitializer;
            }
        }
        public void Init()
        {
            // The key string equals PNConstants.AUTHENTICATION_CHANGED_MESSAGING_KEY. Senders must
            // publish with that key and with these type arguments for the handler to receive the
            // message.
            MessagingCenter.Subscribe<object, AuthenticationChangedEventArgs>(this, "AUTHENTICATION_CHANGED_MESSAGING_KEY", OnAuthenticationChanged);
        }

        private void OnAuthenticationChanged(object sender, AuthenticationChangedEventArgs eventArgs)
        {
            _ = Task.Run(async () =>
              {
                  if (eventArgs.IsAuthenticated)
                  {
                      if (await Data.PushNotificationWorkflow.SendDeviceRegistrationTokenToServerAsync(eventArgs.CustomerKey, eventArgs.Username))
                          System.Console.WriteLine("Device token is registered for push notification");
                      else
                          System.Console.WriteLine("Device token registration for push notification failed");
                  }
              });
        }
    }
}
