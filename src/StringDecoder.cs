// Stand-in for the program's string decoder: it decodes nothing and hands back its argument unchanged.
namespace StickyNotes
{
    public static class StringDecoder
    {
        public static string Decode(string text)
        {
            return text;
        }

        public static string pd(string text)
        {
            return text;
        }
    }
}
