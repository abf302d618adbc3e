using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// This class is used to hold user collection. It is an  extended version of List of User
    /// that implements check for duplication and replaces the duplicate.
    /// </summary>
    public class UserInfoList : List<User>
    {
        /// <summary>
        /// Checks for duplication and adds user. If user with same pcid is present, existing user gets replaced.
        /// </summary>
        /// <param name="user"></param>
        /// <returns>Index of the replaced user or -1 in case the user was newly added.</returns>
        public new int Add(User user)
        {
            // Same replace-or-append rule as for licenses: the returned index is the replaced
            // slot, or -1 for a new user.
            int index = CheckIfPcidExist(user.Pcid);
            if (index < 0)
            {
                base.Add(user);
            }
            else
            {
                // A second registration for the same PCID overwrites the earlier user rather than
                // adding a duplicate.
                this[index] = user;
            }
            return index;
        }

        /// <summary>
        /// Checks if user with same pcid is present in the list
        /// </summary>
        /// <param name="pcid"></param>
        /// <returns></returns>
        private int CheckIfPcidExist(string pcid)
        {
            for (int i = 0; i < Count; i++)
            {
                // Case-sensitive ordinal match; a stored user with a null Pcid never matches.
                if (this[i].Pcid != null && this[i].Pcid.Equals(pcid))
                    return (i);
            }
            return (-1);
        }
    }
}
