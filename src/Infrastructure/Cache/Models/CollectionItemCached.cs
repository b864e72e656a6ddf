using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Infrastructure.Cache.Models
{
    /// <summary>
    /// The cached list of one collection (e.g. the messages of one chat room), with its paging.
    /// </summary>
    public class CollectionItemCached<T>
    {
        public Guid Id { get; set; }
        public List<T> List { get; set; }
        public int LastPage { get; set; }
        public int TotalPages { get; set; }
        public CollectionType Type { get; set; }
    }
}
