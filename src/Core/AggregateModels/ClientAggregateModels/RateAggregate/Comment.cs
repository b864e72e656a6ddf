/*
 * Carries a comment's text and feeling, together with its attached CommentPic entries.
 */
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.RateAggregate
{
    public class Comment
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public FeelingType Feeling { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until something assigns it.
        /// </summary>
        public ICollection<CommentPic> Pictures { get; set; }
    }
}
