using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// This class is used to hold license collection. It is an  extended version of List of License
    /// that implements check for duplication and replaces the duplicate.
    /// </summary>
    public class CustomLicenseList : List<License>
    {
        /// <summary>
        /// Checks for duplication and adds license. If license with same pcid is present, existing license gets replaced.
        /// </summary>
        /// <param name="license"></param>
        /// <returns>Index of the replaced license or -1 in case the license was newly added.</returns>
        public new int Add(License license)
        {
            // Index is looked up before the add, so the value returned is the slot that was
            // overwritten, or -1 when the license was appended.
            int index = CheckIfPcidExist(license.Pcid);
            if (index < 0)
            {
                base.Add(license);
            }
            else
            {
                // Replacing in place keeps the list order and count unchanged when the same PCID
                // arrives again.
                this[index] = license;
            }
            return index;
        }

        /// <summary>
        /// Checks if license with same pcid is present in the list
        /// </summary>
        /// <param name="pcid"></param>
        /// <returns></returns>
        private int CheckIfPcidExist(string pcid)
        {
            for (int i = 0; i < Count; i++)
            {
                // The comparison is ordinal and case-sensitive, and calls Equals on the stored
                // entry, so an entry with a null Pcid throws here; a null argument only yields
                // false.
                if (this[i].Pcid.Equals(pcid))
                    return (i);
            }
            // An empty list always reaches this line, so the first license added is always
            // appended.
            return (-1);
        }
    }
}
