/*
 * Maps a figure number to a Color. Two fixed tables are keyed 1 to 20: a base set and a second set
 * with the same keys. GetColorByKey picks one table, folds the key into range and parses the
 * stored hex string into a Unity Color. Both tables are filled once, in the static constructor,
 * before first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FigureColors {
    /// <summary>
    /// Base colors, read when isBaseColor is true.
    /// </summary>
    static Dictionary<int, String> colorsDictionary;
    /// <summary>
    /// Second color set with the same 1 to 20 keys, read when isBaseColor is false.
    /// </summary>
    static Dictionary<int, String> colorsDictionary2;
    static FigureColors() {
        Dictionary<int, String> dictionary = new Dictionary<int, String>();
        dictionary.Add(1, "#ffb545");
        dictionary.Add(2, "#ae45ff");
        dictionary.Add(3, "#00deff");
        dictionary.Add(4, "#ff4583");
        dictionary.Add(5, "#454bff");
        dictionary.Add(6, "#ff7d45");
        dictionary.Add(7, "#00f381");
        dictionary.Add(8, "#e645ff");
        dictionary.Add(9, "#ffe645");
        dictionary.Add(10, "#ff4444");
        dictionary.Add(11, "#d2f300");
        dictionary.Add(12, "#ff45c1");
        dictionary.Add(13, "#7645ff");
        dictionary.Add(14, "#45ff76");
        dictionary.Add(15, "#4583ff");
        dictionary.Add(16, "#e6ff45");
        dictionary.Add(17, "#00edbd");
        dictionary.Add(18, "#91f300");
        dictionary.Add(19, "#45bbff");
        dictionary.Add(20, "#51f300");
        colorsDictionary = dictionary;

        colorsDictionary2 = new Dictionary<int, string>
        {
            { 1,"#e68a00" },
            { 2,"#7e00df" },
            { 3,"#00d2e0" },
            { 4,"#e2004b" },
            { 5,"#0007e1" },
            { 6,"#e74600" },
            { 7,"#00e278" },
            { 8,"#c400e3" },
            { 9,"#e7c800" },
            { 10,"#e70000" },
            { 11,"#08e800" },
            { 12,"#e60099" },
            { 13,"#3c00e2" },
            { 14,"#00e33c" },
            { 15,"#004ce4" },
            { 16,"#c6e500" },
            { 17,"#00deb2" },
            { 18,"#4de700" },
            { 19,"#008ee0" },
            { 20,"#8ae500" }
        };

    }
    static public Color GetColorByKey(int key, bool isBaseColor = true) {
        Dictionary<int, String> currentColorsDictionary = isBaseColor ? colorsDictionary : colorsDictionary2;

        // Keys above 20 wrap by modulo, so 23 becomes 3. A key of 40 becomes 0, which has no entry
        // and falls back to key 1 below. Keys of 0 or less are not wrapped and fall back to key 1
        // the same way.
        if(key > 20) {
            key = key % 20;
        }

        // пробуем получить колор, если фейлимся, устанавливаем в дефолтовое значение
        Color color;
        string value = String.Empty;
        // The lookup falls back to key 1, so any missing key still yields that table's first color
        // instead of an empty string.
        if(!currentColorsDictionary.TryGetValue(key, out value)) {
            currentColorsDictionary.TryGetValue(1, out value);
        }

        ColorUtility.TryParseHtmlString(value, out color);
        return color;
    }
}
