using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Infrastructure.Cache.Models
{
    /// <summary>
    /// One page of a cached list, with its paging.
    /// </summary>
    public class LastCachedListItem<T>
    {
        public int LastPage { get; set; }
        public int TotalPages { get; set; }
        public List<T> List { get; set; }
    }
}
