/*
 * Describes one app update with its target OS, build number, version text, forced flag and dates.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppUpdateDTOs
{
    public class GetAppUpdateByIdResponse 
    {

        public Guid Id { get; set; }

        public UpdateOsType UpdateOS { get; set; }
        public int BuildNumber { get; set; }
        public string Version { get; set; }
        public bool IsForced { get; set; }
        public DateTime UploadedDate { get; set; }
        /// <summary>
        /// Non-nullable and separate from IsForced, so it holds a value even when the update is not
        /// forced.
        /// </summary>
        public DateTime ForceUpdateDate { get; set; }

        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
