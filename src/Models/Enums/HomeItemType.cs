/*
 * Kinds of content a home entry can hold: image, text or link.
 */
namespace ObroTra.Models.Enums
{
    public enum HomeItemType
    {
        Image,
        Text,
        URL
    }
}
