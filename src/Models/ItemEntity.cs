/*
 * Stores an item as a SQLite row with an auto-increment key and maps it back to the display model.
 */
using ObroTra.Interfaces;
using ObroTra.ViewModels.Base;
using SQLite;

namespace ObroTra.Models
{
    public class ItemEntity : ISQLiteEntity
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string itemNo { get; set; }
        public string description { get; set; }
        public string icon { get; set; }

        /// <summary>
        /// Copies only number, description and icon. Price, inventory, detail and links stay null,
        /// and the row id is dropped.
        /// </summary>
        public Item ToItem()
        {
            return new Item
            {
                ItemNo = this.itemNo,
                Description = this.description,
                Icon = this.icon
            };
        }
    }
}
