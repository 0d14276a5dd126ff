/*
 * Groups four path strings: brochure, default picture, home and promo.
 */
namespace ObroTra.Models
{
    public class Path
    {
        public string Brochure { get; set; }
        public string DefaultPicture { get; set; }
        public string Home { get; set; }
        public string Promo { get; set; }
    }
}
