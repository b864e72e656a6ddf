/*
 * Describes one governorate entry: id, three name variants, latitude and longitude, a type and an
 * optional GovernorateId.
 */
using System.Text.Json.Serialization;

namespace Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO
{
    public class GetGovernoratesResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Name_AR { get; set; }
        public string Name_FR { get; set; }
        public double Latidude { get; set; }
        public double Longtidude { get; set; }
        /// <summary>
        /// Only System.Text.Json reads this attribute, writing Type as the enum member name instead
        /// of its number; Newtonsoft.Json ignores it.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public GovernorateType Type { get; set; }
        public int? GovernorateId { get; set; }
    }
}
