/*
 * Holds one city as the selectors and the calculator use it. All values are set in the
 * constructor, and the protected setters keep code outside the class or its subclasses from
 * changing them.
 */
using System;
using AlmeNo.DataService.MobileApplication;
using System.Xml.Serialization;
using Android.Database;

namespace BelvaNex
{
    public class CityInfo
    {
        public CityInfo(string id, string name, string country, string region, DateTime lastModified, int sorting, bool isFrom)
        {
            this.Id = id;
            this.Name = name;
            this.Country = country;
            this.Region = region;
            this.LastModified = lastModified;
            this.Sorting = sorting;
            this.IsFrom = isFrom;
        }

        public string Id { get; protected set; }
        public string Name { get; protected set; }
        public string Country { get; protected set; }
        public string Region { get; protected set; }
        public DateTime LastModified { get; protected set; }
        public int Sorting { get; protected set; }
        public bool IsFrom { get; protected set; }
    }
}
