/*
 * Describes one agent contact entry: an id, a title with _FR and _AR suffixed variants, a phone
 * number, a picture, a visibility flag, and creation and update timestamps.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.SalesAgentDTOs
{
    public class GetSalesAgentContactResponse
    {
        public Guid Id { get; set; }
        public string AgentTitle { get; set; }
        public string AgentTitle_FR { get; set; }
        public string AgentTitle_AR { get; set; }
        public string AgentPhoneNumber { get; set; }
        public string AgentPicture { get; set; }
        public bool IsVisible { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
