/*
 * A display/value pair for list controls. The nested comparer treats two items as equal when their
 * Value strings match, ignoring Display, so sets and Distinct see them as one.
 */
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USListItem
    {
        public string Display { get; set; }
        public string Value { get; set; }

        public USListItem(string _display, string _value)
        {
            Display = _display;
            Value = _value;
        }

        public USListItem() { }

        public class EqualityComparer : IEqualityComparer<USListItem>
        {
            public bool Equals(USListItem x, USListItem y)
            {
                // Ordinal, case-sensitive string comparison; two null Values compare equal.
                return x.Value == y.Value;
            }

            public int GetHashCode(USListItem x)
            {
                // The hash uses Value only, matching Equals; a null Value throws.
                return x.Value.GetHashCode();
            }
        }
    }

}
