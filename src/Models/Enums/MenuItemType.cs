/*
 * Kinds of menu entry. Values run 0 to 3 in declaration order, so reordering them changes any
 * stored number.
 */
namespace ObroTra.Models.Enums
{
    public enum MenuItemType
    {
        Page,
        Separator,
        Uri,
        Logout
    }
}
