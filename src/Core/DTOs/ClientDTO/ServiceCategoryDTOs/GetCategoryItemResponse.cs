/*
 * Describes one category by an integer id, a name with _AR and _FR suffixed variants, and an icon
 * URI.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs
{
    public class GetCategoryItemResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Name_AR { get; set; }
        public string Name_FR { get; set; }
        public string IconURI { get; set; }
    }
}
