/*
 * Looks up addresses by postcode and house number over HTTP and turns the JSON reply into a tree
 * of plain objects. GetAdres builds a client from the configured base URL and key header, fetches
 * the adressen resource, and deserializes the reply into AdresIOHalCollection, whose isValid and
 * errorMsg report the outcome to the caller. The nested classes mirror the reply's _links and
 * _embedded sections. Every property starts with a non-null default, so members missing from the
 * JSON keep an empty value rather than null.
 */
using Newtonsoft.Json;
using System;

namespace Dradavex.Framework.Api.Kadaster
{
    public class APIClient
    {
        /// <summary>
        /// Relative request paths resolve against this base, and the trailing slash matters: Uri
        /// combining keeps the last segment only when the base ends in a slash, so "adressen" lands
        /// under v2/ instead of replacing it.
        /// </summary>
        public string APIUrl { get; set; } = "https://api.bag.kadaster.nl/lvbag/individuelebevragingen/v2/";

        /// <summary>
        /// Sent as the X-Api-Key header on every request made by GetAdres.
        /// </summary>
        public string APIKey { get; set; } = "YOUR_KADASTER_API_KEY";

        /// <summary>
        /// Blocks on the request through .Result, so the caller waits for the whole reply. Failures
        /// in the request, a non-success status, or invalid JSON are caught and reported through
        /// isValid and errorMsg.
        /// </summary>
        public AdresIOHalCollection GetAdres(string postcode, string huisnummer)
        {
            // Starting from an empty collection gives the catch block an object to flag when the
            // failure happens before deserialization assigns one.
            AdresIOHalCollection result = new AdresIOHalCollection();
            try
            {
                // call Kadaster api based on postcode and huisnummer
                using var client = new System.Net.Http.HttpClient()
                {
                    BaseAddress = new Uri(APIUrl),
                    DefaultRequestHeaders = { { "X-Api-Key", APIKey } }
                };

                // The query is built by plain concatenation of both arguments onto the relative
                // path.
                var content = client.GetStringAsync("adressen?postcode=" + postcode + "&huisnummer=" + huisnummer).Result;
                // A "null" response body would make result null; the next line would then throw,
                // and the catch would throw again on the null result, out to the caller.
                result = JsonConvert.DeserializeObject<AdresIOHalCollection>(content);
                // Set only after both the fetch and the parse have completed, so true means a
                // reply was read.
                result.isValid = true;
            }
            catch (Exception e)
            {
                // When the request or parse failed, result is still the initial object, so
                // _embedded.adressen stays an empty array and callers looping over it see no
                // addresses.
                result.isValid = false;
                result.errorMsg = e.Message;

            }

            return result;
        }
    }

    /// <summary>
    /// Root of the reply. isValid and errorMsg are filled by GetAdres, not by the reply itself.
    /// </summary>
    public class AdresIOHalCollection
    {
        public bool isValid { get; set; } = false;

        public _Links _links { get; set; } = new _Links();

        public _Embedded _embedded { get; set; } = new _Embedded();

        public string errorMsg { get; set; } = string.Empty;
    }

    public class _Links
    {
        public Self self { get; set; } = new Self();
    }

    public class Self
    {
        public string href { get; set; } = string.Empty;
    }

    public class _Embedded
    {
        public Adressen[] adressen { get; set; } = new Adressen[0];
    }

    public class Adressen
    {
        public int huisnummer { get; set; } = 0;
        public string openbareRuimteNaam { get; set; } = string.Empty;
        public string korteNaam { get; set; } = string.Empty;
        public string postcode { get; set; } = string.Empty;
        public string woonplaatsNaam { get; set; } = string.Empty;
        public string nummeraanduidingIdentificatie { get; set; } = string.Empty;
        public string openbareRuimteIdentificatie { get; set; } = string.Empty;
        public string woonplaatsIdentificatie { get; set; } = string.Empty;
        public string adresseerbaarObjectIdentificatie { get; set; } = string.Empty;
        public string[] pandIdentificaties { get; set; } = new string[0];
        public string adresregel5 { get; set; } = string.Empty;
        public string adresregel6 { get; set; } = string.Empty;
        /// <summary>
        /// Per-address links use their own class because they carry more members than the top-level
        /// _Links.
        /// </summary>
        public _Links1 _links { get; set; } = new _Links1();
    }

    public class _Links1
    {
        public Self1 self { get; set; } = new Self1();
        public Openbareruimte openbareRuimte { get; set; } = new Openbareruimte();
        public Nummeraanduiding nummeraanduiding { get; set; } = new Nummeraanduiding();
        public Woonplaats woonplaats { get; set; } = new Woonplaats();
        public Adresseerbaarobject adresseerbaarObject { get; set; } = new Adresseerbaarobject();
        public Panden[] panden { get; set; } = new Panden[0];
    }

    public class Self1
    {
        public string href { get; set; } = string.Empty;
    }

    public class Openbareruimte
    {
        public string href { get; set; } = string.Empty;
    }

    public class Nummeraanduiding
    {
        public string href { get; set; } = string.Empty;
    }

    public class Woonplaats
    {
        public string href { get; set; } = string.Empty;
    }

    public class Adresseerbaarobject
    {
        public string href { get; set; } = string.Empty;
    }

    public class Panden
    {
        public string href { get; set; } = string.Empty;
    }

}
