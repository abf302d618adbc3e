/*
 * Represents a horsepower rating as a nullable number plus an optional SA or EX suffix, and
 * formats it for display. The nested comparer treats two ratings as equal only when both the
 * number and the suffix match, and it hashes both parts to agree with that.
 */
using System;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    public class HP
    {
        public enum HPExtension
        {
            None,
            SA,
            EX
        }

        public HPExtension Extension { get; set; }
        public Int32? HorsePower { get; set; }

        public string Display 
        {
            get 
            {
                if (!this.HorsePower.HasValue)
                    return null;

                // For example, 450 with EX gives "450EX" and 450 with None gives "450"; an unset
                // HorsePower gives null whatever the suffix.
                if (this.Extension != HPExtension.None)
                    return this.HorsePower.ToString() + Extension.ToString();
                return this.HorsePower.ToString();
            }
        }

        public class HPEqualityComparer : IEqualityComparer<HP>
        {
            public bool Equals(HP x, HP y)
            {
                return x.HorsePower == y.HorsePower && x.Extension == y.Extension;
            }

            public int GetHashCode(HP x)
            {
                return x.HorsePower.GetHashCode() ^ x.Extension.GetHashCode();
            }
        }


        public HP(Int32 _hp, HPExtension _extension)
        {
            this.HorsePower = _hp;
            this.Extension = _extension;
        }

        public HP() { }
    }
}
