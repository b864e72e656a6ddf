/*
 * Pairs a category id and a date with the total click count for that day.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs
{
    public class PostCategoryDailyClicksItemResponse
    {
        public DateTime Date { get; set; }
        public int TotalClicksPerDay { get; set; }
        public int CategoryId { get; set; }
    }
}
