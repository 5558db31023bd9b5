/*
 * Converts strings such as "16dp" or " 12.5 SP " into pixel counts. Parse matches a number
 * followed by a unit word, lowercases the unit and looks it up in the table built by the
 * constructor. Both public methods then pass the value and unit to TypedValue.ApplyDimension with
 * the caller's DisplayMetrics. ToPixels throws on input that Parse rejects, while TryToPixels
 * reports it through its return value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Android.Util;

namespace Licensing
{
    internal class DimensionParser
    {
        /// <summary>
        /// The whole string must match, with optional whitespace around and between the parts;
        /// there is no sign, so "-4dp" is rejected.
        /// </summary>
        private readonly Regex pattern;
        private readonly Dictionary<string, ComplexUnitType> units;

        public float ToPixels(string text, DisplayMetrics metrics)
        {
            (bool, float, ComplexUnitType) parsed = Parse(text);
            if (!parsed.Item1)
            {
                throw new Java.Lang.NumberFormatException();
            }
            return TypedValue.ApplyDimension(parsed.Item3, parsed.Item2, metrics);
        }

        public bool TryToPixels(string text, DisplayMetrics metrics, out double pixels)
        {
            (bool, float, ComplexUnitType) parsed = Parse(text);
            bool ok = parsed.Item1;
            float value = parsed.Item2;
            ComplexUnitType unit = parsed.Item3;
            pixels = ok ? TypedValue.ApplyDimension(unit, value, metrics) : 0f;
            return ok;
        }

        private (bool, float, ComplexUnitType) Parse(string text)
        {
            // Only the first match is used; because of the anchors there is at most one.
            MatchCollection matches = pattern.Matches(text);
            if (matches.Count <= 0)
            {
                return (false, 0f, ComplexUnitType.Dip);
            }
            Match match = matches[0];
            float value = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            // Lowercasing makes the lookup case-insensitive, so "DP" finds "dp"; an unknown unit
            // such as "em" fails here, as does the no-match case above.
            string unitName = match.Groups[3].ToString().ToLower();
            if (!units.TryGetValue(unitName, out ComplexUnitType unit))
            {
                return (false, 0f, ComplexUnitType.Dip);
            }
            return (true, value, unit);
        }

        public DimensionParser()
        {
            pattern = new Regex("^\\s*(\\d+(\\.\\d+)*)\\s*([a-zA-Z]+)\\s*$");
            Dictionary<string, ComplexUnitType> map = new Dictionary<string, ComplexUnitType>();
            map.Add("px", ComplexUnitType.Px);
            map.Add("dip", ComplexUnitType.Dip);
            // "dip" and "dp" are two spellings of the same unit.
            map.Add("dp", ComplexUnitType.Dip);
            map.Add("sp", ComplexUnitType.Sp);
            map.Add("pt", ComplexUnitType.Pt);
            map.Add("in", ComplexUnitType.In);
            map.Add("mm", ComplexUnitType.Mm);
            units = map;
        }
    }
}
