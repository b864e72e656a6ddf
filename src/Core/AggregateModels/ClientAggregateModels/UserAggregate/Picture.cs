/*
 * Holds a typed picture URI with an Order value, though nothing here sorts by it.
 */
using System;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class Picture
    {
        public int Id { get; set; }
        public PictureType Type { get; set; }
        public string URI { get; set; }
        public int Order { get; set; }
    }
}
