/*
 * Describes one category node; Children nests further categories to form a tree and stays null
 * until a caller or deserializer assigns it.
 */
using ObroTra.ViewModels.Base;
using System.Collections.ObjectModel;

namespace ObroTra.Models
{
    public class Category : ExtendedBindableObject
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string ID { get; set; }
        public string Icon { get; set; }
        public ObservableCollection<Category> Children { get; set; }
    }
}
