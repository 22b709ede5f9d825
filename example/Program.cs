using Dradavex.Framework.Api.Kadaster;
using System;
using System.Configuration;
using System.Threading;

namespace Dradavex.Framework.Api.Example
{
    /// <summary>
    /// Looks up an address and reports the outcome as a notification, both directly and in the
    /// background. Usage: Example postcode huisnummer
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var client = new APIClient
            {
                APIUrl = ConfigurationManager.AppSettings["KadasterApiUrl"],
                APIKey = ConfigurationManager.AppSettings["KadasterApiKey"]
            };
            AdresIOHalCollection result = client.GetAdres(args[0], args[1]);

            string message;
            if (!result.isValid)
                message = "Lookup failed: " + result.errorMsg;
            else if (result._embedded.adressen.Length == 0)
                message = "No address found for " + args[0] + " " + args[1];
            else
                message = "Found " + result._embedded.adressen.Length + " address(es)";
            Console.WriteLine(message);
            foreach (Adressen adres in result._embedded.adressen)
                Console.WriteLine("  " + adres.openbareRuimteNaam + " " + adres.huisnummer + ", " + adres.postcode + " " + adres.woonplaatsNaam);

            Console.WriteLine("Notification service: " + StatNotePro.GetStatNoteProApiUrl());
            string reply = StatNotePro.PostNotification(StatNoteProNotificationType.Info, StatNoteProNotificationService.TestService, StatNoteProNotificationEvent.TestService_TestEvent, "LOOKUP", message);
            Console.WriteLine("Reply: " + reply);

            StatNotePro.PostNotificationAsync(StatNoteProNotificationType.Info, StatNoteProNotificationService.TestService, StatNoteProNotificationEvent.TestService_TestEvent, "LOOKUP_ASYNC", message);
            // The background send is not awaitable; give it a moment before the program ends.
            Thread.Sleep(2000);
        }
    }
}
