/*
 * Holds a contact message, given as a subject and a description, together with the sending user's
 * id and phone number.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.ContactUsDTOs
{
    public class PostContactUsRequest
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public Guid UserId { get; set; }
        public string UserPhoneNumber { get; set; }
    }
}
