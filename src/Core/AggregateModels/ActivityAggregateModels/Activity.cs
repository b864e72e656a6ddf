/*
 * Holds one activity entry as plain settable properties with no behavior or validation. Its title
 * and description each come in unsuffixed, _AR and _FR copies kept side by side.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels
{
    public class Activity 
    {
        public int Id { get; set; }
        public string IconURI { get; set; }
        public string Title { get; set; }
        public string Title_AR { get; set; }
        public string Title_FR { get; set; }
        public string Description { get; set; }
        public string Description_AR { get; set; }
        public string Description_FR { get; set; }
        public ActivityDesignType DesignType { get; set; }
        public ActivityType ActivityType { get; set; }
        public ActivityFunctionType FunctionType { get; set; }
        public bool IsReaded { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Plain int and Guid with no linked object, so an unset value reads 0 or Guid.Empty.
        /// </summary>
        public int FuntionTargetId { get; set; }
        public Guid FunctionUserId { get; set; }
    }
}
