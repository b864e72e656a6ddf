/*
 * Holds one skill keyword string with its id.
 */
namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class SkillsKeyWord
    {
        public int Id { get; set; }
        public string KeyWord { get; set; }
    }
}
