/*
 * Sends notifications as JSON over HTTP to an endpoint set in application settings. Each
 * PostNotification overload fills a missing url, imageurl or actions with empty values and
 * forwards to the full overload. The full overload packs the arguments into a
 * StatNoteProNotification, serializes it with Json.NET and posts it with a bearer token. It
 * returns the response body or the string "ERROR". The PostNotificationAsync overloads run that
 * same call on a thread-pool task and drop its result, so the caller neither waits nor learns of
 * failure.
 */
using Dradavex.Framework.Api.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Dradavex.Framework.Api
{
    /// <summary>
    /// Json.NET serializes the public fields and the actions property alike, using these exact
    /// member names as JSON keys.
    /// </summary>
    public class StatNoteProNotification
    {
        /// <summary>
        /// PostNotification never assigns Id, so it is always sent as 0.
        /// </summary>
        public int Id;
        public StatNoteProNotificationService serviceId;
        public StatNoteProNotificationEvent eventId;
        public StatNoteProNotificationType type;

        public string code = "";
        public string message = "";

        public string url = "";
        public string imageurl = "";

        /// <summary>
        /// PostNotification replaces this default with the caller's list, so a null argument is
        /// serialized as null rather than an empty array.
        /// </summary>
        public List<StatNoteProNotificationAction> actions { get; set; } = new List<StatNoteProNotificationAction>();
    };

    public class StatNoteProNotificationAction
    {
        public StatNoteProNotificationActionType Type { get; set; }

        public string Id { get; set; } = "";
        public string Title { get; set; } = "";

        public string Icon { get; set; } = "";

        public string Url { get; set; } = "";
    }

    /// <summary>
    /// Json.NET writes enums as their integer values by default, so renumbering a member changes
    /// what the receiver gets, while renaming does not.
    /// </summary>
    public enum StatNoteProNotificationActionType
    {
        Onbekend = 0,
        OpenWindow = 1,
    }

    public enum StatNoteProNotificationService
    {
        Unknown = 0,
        GamePhotoShot = 1,
        MijnKoopwaar = 2,
        TestService = 3,
        MyMixShop = 4,
        Haikugedichten = 5,
        Fanpagesite = 6,
        Playtokeepitwet = 7,
        Mindereenzaam = 8,
        Renieuws = 9,
        PdfMerge = 10,
    }
    /// <summary>
    /// Nothing in this code checks that an eventId belongs to the serviceId sent with it.
    /// </summary>
    public enum StatNoteProNotificationEvent
    {
        Unknown = 0,
        GamePhotoShot_NewPhoto = 1,
        MijnKoopwaar_NewAd = 2,
        GamePhotoShot_FailedLogin = 3,
        GamePhotoShot_NewAccount = 4,
        TestService_TestEvent = 5,
        MyMixShop_ApplicationError = 6,
        MijnKoopwaar_FailedLogin = 7,
        MijnKoopwaar_ApplicationError = 8,
        MijnKoopwaar_NewAccount = 9,
        MijnKoopwaar_AccountActivated = 10,
        MijnKoopwaar_MailVervallenAdvertenties = 11,
        MijnKoopwaar_AdvertentieMelding = 12,
        Haikugedichten_NewHaiku = 13,
        Fanpagesite_NewAccount = 14,
        Playtokeepitwet_NewAccount = 15,
        GamePhotoShot_ApplicationError = 16,
        MijnKoopwaar_StatisticsAndNotifications = 17,
        Mindereenzaam_NewActivity = 18,
        Renieuws_NewAccount = 19,
        Haikugedichten_ReportHaiku = 20,
        PdfMerge_ApplicationStart = 21,
        PdfMerge_PdfMerged = 22,
        PdfMerge_PdfMergeError = 23,
        PdfMerge_LinkClick = 24,
    }

    public enum StatNoteProNotificationType
    {
        Unknown = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
    }

    public class StatNotePro
    {
        /// <summary>
        /// PostNotification appends "notification" to this value by string concatenation, so the
        /// configured URL must end with a slash.
        /// </summary>
        public static string GetStatNoteProApiUrl()
        {
            return Settings.Default.StatNoteProApiUrl;
        }

        /// <summary>
        /// Fire-and-forget: the task is not kept, so the response string or "ERROR" is discarded.
        /// No exception escapes, because PostNotification catches them all.
        /// </summary>
        public static void PostNotificationAsync(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message, String url, String imageurl, List<StatNoteProNotificationAction> actions)
        {
            Task.Run(() => PostNotification(type, serviceId, eventId, code, message, url, imageurl, actions));
        }

        public static void PostNotificationAsync(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message)
        {
            // Short form, with empty url and imageurl and no actions.
            Task.Run(() => PostNotification(type, serviceId, eventId, code, message, "", "", new List<StatNoteProNotificationAction>()));
        }

        public static string PostNotification(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message, String url, String imageurl, List<StatNoteProNotificationAction> actions)
        {
            try
            {
                using WebClient client = new WebClient();
                client.Encoding = Encoding.UTF8;
                // The token is read from settings on each call, so the header always carries the
                // current configured value.
                client.Headers["Authorization"] = "Bearer " + Settings.Default.StatNoteProApiAccessToken;
                client.Headers["Content-Type"] = "application/json";

                var notification = new StatNoteProNotification
                {
                    type = type,
                    serviceId = serviceId,
                    eventId = eventId,
                    code = code,
                    message = message,
                    url =  url,
                    imageurl = imageurl,
                    actions = actions
                };
                // With the default settings, enums are written as numbers; for example, type Error
                // becomes 4.
                var NotificationJSON = JsonConvert.SerializeObject(notification);

                // UploadString uses POST by default and returns the response body. A non-success
                // status throws WebException, which ends in "ERROR".
                return client.UploadString(Settings.Default.StatNoteProApiUrl + "notification", NotificationJSON);
            }
            catch (Exception)
            {
                // Every failure, whether in serialization, network or status, collapses into this
                // one string with no detail.
                return "ERROR";
            }
        }

        /// <summary>
        /// Forwards with empty url and imageurl.
        /// </summary>
        public static string PostNotification(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message, List<StatNoteProNotificationAction> actions)
        {
            return PostNotification(type, serviceId, eventId, code, message, "", "", actions);
        }

        /// <summary>
        /// Forwards with an empty action list.
        /// </summary>
        public static string PostNotification(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message, String url, String imageurl)
        {
            return PostNotification(type, serviceId, eventId, code, message, url, imageurl, new List<StatNoteProNotificationAction>());
        }

        /// <summary>
        /// Forwards with empty url and imageurl and an empty action list.
        /// </summary>
        public static string PostNotification(StatNoteProNotificationType type, StatNoteProNotificationService serviceId, StatNoteProNotificationEvent eventId, String code, String message)
        {
            return PostNotification(type, serviceId, eventId, code, message, "", "", new List<StatNoteProNotificationAction>());
        }
    }
}
