using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Shared.Models
{
    /// <summary>
    /// One page of a list as the server sends it.
    /// </summary>
    public class PagedResponse<T>
    {
        public List<T> Data { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public bool HasNextPage { get; set; }
    }
}
