/*
 * Checks the library's address client and notification sender against the loopback stub that
 * StubFixture starts once and shares with every test in the class. The address tests point a
 * client at the stub's port with the fixture's key. The notification tests rely on the library's
 * own configured URL and token, which is where the fixture takes its port from. The stub prints
 * each notification it stores, so a background send can still be checked through that output.
 */
using Dradavex.Framework.Api.Kadaster;
using Dradavex.Framework.Api.Properties;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Xunit;

namespace Dradavex.Framework.Api.Tests
{
    public class ApiTests : IClassFixture<StubFixture>
    {
        private readonly StubFixture stub;

        public ApiTests(StubFixture stub)
        {
            this.stub = stub;
        }

        private AdresIOHalCollection GetAdres(string apiKey, string postcode, string huisnummer)
        {
            // The stub serves addresses only under this path, so the base URL must end in it with
            // the trailing slash.
            var client = new APIClient { APIUrl = $"http://127.0.0.1:{stub.Port}/lvbag/individuelebevragingen/v2/", APIKey = apiKey };
            return client.GetAdres(postcode, huisnummer);
        }

        [Fact]
        public void GetAdres_ReturnsOnlyTheAskedAddress()
        {
            var result = GetAdres(StubFixture.ApiKey, "1234AB", "2");
            Assert.True(result.isValid);
            // Shows that the client builds the query as postcode then huisnummer, in the order of
            // its arguments.
            Assert.EndsWith("/adressen?postcode=1234AB&huisnummer=2", result._links.self.href);
            var adres = Assert.Single(result._embedded.adressen);
            Assert.Equal(2, adres.huisnummer);
            Assert.Equal("Lindelaan", adres.openbareRuimteNaam);
            Assert.Equal("1234AB", adres.postcode);
            Assert.Equal("Voorbeeldstad", adres.woonplaatsNaam);
            Assert.Equal(new[] { "0999100000000002" }, adres.pandIdentificaties);
            // The stub builds this link as its own address plus the record's
            // nummeraanduidingIdentificatie.
            Assert.EndsWith("/adressen/0999200000000002", adres._links.self.href);

            // No match is still a successful call: the stub answers 200 with an empty array, so
            // isValid stays true.
            var none = GetAdres(StubFixture.ApiKey, "1234AB", "99");
            Assert.True(none.isValid);
            Assert.Empty(none._embedded.adressen);
        }

        [Fact]
        public void GetAdres_ReportsAFailedCall()
        {
            // The stub answers 401 to any other key, and the client reports that in errorMsg while
            // still giving an empty address list rather than a null one.
            var result = GetAdres("wrong-key", "1234AB", "2");
            Assert.False(result.isValid);
            Assert.Contains("401", result.errorMsg);
            Assert.Empty(result._embedded.adressen);
        }

        [Fact]
        public void PostNotification_ReturnsTheStoredNotification()
        {
            var action = new StatNoteProNotificationAction { Type = StatNoteProNotificationActionType.OpenWindow, Id = "open", Title = "Open", Icon = "open.png", Url = "https://example.test/open" };
            string reply = StatNotePro.PostNotification(StatNoteProNotificationType.Warning, StatNoteProNotificationService.TestService, StatNoteProNotificationEvent.TestService_TestEvent,
                "SEND", "Sent and stored", "https://example.test/n", "https://example.test/n.png", new List<StatNoteProNotificationAction> { action });

            var stored = JObject.Parse(reply);
            Assert.True((int)stored["Id"] > 0);
            // Enums are expected as numbers: Warning is 3, TestService is 3, TestService_TestEvent
            // is 5 and OpenWindow is 1. Top-level keys are lower case, while action keys keep
            // their property names.
            var expected = JObject.Parse(@"{ 'type': 3, 'serviceId': 3, 'eventId': 5, 'code': 'SEND', 'message': 'Sent and stored',
                'url': 'https://example.test/n', 'imageurl': 'https://example.test/n.png',
                'actions': [ { 'Type': 1, 'Id': 'open', 'Title': 'Open', 'Icon': 'open.png', 'Url': 'https://example.test/open' } ] }");
            // The stub numbers notifications by how many it has stored so far, so the Id depends
            // on which tests posted earlier and is copied over rather than fixed.
            expected["Id"] = stored["Id"];
            Assert.True(JToken.DeepEquals(expected, stored), reply);
        }

        [Fact]
        public void PostNotification_ReturnsErrorWhenRefused()
        {
            // The stub expects "Bearer test-token", so this token gets a 401, which
            // PostNotification turns into "ERROR". Settings.Default is shared by all tests, and
            // Reload in the finally block restores the saved token for the ones that follow.
            Settings.Default["StatNoteProApiAccessToken"] = "refused-token";
            try
            {
                Assert.Equal("ERROR", StatNotePro.PostNotification(StatNoteProNotificationType.Info, StatNoteProNotificationService.TestService, StatNoteProNotificationEvent.TestService_TestEvent, "REFUSED", "Refused"));
            }
            finally
            {
                Settings.Default.Reload();
            }
        }

        [Fact]
        public void PostNotificationAsync_SendsInTheBackground()
        {
            StatNotePro.PostNotificationAsync(StatNoteProNotificationType.Info, StatNoteProNotificationService.TestService, StatNoteProNotificationEvent.TestService_TestEvent, "BACKGROUND", "Sent in the background");

            // The background send can't be awaited, so the test waits for the stub's printed copy.
            // The compact JSON it prints has no space after the colon.
            string line = stub.WaitForLine(l => l.Contains("\"code\":\"BACKGROUND\""));
            Assert.NotNull(line);
            var received = JObject.Parse(line.Substring("notification ".Length));
            // The short overload sends empty strings and an empty actions array, not nulls or
            // missing keys.
            Assert.Equal("", (string)received["url"]);
            Assert.Equal("", (string)received["imageurl"]);
            Assert.Equal(JTokenType.Array, received["actions"].Type);
            Assert.Empty(received["actions"]);
        }
    }
}
