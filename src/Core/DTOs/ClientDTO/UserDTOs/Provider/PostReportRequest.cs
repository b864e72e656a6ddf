/*
 * Describes a report: a list of problem types, a source type, a free-text description, and the
 * reporting user's and provider's ids.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class PostReportRequest
    {
        public List<ReportProblemTypeItem> ProblemTypes { get; set; }
        public ReportSourceType SourceType { get; set; }
        public string Description { get; set; }
        public Guid UserId { get; set; }
        public Guid ProviderId { get; set; }
    }

    /// <summary>
    /// Wraps a single ProblemType, so the list holds objects rather than bare enum values.
    /// </summary>
    public class ReportProblemTypeItem
    {
        public ProblemType ProblemType { get; set; }
    }
}
