/*
 * Extends ProviderItem with four activity counters and a badge, which is given as a label, a color
 * string and an icon URI.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class BoostProviderItemResponse : ProviderItem
    {
        public int TotalCalls { get; set; }
        public int TotalComments { get; set; }
        public int TotalVisitProfile { get; set; }
        public int TotalMessages { get; set; }

        //Badge info
        public string Badge { get; set; }
        public string BadgeColor { get; set; }
        public string BadgeIconURI { get; set; }
    }
}
