/*
 * Builds mailto:, sms: and tel: URIs and hands them to Xamarin.Essentials Launcher.OpenAsync.
 * Blank addresses are dropped, and query fields are added only when they have a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TransApp.Helper
{
    /// <summary>
    /// Hands a stop contact's address or number to the device's mail, messaging or phone app.
    /// </summary>
    public static class ContactsHelper
    {
        public static Task SendEmail(string subject, string body, List<string> recipients, List<string> ccRecipients, List<string> bccRecipients)
        {
            var fields = new List<string>();
            AddField(fields, "subject", subject);
            AddField(fields, "body", body);
            AddField(fields, "cc", Join(ccRecipients));
            AddField(fields, "bcc", Join(bccRecipients));
            // With only a subject of "Hi there", the query is "?subject=Hi%20there"; with no
            // fields it is empty, leaving a bare mailto: address list.
            var query = fields.Count > 0 ? "?" + string.Join("&", fields) : string.Empty;
            return Launcher.OpenAsync("mailto:" + Join(recipients) + query);
        }

        public static Task SendSMS(string messageText, string recipient)
        {
            var query = string.IsNullOrEmpty(messageText) ? string.Empty : "?body=" + Uri.EscapeDataString(messageText);
            return Launcher.OpenAsync("sms:" + recipient + query);
        }

        /// <summary>
        /// Opens the dialer without waiting for it.
        /// </summary>
        public static void PlaceCall(string phoneNumber)
        {
            // The task is discarded, so any failure opening the dialer is not observed here.
            _ = Launcher.OpenAsync("tel:" + phoneNumber);
        }

        static string Join(List<string> addresses)
        {
            // Blank entries are dropped, so ["a@x", "", "b@y"] joins to "a@x,b@y", and a null list
            // gives an empty string.
            return string.Join(",", (addresses ?? new List<string>()).Where(a => !string.IsNullOrWhiteSpace(a)));
        }

        static void AddField(List<string> fields, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The cc and bcc values go in unescaped, keeping their commas literal; subject and
                // body are percent-escaped.
                fields.Add(name + "=" + (name == "cc" || name == "bcc" ? value : Uri.EscapeDataString(value)));
            }
        }
    }
}
