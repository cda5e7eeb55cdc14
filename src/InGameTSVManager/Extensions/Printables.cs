using System;
using System.Collections.Generic;
using System.Text;

namespace Extensions.Printables
{
    // How ToPrintableString lays out a collection: on one line, or one item per line.
    public enum PrintDir
    {
        Horizontal,
        Vertical
    }

    public static class PrintableExtensions
    {
        // "[a, b]" or "[\n\ta\n\tb\n]", each item written by print; for logs such as InGameTSVManager.TSVData.ToString().
        public static string ToPrintableString<T>(this IEnumerable<T> items, Func<T, string> print, PrintDir dir = PrintDir.Horizontal)
        {
            if (items == null)
            {
                return "null";
            }

            StringBuilder text = new StringBuilder("[");
            bool first = true;
            foreach (T item in items)
            {
                if (dir == PrintDir.Vertical)
                {
                    text.Append("\n\t");
                }
                else if (!first)
                {
                    text.Append(", ");
                }
                text.Append(print(item));
                first = false;
            }
            if (dir == PrintDir.Vertical && !first)
            {
                text.Append("\n");
            }
            return text.Append("]").ToString();
        }
    }
}
