/*
 * Holds one record of location and network details as settable properties: place names, codes,
 * lat/lon coordinates as floats, provider and organisation names, a query string and a status
 * string, with no logic of its own.
 */
namespace notifierlib
{
    public class GeoInfo
    {
        public string _as { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string countryCode { get; set; }
        public string isp { get; set; }
        public float lat { get; set; }
        public float lon { get; set; }
        public string org { get; set; }
        public string query { get; set; }
        public string region { get; set; }
        public string regionName { get; set; }
        public string status { get; set; }
        public string timezone { get; set; }
        public string zip { get; set; }
    }
}
