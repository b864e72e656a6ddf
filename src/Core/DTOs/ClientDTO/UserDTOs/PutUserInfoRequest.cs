/*
 * Carries edits to a user's profile: name, birthday, skills and certification text, experience and
 * gender, plus picture changes split into a new profile picture, the existing pictures and new
 * gallery pictures.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Picture;
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs
{
    public class PutUserInfoRequest
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The birthday is nullable, so a missing value is null rather than the DateTime default.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string SkillsDescription { get; set; }
        public string Certafication { get; set; }
        public UserYearExperience YearExperience { get; set; }
        public Gender Gender { get; set; }

        //Manage Profile pictures
        public PutPicturesItemRequest NewProfilePicture { get; set; }
        /// <summary>
        /// Existing pictures use the aggregate Picture model, which is fully qualified because
        /// Picture also names a namespace here; new pictures use PutPicturesItemRequest.
        /// </summary>
        public ICollection<Core.AggregateModels.ClientAggregateModels.UserAggregate.Picture> OldPictures { get; set; }
        public ICollection<PutPicturesItemRequest> NewGalleryPictures { get; set; }
        public double ProfileCompletedPerPercent { get; set; }
    }
}
