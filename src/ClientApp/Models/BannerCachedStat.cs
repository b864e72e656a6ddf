/*
 * Holds only a banner id, used to mark that banner's views as counted.
 */
using System;
namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class BannerCachedStat
    {
        public Guid Id { get; set; }

    }
}
