/*
 * Carries one app document's type, status, country code, timestamps and descriptions in three
 * parallel fields, with no behavior.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs
{
    public class GetAppDocsResponse 
    {
        public Guid Id { get; set; }

        public DocumentType Type { get; set; }
        public DocumentStatus Status { get; set; }
        public ContryCode ContryCode { get; set; }
        public string Description { get; set; }
        public string Description_AR { get; set; }
        public string Description_FR { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date reads DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
