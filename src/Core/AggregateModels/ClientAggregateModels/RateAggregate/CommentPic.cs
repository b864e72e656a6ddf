/*
 * Holds one comment picture as an id and a URI string.
 */
namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.RateAggregate
{
    public class CommentPic
    {
        public int Id { get; set; }
        public string URI { get; set; }
    }
}
