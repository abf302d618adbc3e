/*
 * Holds up to four recommendation texts in two forms, as four separate string properties and as a
 * list, with each constructor filling one form from the other. After construction the two forms
 * are not kept in step: setting Recommendation_3 leaves the list unchanged, and editing the list
 * leaves the fields unchanged. A default-constructed value has null in all five fields.
 */
using System;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public struct RecommendationStructure
    {
        private String m_Recommendation_1;
        private String m_Recommendation_2;
        private String m_Recommendation_3;
        private String m_Recommendation_4;

        private List<String> m_Recommendations;

        public String Recommendation_1
        {
            get { return m_Recommendation_1; }
            set { m_Recommendation_1 = value; }
        }

        public String Recommendation_2
        {
            get { return m_Recommendation_2; }
            set { m_Recommendation_2 = value; }
        }

        public String Recommendation_3
        {
            get { return m_Recommendation_3; }
            set { m_Recommendation_3 = value; }
        }

        public String Recommendation_4
        {
            get { return m_Recommendation_4; }
            set { m_Recommendation_4 = value; }
        }

        public List<String> Recommendations
        {
            get { return m_Recommendations; }
            set { m_Recommendations = value; }
        }

        public RecommendationStructure(String recomm1, String recomm2, String recomm3, String recomm4)
        {
            m_Recommendation_1 = recomm1;
            m_Recommendation_2 = recomm2;
            m_Recommendation_3 = recomm3;
            m_Recommendation_4 = recomm4;

            m_Recommendations = new List<string> ();

            m_Recommendations.Add (recomm1);
            m_Recommendations.Add (recomm2);
            // The first two texts are always listed, even when empty; the third and fourth are
            // listed only when non-empty, and a null third or fourth throws NullReferenceException
            // at Length.
            if (recomm3.Length > 0)
                m_Recommendations.Add (recomm3);

            if (recomm4.Length > 0)
                m_Recommendations.Add (recomm4);
        }

        public RecommendationStructure(List<String> list)
        {
            // The caller's list is kept by reference, so its later edits show through
            // Recommendations but not through the four fields copied below.
            m_Recommendations = list;

            String[] strList = new String[list.Count];

            int index = 0;
            foreach (String rec in list)
            {
                strList [index] = rec;
                ++index;
            }

            m_Recommendation_1 = string.Empty;
            m_Recommendation_2 = string.Empty;
            m_Recommendation_3 = string.Empty;
            m_Recommendation_4 = string.Empty;

            // An empty list throws IndexOutOfRangeException here, so at least one item is
            // required; for ["a", "b", ""] the fields become a, b, empty, empty, and items past
            // the fourth stay only in the list.
            m_Recommendation_1 = strList [0];

            if (list.Count >= 2)
            {
                m_Recommendation_2 = strList [1];

                if (list.Count > 2)
                {
                    if (strList [2] != null && strList [2].Length > 0)
                        m_Recommendation_3 = strList [2];
                }
                if (list.Count > 3)
                {
                    if (strList [3] != null && strList [3].Length > 0)
                        m_Recommendation_4 = strList [3];
                }
            }
        }
        /// <summary>
        /// Concatenates the four fields with no separator; a null field adds nothing.
        /// </summary>
        public override String ToString()
        {
            return m_Recommendation_1 + m_Recommendation_2+ m_Recommendation_3 + m_Recommendation_4;
        }
    }
}
