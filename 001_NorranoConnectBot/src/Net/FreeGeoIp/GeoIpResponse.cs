/*
 * Models the JSON object returned by an IP geolocation lookup, shaped like the sample above, and
 * uses Newtonsoft attributes to map its underscore keys to PascalCase properties. Clone produces a
 * field-by-field copy. Equals compares every field in declaration order and stops at the first
 * difference.
 */
namespace Norrano.ConnectBot.Net.FreeGeoIp
{
    /* 
      {
        "ip": "203.0.113.10",
        "country_code": "XX",
        "country_name": "Country",
        "region_code": "RGN",
        "region_name": "Region",
        "city": "City",
        "zip_code": "",
        "time_zone": "Area/City",
        "latitude": 0.0,
        "longitude": 0.0,
        "metro_code": 0
      }
     */
    public class GeoIpResponse
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeoIpResponse"/> class.
        /// </summary>
        public GeoIpResponse()
        {
            // Every field except ZipCode gets a default here; ZipCode stays null until
            // deserialization or a caller sets it.
            this.Ip = string.Empty;
            this.CountryCode = string.Empty;
            this.CountryName = string.Empty;
            this.RegionCode = string.Empty;
            this.RegionName = string.Empty;
            this.City = string.Empty;
            this.TimeZone = string.Empty;
            this.Latitude = 0;
            this.Longitude = 0;
            this.MetroCode = 0;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Has no attribute. On read, Newtonsoft's name matching ignores case, so the key ip binds
        /// here; on write, the key is Ip.
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// Each JsonProperty name binds the underscore key in the response to its property, in both
        /// reading and writing.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "country_code")]
        public string CountryCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "country_name")]
        public string CountryName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "region_code")]
        public string RegionCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "region_name")]
        public string RegionName { get; set; }

        /// <summary>
        /// Binds to the key city through the same case-insensitive matching as Ip.
        /// </summary>
        public string City { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "zip_code")]
        public string ZipCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "time_zone")]
        public string TimeZone { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute(PropertyName="metro_code")]
        public int MetroCode { get; set; }


        /// <summary>
        /// Every field is a string or a number, so copying the values gives an object that shares
        /// nothing mutable with the original.
        /// </summary>
        public object Clone()
        {
            return new GeoIpResponse()
            {
                Ip = this.Ip,
                CountryCode = this.CountryCode,
                CountryName = this.CountryName,
                RegionCode = this.RegionCode,
                RegionName = this.RegionName,
                City = this.City,
                ZipCode = this.ZipCode,
                TimeZone = this.TimeZone,
                Latitude = this.Latitude,
                Longitude = this.Longitude,
                MetroCode = this.MetroCode
            };
        }

        public bool Equals(GeoIpResponse other)
        {
            bool result = false;

            // string.Compare here is case-sensitive and culture-aware, so XX and xx differ. A null
            // string and an empty string also differ.
            if (string.Compare(this.Ip, other.Ip) != 0)
            {
                return result;
            }

            if (string.Compare(this.CountryCode, other.CountryCode) != 0)
            {
                return result;
            }

            if (string.Compare(this.CountryName, other.CountryName) != 0)
            {
                return result;
            }

            if (string.Compare(this.RegionCode, other.RegionCode) != 0)
            {
                return result;
            }

            if (string.Compare(this.RegionName, other.RegionName) != 0)
            {
                return result;
            }

            if (string.Compare(this.City, other.City) != 0)
            {
                return result;
            }

            if (string.Compare(this.ZipCode, other.ZipCode) != 0)
            {
                return result;
            }

            if (string.Compare(this.TimeZone, other.TimeZone) != 0)
            {
                return result;
            }

            // The numeric fields are checked only after all the text fields match.
            if (this.Latitude != other.Latitude)
            {
                return result;
            }

            if (this.Longitude != other.Longitude)
            {
                return result;
            }

            if (this.MetroCode != other.MetroCode)
            {
                return result;
            }

            result = true;
            return result;
        }
        #endregion
    }
}
