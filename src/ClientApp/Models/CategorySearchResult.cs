/*
 * Builds a search display record from a service category, taking the name in the given culture's
 * language and copying the id and icon address unchanged.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using System.Globalization;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class CategorySearchResult
    {
        public CategorySearchResult(ServiceCategory category, CultureInfo culture)
        {

            // The match is an ordinal, case-sensitive substring test on the culture name, and "tn"
            // is tested before "fr", so a name containing both takes Name_AR; every other culture
            // falls back to Name.
            if (culture.Name.Contains("tn"))
            {
                Name = category.Name_AR;
            }
            else if (culture.Name.Contains("fr"))
            {
                Name = category.Name_FR;
            }
            else
            {
                Name = category.Name;
            }
            
            Id = category.Id;
            IconURI = category.IconURI;
        }
        public string Name { get; set; }
        public int Id { get; set; }

        public string IconURI { get; set; }
    }
}
