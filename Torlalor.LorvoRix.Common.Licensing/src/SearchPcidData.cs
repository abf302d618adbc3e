/*
 * Holds one record of six string fields, filled through properties or by parsing an encoded owner
 * string in SetUseInformation. Equals compares all six fields, while Compare orders records by
 * user name alone, so two records can sort as equal without being Equals.
 */
using System;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.Licensing
{
    public class SearchPcidData : IEquatable<SearchPcidData>, IComparer<SearchPcidData>
    {
        public string m_UserName;
        private string m_Company;
        private string m_PhoneNumber;
        private string m_EmailId;
        private string m_Pcid;
        private string m_Date;

        public string UserName { get { return m_UserName; } set { m_UserName = value; } }
        public string Company { get { return m_Company; } set { m_Company = value; } }
        public string PhoneNumber { get { return m_PhoneNumber; } set { m_PhoneNumber = value; } }
        public string EmailId { get { return m_EmailId; } set { m_EmailId = value; } }
        public string Pcid { get { return m_Pcid; } set { m_Pcid = value; } }
        public string Date { get { return m_Date; } set { m_Date = value; } }

        /// <summary>
        /// Reads key=value pairs separated by "|" and sets company, user name and phone, leaving
        /// other fields unchanged; for example "co=A%20B|name=Jo" gives Company "A B" and UserName
        /// "Jo".
        /// </summary>
        public void SetUseInformation(string owner)
        {
            string[] owners;

            // Decoding runs before splitting, so an encoded "|" or "=" inside a value acts as a
            // separator afterwards.
            owner = owner.Replace("%20", " ").Replace("%3D", "=").Replace("%7C", "|").Replace("%2E", "-").Replace("%2C", "'");

            owners = owner.Split('|');
            foreach (string ownerSubstring in owners)
            {
                // Only the first two parts are read; a known key with no "=" makes index 1 out of
                // range and throws.
                string[] infoCategory = ownerSubstring.Split('=');

                // Keys other than co, name and phone are skipped.
                switch (infoCategory[0])
                {
                    case "co":
                        m_Company = infoCategory[1];
                        continue;
                    case "name":
                        if (!String.IsNullOrEmpty(infoCategory[1]))
                            m_UserName = infoCategory[1];
                        else
                            m_UserName = "";
                        continue;
                    case "phone":
                        m_PhoneNumber = infoCategory[1];
                        continue;
                }
            }
        }

        /// <summary>
        /// Uses string equality on every field, so two null values match, and a null argument
        /// throws on its first member access.
        /// </summary>
        public bool Equals(SearchPcidData searchPcidData)
        {
            return ((this.Pcid == searchPcidData.Pcid)
                    && (this.Company == searchPcidData.Company)
                    && (this.Date == searchPcidData.Date)
                    && (this.EmailId == searchPcidData.EmailId)
                    && (this.PhoneNumber == searchPcidData.PhoneNumber)
                    && (this.UserName == searchPcidData.UserName));
        }

        /// <summary>
        /// Compares only user names with culture-sensitive CompareTo; a null user name on x throws.
        /// </summary>
        public int Compare(SearchPcidData x, SearchPcidData y)
        {
            return x.m_UserName.CompareTo(y.m_UserName);
        }
    }
}
