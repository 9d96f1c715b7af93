/*
 * Turns a cell value into text, with null giving empty text.
 */
namespace StickyNotes
{
    public static class CellValueHelper
    {
        public static string ToText(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}
