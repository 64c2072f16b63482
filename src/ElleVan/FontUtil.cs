/*
 * Caches FontFamily objects by name in a lazily created static dictionary, so repeated getFont
 * calls for one name return the same instance until clearFonts empties the cache.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace ElleVan {
public class FontUtil {
    private static Dictionary<string, FontFamily> fontTable;
    public static FontFamily getFont(string fontName) {
        if (fontTable == null) {
            fontTable = new Dictionary<string, FontFamily>();
        }
        if (fontTable.ContainsKey(fontName) == false) {
            fontTable.Add(fontName, new FontFamily(fontName));
        }
        return fontTable[fontName];
    }

    public static void clearFonts() {
        if (fontTable != null) {
            fontTable.Clear();
        }
    }
}
}
