/*
 * Describes the chain's stores and supplies a fixed list of three built in code, with code, name,
 * contact details, opening hours, pictures and coordinates. Maps turns the coordinates into a maps
 * link, and ToString gives the name, so a Picker or list showing Store objects displays the store
 * names.
 */
using System.Collections.Generic;

namespace ObroTra.Models
{
    /// <summary>
    /// A store of the chain. Code is the value kept in Settings.Shop and used for stock per store.
    /// Route is filled from the route service when the store list is shown.
    /// </summary>
    public class Store
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ScheduleMtF { get; set; }
        public string ScheduleSat { get; set; }
        public string ScheduleSun { get; set; }
        public string Image { get; set; }
        public string Background { get; set; }
        /// <summary>
        /// Decimal degrees; a negative latitude lies south of the equator.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Route { get; set; }
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Address for the phone's maps application.
        /// </summary>
        public string Maps => "https://maps.google.com/?q=" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Gives the name to any control that shows the object through ToString, such as a Picker
        /// without a display binding.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Builds a new list on every call, in display order.
        /// </summary>
        public static List<Store> GetList()
        {
            // Each call makes new objects, so a Route or IsFavorite set on one list is not seen in
            // the next; callers that change them must keep their own list.
            var list = new List<Store>();

            // ShopConverter finds names by these codes (PL, CP, GB); a code not in this list is
            // shown as the raw code.
            list.Add(new Store
            {
                Code = "PL",
                Name = "Port Louis",
                Address = "12 Royal Street, Port Louis",
                Phone = "+230 210 0001",
                Email = "portlouis@homestore.example",
                ScheduleMtF = "Mon-Fri 8:30-18:00",
                ScheduleSat = "Sat 8:30-17:00",
                ScheduleSun = "Sun closed",
                Image = "STORE_PL.jpg",
                Background = "Map.png",
                Latitude = -20.1609,
                Longitude = 57.5012
            });

            list.Add(new Store
            {
                Code = "CP",
                Name = "Curepipe",
                Address = "5 Sir John Pope Hennessy Street, Curepipe",
                Phone = "+230 670 0002",
                Email = "curepipe@homestore.example",
                ScheduleMtF = "Mon-Fri 9:00-18:30",
                ScheduleSat = "Sat 9:00-17:00",
                ScheduleSun = "Sun 9:00-12:30",
                Image = "STORE_CP.jpg",
                Background = "Map.png",
                Latitude = -20.3163,
                Longitude = 57.5259
            });

            list.Add(new Store
            {
                Code = "GB",
                Name = "Grand Baie",
                Address = "Royal Road, Grand Baie",
                Phone = "+230 263 0003",
                Email = "grandbaie@homestore.example",
                ScheduleMtF = "Mon-Fri 9:00-19:00",
                ScheduleSat = "Sat 9:00-19:00",
                ScheduleSun = "Sun 9:00-13:00",
                Image = "STORE_GB.jpg",
                Background = "Map.png",
                Latitude = -20.0064,
                Longitude = 57.5806
            });

            return list;
        }
    }
}
