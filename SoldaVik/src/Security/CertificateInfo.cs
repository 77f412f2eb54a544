/*
 * Holds one certificate record from a JSON certificate-transparency search, mapping its snake_case
 * fields. SecurityOperationsService matches the serial number against the endpoint's certificate.
 */
using Newtonsoft.Json;

using System;

namespace SoldaVik.Security
{
    internal class CertificateInfo
    {
        [JsonProperty("common_name")]
        public string FriendlyName { get; set; }

        [JsonProperty("issuer_name")]
        public string IssuerName { get; set; }

        [JsonProperty("not_after")]
        public DateTime NotAfter { get; set; }

        [JsonProperty("not_before")]
        public DateTime NotBefore { get; set; }

        [JsonProperty("serial_number")]
        public string SerialNumber { get; set; }
    }
}
