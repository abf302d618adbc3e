using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using static Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using static Torlalor.LorvoRix.PowerSpec.ProfileManagement.ProfileManager;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{

    /// <summary>
    /// Every query of an instance goes through one DatabaseLoader, so the instance should be
    /// disposed to release that loader.
    /// </summary>
    public sealed class EquipmentProvider : IEquipmentProvider, IDisposable
    {
        /// <summary>
        /// Sole field; created in the constructor, used by every query method and released in
        /// Dispose.
        /// </summary>
        private DatabaseLoader m_DatabaseLoader;

        public EquipmentProvider()
        {
            // Each provider owns its own loader instance rather than sharing one.
            m_DatabaseLoader = new DatabaseLoader();
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, for example a'b
        /// becomes a''b. A null value stays null, and string concatenation then inserts it as empty
        /// text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Gets the manufacturers of the specified equipment.
        /// </summary>
        /// <param name="equipmentType">The equipment type to query the manufacturers for.</param>
        /// <param name="msg">The query error message.</param>
        /// <returns>A collection of manufacturer names, or null if an error is encountered.</returns>
        public ReadOnlyCollection<string> GetManufacturers(EquipmentType equipmentType, out string msg)
        {
            string manufacturer;
            msg = "";
            SqlCeResultSet rs;
            // Only building and running the query is guarded here. Reading rows afterwards is
            // guarded only in the axle window branch.
            try
            {
                // In the special mode, the query comes from the helper below. Otherwise the table
                // name is built from the enum value, so EquipmentType.Tire reads
                // Tire_Manufacturers.
                if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage)
                {
                    string queryString = string.Empty;
                    queryString = GetQueryForManufactureOfSamrtAdvantage(equipmentType);
                    rs = m_DatabaseLoader.ExecuteQuery(queryString);
                }
                else
                {
                    rs = m_DatabaseLoader.ExecuteQuery("SELECT Manufacturers FROM " + equipmentType + "_Manufacturers");
                }
              
            }
            catch (Exception ex)
            {
                // Any exception from the query makes the whole call return null, and msg carries
                // the message. Callers must check for null before using the list.
                msg = ex.Message;
                return null;
            }

            List<string> manufacturers = new List<string>();
            if (rs != null)
            {
                while (rs.Read())
                {
                    // Only the two engine codes get ratio filtering. For any other engine, every
                    // row's first column is added as it is.
                    if (GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX15" || GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX12")
                    {
                        // In this branch each row holds a manufacturer and a comma-separated ratio
                        // list, and the ratio window decides whether that manufacturer is listed.
                        if (equipmentType == EquipmentType.Axle && ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage)
                        {
                            // A fresh DataTable per row holds that row's ratios as decimals, so
                            // DataTable.Select can test the numeric range.
                            DataTable dt = new DataTable();
                            try
                            {
                                string strRange = string.Empty;
                                var manuf = Convert.ToString(rs.GetString(0));
                                // A row whose Ratios column is null adds nothing, so a
                                // manufacturer whose rows all have null ratios is left out.
                                if (!rs.IsDBNull(1))
                                {
                                    var ratios = Convert.ToString(rs.GetString(1));
                                    // Ratios are stored with a trailing comma, so the last
                                    // character is removed before splitting: "2.64,2.85," becomes
                                    // "2.64,2.85" and then ["2.64","2.85"]. An empty ratio string
                                    // makes Remove throw, which the catch below turns into a null
                                    // result.
                                    string[] arrRatios = ratios.Remove(ratios.Length - 1, 1).Split(',');
                                    dt.Clear();
                                    dt.Columns.Add("Manufacturer");
                                    dt.Columns.Add("Ratio", System.Type.GetType("System.Decimal"));
                                    foreach (string str in arrRatios)
                                    {
                                        // Empty pieces, such as those from doubled commas, are
                                        // skipped. Text that is not numeric makes
                                        // Convert.ToDecimal throw, and the call then returns null.
                                        if (!str.ToString().Equals(""))
                                        {
                                            DataRow dr = dt.NewRow();
                                            dr["Manufacturer"] = manuf;
                                            dr["Ratio"] = Convert.ToDecimal(str);
                                            dt.Rows.Add(dr);
                                        }
                                    }
                                    DataRow[] foundRows = null;
                                    if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                                    {
                                        // A maker stays in the list only if at least one of its
                                        // axle ratios falls inside the inclusive window for the
                                        // current engine: 2.64 to 2.93 for ISX15, 2.85 to 3.61
                                        // for ISX12.
                                        foundRows = dt.Select("Ratio >=2.64 and Ratio <=2.93");
                                    }
                                    else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                                    {
                                        foundRows = dt.Select("Ratio >=2.85 and Ratio <=3.61");
                                    }
                                    // Example: a row with "3.08,3.25," has no ratio inside 2.64 to
                                    // 2.93, so the manufacturer is dropped for the first engine
                                    // code, but it is kept for the second because both values lie
                                    // in 2.85 to 3.61.
                                    if (foundRows != null && foundRows.Count() > 0)
                                    {
                                        // Every row of dt carries the same manufacturer, so column
                                        // 0 of the first matching row is just this row's
                                        // manufacturer.
                                        manufacturer = Convert.ToString(foundRows[0][0]);
                                        // The axle query is DISTINCT over manufacturer and
                                        // ratio-list pairs, so one manufacturer can arrive in
                                        // several rows. The Contains check keeps a single entry.
                                        if (!manufacturers.Contains(manufacturer))
                                        {
                                            manufacturers.Add(manufacturer);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A parse failure in any one row abandons the whole list and
                                // returns null with the message.
                                msg = ex.Message;
                                dt.Dispose();
                                return null;
                            }
                        }

                        else
                        {
                            // No duplicate check on this path. The list holds whatever rows the
                            // query returned.
                            manufacturer = rs.GetString(0);
                            manufacturers.Add(manufacturer);
                        }
                    }

                    else
                    {
                        manufacturer = rs.GetString(0);
                        manufacturers.Add(manufacturer);
                    }
                }
            }
            rs.Close();
            // Sorting happens before "[All]" is appended, so the sentinel is always last:
            // ["B","A"] becomes ["A","B","[All]"].
            manufacturers.Sort();
            manufacturers.Add("[All]");

            return new ReadOnlyCollection<string>(manufacturers);
        }

        /// <summary>
        /// Builds the manufacturer query for the special mode. For Axle it also returns the Ratios
        /// column, so the window test can run in code. For Tire it keeps only manufacturers that
        /// have a size in the engine's RPM window. For any other type it returns an empty string.
        /// </summary>
        private string GetQueryForManufactureOfSamrtAdvantage(EquipmentType equipmentType)
        {
            string queryString = string.Empty;
            string strCondition = string.Empty;
            switch (equipmentType)
            {
                case EquipmentType.Axle:
                    // DISTINCT applies to the manufacturer and ratio-list pair, not to the
                    // manufacturer alone.
                    queryString = "SELECT DISTINCT Axle_Model.Manufacturers,Ratios FROM Axle_Model";
                    break;
                case EquipmentType.Tire:
                    if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                    {
                        // BETWEEN is inclusive, so RPM values 500 and 530 both qualify.
                        strCondition = "(RPM BETWEEN 500 AND 530)";
                    }
                    else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                    {
                        strCondition = "(RPM BETWEEN 490 AND 560)";
                    }
                    // The subquery links each manufacturer to Tire_Sizes, so a tire manufacturer
                    // is listed only when at least one of its sizes meets the RPM condition.
                    queryString = "SELECT Manufacturers FROM Tire_Manufacturers WHERE (Manufacturers IN (SELECT Manufacturers FROM Tire_Sizes WHERE "+ strCondition +"))";
                    break;
                case EquipmentType.Trans:
                    break;
                default:
                    break;
            }
            return queryString;
        }

        /// <summary>
        /// Gets a filter of the given manufacturers for the specified equipment.
        /// </summary>
        /// <param name="equipmentType">The equipment type to query the filter for.</param>
        /// <param name="manufacturer">A collection of the manufacturer(s) to filter.</param>
        /// <param name="msg">The query error message.</param>
        /// <returns>The filter for the specified equipment, or null if an error is encountered.</returns>
        public ReadOnlyCollection<string> GetFilters(EquipmentType equipmentType, List<string> manufacturer, out string msg)
        {
            // Declared outside the try so the reader stays usable after the query block.
            SqlCeDataReader rs = null;
            try
            {
                msg = "";
                string[] strings = new string[2];
                // The helper returns [select clause, condition clause]. The array created on the
                // line above is replaced by this result.
                strings = GetQueryForFilter(equipmentType, manufacturer);
                string queryString = "";
                string conditionString = "";

                queryString = strings[0];
                conditionString = strings[1];
                // If "[All]" appears anywhere in the selection, the condition is left off entirely
                // and the other names in the list are ignored.
                if (manufacturer.Contains("[All]"))
                {
                    rs = m_DatabaseLoader.ExecuteReader(queryString);
                }
                else
                {
                    rs = m_DatabaseLoader.ExecuteReader(queryString + conditionString);
                }

            }
            catch (Exception ex)
            {
                // This also catches an empty manufacturer list, because the helper reads
                // manufacturer[0] inside this try.
                msg = ex.Message;
                return null;
            }

            List<string> filter = new List<string>();
            // Used only in the transmission branch, to sort gear counts as numbers instead of
            // text.
            List<int> filterInt = new List<int>();
            if (rs != null)
            {
                // Transmission values are gear counts. They are collected as text, then sorted
                // numerically.
                if (equipmentType == EquipmentType.Trans)
                {
                    while (rs.Read())
                    {
                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX15" || GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX12")
                        {
                            if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage && equipmentType == EquipmentType.Axle)
                            {
                                DataTable dt = new DataTable();
                                try
                                {
                                    string strRange = string.Empty;
                                    var axlemodel = Convert.ToString(rs.GetString(0));
                                    if (!rs.IsDBNull(1))
                                    {
                                        var ratios = Convert.ToString(rs.GetString(1));
                                        string[] arrRatios = ratios.Remove(ratios.Length - 1, 1).Split(',');
                                        dt.Clear();
                                        dt.Columns.Add("AxleModel");
                                        dt.Columns.Add("Ratio", System.Type.GetType("System.Decimal"));
                                        foreach (string str in arrRatios)
                                        {
                                            if (!str.ToString().Equals(""))
                                            {
                                                DataRow dr = dt.NewRow();
                                                dr["AxleModel"] = axlemodel;
                                                dr["Ratio"] = Convert.ToDecimal(str);
                                                dt.Rows.Add(dr);
                                            }
                                        }
                                        DataRow[] foundRows = null;
                                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                                        {
                                            foundRows = dt.Select("Ratio >=2.64 and Ratio <=2.93");
                                        }
                                        else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                                        {
                                            // For axle model filters, ISX12 uses the wider window
                                            // 2.85 to 3.61, as the manufacturer list does.
                                            foundRows = dt.Select("Ratio >=2.85 and Ratio <=3.61");
                                        }
                                        if (foundRows != null && foundRows.Count() > 0)
                                        {
                                            filter.Add(equipmentType == EquipmentType.Tire ? Convert.ToString(foundRows[0][0]).Trim().Replace("STD", "") : Convert.ToString(foundRows[0][0]).ToString());
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    msg = ex.Message;
                                    dt.Dispose();
                                    return null;
                                }
                            }
                            else
                            {
                                filter.Add(equipmentType == EquipmentType.Tire ? rs.GetString(0).Trim().Replace("STD", "") : rs.GetString(0).ToString());
                            }
                        }
                        else
                        {
                            filter.Add(equipmentType == EquipmentType.Tire ? rs.GetString(0).Trim().Replace("STD", "") : rs.GetString(0).ToString());
                        }
                    }
                    filter.Sort();
                    // Convert.ToInt32 throws on text that is not an integer. This loop is outside
                    // any try, so the exception reaches the caller.
                    foreach (string item in filter)
                    {
                        filterInt.Add(Convert.ToInt32(item));
                    }
                    // Example: "6","10","18" sorted as text give "10","18","6". Sorted as integers
                    // they give 6,10,18, and the list is rebuilt in that order.
                    filterInt.Sort();
                    filter.Clear();
                    foreach (int item in filterInt)
                    {
                        filter.Add(item.ToString());
                    }
                }
                else
                {
                    while (rs.Read())
                    {
                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX15" || GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX12")
                        {
                            // Axle in the special mode: each row is an AxleModel text
                            // ("Weight/DriveAxle") plus a ratio list, parsed and windowed the same
                            // way as in GetManufacturers.
                            if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage && equipmentType == EquipmentType.Axle)
                            {
                                DataTable dt = new DataTable();
                                try
                                {
                                    string strRange = string.Empty;
                                    var axlemodel = Convert.ToString(rs.GetString(0));
                                    if (!rs.IsDBNull(1))
                                    {
                                        var ratios = Convert.ToString(rs.GetString(1));
                                        string[] arrRatios = ratios.Remove(ratios.Length - 1, 1).Split(',');
                                        dt.Clear();
                                        dt.Columns.Add("AxleModel");
                                        dt.Columns.Add("Ratio", System.Type.GetType("System.Decimal"));
                                        foreach (string str in arrRatios)
                                        {
                                            if (!str.ToString().Equals(""))
                                            {
                                                DataRow dr = dt.NewRow();
                                                dr["AxleModel"] = axlemodel;
                                                dr["Ratio"] = Convert.ToDecimal(str);
                                                dt.Rows.Add(dr);
                                            }
                                        }
                                        DataRow[] foundRows = null;
                                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                                        {
                                            foundRows = dt.Select("Ratio >=2.64 and Ratio <=2.93");
                                        }
                                        else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                                        {
                                            foundRows = dt.Select("Ratio >=2.85 and Ratio <=3.61");
                                        }
                                        if (foundRows != null && foundRows.Count() > 0)
                                        {
                                            // Column 0 of the matching row is the AxleModel text
                                            // of this row. It is trimmed before being added.
                                            filter.Add(equipmentType == EquipmentType.Tire ? Convert.ToString(foundRows[0][0]).Trim().Replace(" STD", "") : Convert.ToString(foundRows[0][0]).Trim());
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    msg = ex.Message;
                                    dt.Dispose();
                                    return null;
                                }
                            }
                            else
                            {
                                // Tire entries are "WheelSize Type". Removing " STD" turns "22.5
                                // STD" into "22.5" and leaves "22.5 LP" unchanged. GetTireSize
                                // later appends " STD" again to entries without "LP".
                                filter.Add(equipmentType == EquipmentType.Tire ? rs.GetString(0).Trim().Replace(" STD", "") : rs.GetString(0).Trim());
                            }
                        }
                        else
                        {
                            filter.Add(equipmentType == EquipmentType.Tire ? rs.GetString(0).Trim().Replace(" STD", "") : rs.GetString(0).Trim());
                        }
                    }
                    // Axle and tire values are sorted as text.
                    filter.Sort();
                }
                rs.Close();
            }
            // "[All]" is appended after sorting, so it is last. It is also added when no rows came
            // back, so the list is never empty.
            filter.Add("[All]");

            return new ReadOnlyCollection<string>(filter);
        }

        /// <summary>
        /// Returns [select clause, condition clause] for GetFilters. Reading manufacturer[0]
        /// requires at least one entry; an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        private string[] GetQueryForFilter(EquipmentType equipmentType, List<string> manufacturer)
        {
            string[] strings = new string[2];
            string queryString = "";
            string conditionString = "";
            if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage)
            {
                switch (equipmentType)
                {
                    case EquipmentType.Trans:
                        break;
                    case EquipmentType.Axle:
                        // Ratios is selected next to AxleModel, so GetFilters can apply the ratio
                        // window to each model.
                        queryString = "SELECT DISTINCT Axle_Model.Weight + '/' + Axle_Model.DriveAxle AS AxleModel , Ratios FROM Axle_Model";
                        // Example: ["A","B"] builds " WHERE (Manufacturers = 'A') OR
                        // (Manufacturers = 'B')".
                        conditionString = conditionString + " WHERE (Manufacturers = '" + EscapeSql(manufacturer[0]) + "')";
                        for (int i = 1; i < manufacturer.Count; i++)
                        {
                            conditionString = conditionString + " OR (Manufacturers = '" + EscapeSql(manufacturer[i]) + "')";
                        }
                        strings[0] = queryString;
                        strings[1] = conditionString;
                        break;
                    case EquipmentType.Tire:
                        queryString = "SELECT DISTINCT  WheelSize + ' ' + Type AS TireModel FROM Tire_Sizes";
                        // The extra opening bracket here, closed after the loop, groups the whole
                        // manufacturer OR chain into one term.
                        conditionString = " WHERE ((Manufacturers = '" + EscapeSql(manufacturer[0]) + "')";
                        for (int i = 1; i < manufacturer.Count; i++)
                        {
                            conditionString = conditionString + " OR (Manufacturers = '" + EscapeSql(manufacturer[i]) + "')";
                        }
                        // Example: ["A","B"] gives " WHERE ((Manufacturers = 'A') OR
                        // (Manufacturers = 'B'))", ready for the speed clause to be added.
                        conditionString += ")";

                        // The RPM window is part of the condition clause, so when the selection
                        // contains "[All]", GetFilters runs the tire query without it.
                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                        {
                            // The speed clause is joined with AND after the bracketed OR chain,
                            // so it applies to every maker term.
                            conditionString = conditionString + " AND (RPM BETWEEN 500 AND 530)";
                        }
                        else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                        {
                            conditionString += " AND (RPM BETWEEN 490 AND 560)";
                        }

                        strings[0] = queryString;
                        strings[1] = conditionString;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (equipmentType)
                {
                    case EquipmentType.Axle:
                        // Outside the special mode no Ratios column is selected, and GetFilters
                        // reads only column 0.
                        queryString = "SELECT DISTINCT Weight + '/' + DriveAxle AS AxleModel FROM Axle_Model";
                        conditionString = conditionString + " WHERE (Manufacturers = '" + EscapeSql(manufacturer[0]) + "')";
                        for (int i = 1; i < manufacturer.Count; i++)
                        {
                            conditionString = conditionString + " OR (Manufacturers = '" + EscapeSql(manufacturer[i]) + "')";
                        }
                        strings[0] = queryString;
                        strings[1] = conditionString;
                        break;
                    case EquipmentType.Tire:
                        queryString = "SELECT DISTINCT  WheelSize + ' ' + Type AS TireModel FROM Tire_Sizes";
                        conditionString = " WHERE (Manufacturers = '" + EscapeSql(manufacturer[0]) + "')";
                        for (int i = 1; i < manufacturer.Count; i++)
                        {
                            conditionString = conditionString + " OR (Manufacturers = '" + EscapeSql(manufacturer[i]) + "')";
                        }
                        strings[0] = queryString;
                        strings[1] = conditionString;
                        break;
                    case EquipmentType.Trans:
                        // DISTINCT gives each gear count once across the selected manufacturers.
                        queryString = "SELECT DISTINCT  NumberOfGears FROM Trans_Ratios";
                        conditionString = " WHERE (Manufacturers = '" + EscapeSql(manufacturer[0]) + "')";
                        for (int i = 1; i < manufacturer.Count; i++)
                        {
                            conditionString = conditionString + " OR (Manufacturers = '" + EscapeSql(manufacturer[i]) + "')";
                        }
                        // ORDER BY is attached to the condition clause, so it is dropped with
                        // "[All]". GetFilters sorts gear counts itself in either case.
                        conditionString += " ORDER BY NumberOfGears";
                        strings[0] = queryString;
                        strings[1] = conditionString;
                        break;
                }
            }
            return strings;
        }

        /// <summary>
        /// Gets a list of axle ratios from the given axle manufacturers and models.
        /// </summary>
        /// <param name="manufacturer">A collection of the manufacturer(s) to query the axle ratios for.</param>
        /// <param name="axleModel">A collection of the axle model(s) to query the axle ratios for.</param>
        /// <param name="filterMin">The minimum value to filter the results by.</param>
        /// <param name="filterMax">The maximum value to filter the results by.</param>
        /// <param name="msg">The query error message.</param>
        /// <returns>A collection of axle ratios, or null if an error is encountered.</returns>
        public ReadOnlyCollection<string[]> GetAxleRatios(List<string> manufacturer, List<string> axleModel,
                                                          float filterMin, float filterMax, out string msg)
        {
            SqlCeDataReader rs = null;

            // Starts as the bare keyword "WHERE". The branches below append terms, and later steps
            // remove the keyword or bracket the terms.
            StringBuilder conditionString = new StringBuilder("WHERE");
            StringBuilder cond2 = new StringBuilder(string.Empty);
            msg = "";

            //Condition to filter results according to entered filters
            if (filterMin != 0)
            {
                // A bound of 0 means no bound. Example: min 2.5 and max 3 give "
                // Convert(float,Ratios,101) >= 2.5 AND Convert(float,Ratios,101) <= 3".
                cond2 = cond2.Append(" Convert(float,Ratios,101) >= " + filterMin);
            }
            if (filterMax != 0)
            {
                // " AND" is added only when a minimum term already exists, so a max-only range
                // starts directly with the comparison.
                if (!string.IsNullOrEmpty(cond2.ToString()))
                {
                    cond2 = cond2.Append(" AND");
                }
                cond2 = cond2.Append(" Convert(float,Ratios,101) <= " + filterMax);
            }

            // With "[All]" in both lists there is no selection clause. The WHERE keyword is kept
            // only if range terms will follow it.
            if (manufacturer.Contains("[All]") && axleModel.Contains("[All]")) //if manufacturer & axle model contains 'ALL'
            {
                if (string.IsNullOrEmpty(cond2.ToString()))
                {
                    // Replacing the keyword leaves the builder empty, so the query then runs with
                    // no WHERE clause at all.
                    conditionString = conditionString.Replace("WHERE", "");
                }
            }
            else if (!manufacturer.Contains("[All]") && axleModel.Contains("[All]")) //if manufacturer does not contain 'ALL' & axle model contains 'ALL'
            {
                // Manufacturers only: one equality term per name, joined with OR.
                conditionString = conditionString.Append(" Axle_Model.Manufacturers ='" + EscapeSql(manufacturer[0]) + "'");
                for (int i = 1; i < manufacturer.Count; i++)
                {
                    conditionString = conditionString.Append(" OR Axle_Model.Manufacturers ='" + EscapeSql(manufacturer[i]) + "'");
                }
            }
            else if (manufacturer.Contains("[All]") && !axleModel.Contains("[All]")) //if manufacturer contains 'ALL' & axle model does not contain 'ALL'
            {
                // Axle models are "Weight/DriveAxle" texts, split on '/'. A model without '/'
                // makes index [1] throw IndexOutOfRangeException, which is outside any try and
                // reaches the caller.
                conditionString = conditionString.Append(" Axle_Model.Weight ='" + EscapeSql(axleModel[0].Split('/')[0]) + "' AND Axle_Model.DriveAxle='" + EscapeSql(axleModel[0].Split('/')[1]) + "'");
                for (int i = 1; i < axleModel.Count; i++)
                {
                    // AND binds tighter than OR in SQL, so each OR term matches one Weight and
                    // DriveAxle pair.
                    conditionString = conditionString.Append(" OR Axle_Model.Weight ='" + EscapeSql(axleModel[i].Split('/')[0]) + "' AND Axle_Model.DriveAxle='"
                                                             + EscapeSql(axleModel[i].Split('/')[1]) + "'");
                }
            }
            else // if manufacturer does not contain 'ALL' & axle model does not contain 'ALL'
            {
                // j starts at 1 for the first manufacturer because pair (0,0) is written just
                // below. Later manufacturers restart j at 0, so each pair appears once: 2
                // manufacturers × 2 models give (m0,a0),(m0,a1),(m1,a0),(m1,a1).
                int j = 1;
                conditionString = conditionString.Append(" Axle_Model.Manufacturers ='" + EscapeSql(manufacturer[0]) + "' AND Axle_Model.Weight ='"
                                                         + EscapeSql(axleModel[0].Split('/')[0]) + "' AND Axle_Model.DriveAxle='" + EscapeSql(axleModel[0].Split('/')[1]) + "'");
                for (int i = 0; i < manufacturer.Count; i++)
                {
                    if (i > 0)
                    {
                        j = 0;
                    }
                    for (; j < axleModel.Count; j++)
                    {
                        conditionString = conditionString.Append(" OR Axle_Model.Manufacturers ='" + EscapeSql(manufacturer[i]) + "' AND Axle_Model.Weight ='"
                                                                 + EscapeSql(axleModel[j].Split('/')[0]) + "' AND Axle_Model.DriveAxle='"
                                                                 + EscapeSql(axleModel[j].Split('/')[1]) + "'");
                    }
                }
            }
            if (!string.IsNullOrEmpty(cond2.ToString()))
            {
                // The range is joined with AND only when a selection clause exists. Otherwise it
                // follows WHERE directly. The selection clause is bracketed, so AND applies to
                // every OR term.
                if (conditionString.ToString() != "WHERE" && !string.IsNullOrEmpty(conditionString.ToString()))
                {
                    // Index 5 is just after "WHERE". Example: "WHERE a OR b" becomes "WHERE ( a OR
                    // b ) AND", and the range terms are then appended.
                    conditionString = conditionString.Insert(5, " (").Append(" ) AND");
                }
                conditionString = conditionString.Append(cond2);
            }

            try
            {
                // GROUP BY covers every selected column, so each distinct manufacturer, model,
                // weight, drive axle and ratio-list combination yields one row.
                rs = m_DatabaseLoader.ExecuteQuery("SELECT Axle_Model.Manufacturers,Axle_Model.Model,Axle_Model.Weight+'/'+Axle_Model.DriveAxle as AxleRatio,Ratios FROM Axle_Model " + conditionString +
                   " GROUP BY Axle_Model.Model,Manufacturers,Weight,DriveAxle,Ratios");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return null;
            }

            List<string[]> axleRatios = new List<string[]>();
            if (rs != null)
            {
                while (rs.Read())
                {
                    // Row layout: [0] manufacturer, [1] model, [2] "Weight/DriveAxle", [3]
                    // "min-max" ratio range, [4] ratio list without its trailing comma.
                    string[] dataRow = new string[5];
                    dataRow[0] = rs.GetString(0);
                    dataRow[1] = rs.GetString(1);
                    dataRow[2] = rs.GetString(2).Trim();
                    string strRange = string.Empty;
                    // Rows with a null Ratios value are never added to the result.
                    if (!rs.IsDBNull(3))
                    {
                        strRange = rs.GetString(3).Trim();
                        if (!string.IsNullOrEmpty(strRange))
                        {
                            // Drops the trailing comma. The full list is kept in slot 4 only when
                            // it is not empty.
                            strRange = strRange.Remove(strRange.Length - 1, 1);
                            dataRow[4] = strRange;
                        }
                        string[] splitRatios = strRange.Split(',');
                        // The strings are sorted as text, which matches numeric order for values
                        // with one digit before the point, such as 2.64 and 3.08.
                        Array.Sort(splitRatios);

                        // Example: "3.08,2.64,2.85," becomes "3.08,2.64,2.85", sorts to 2.64,
                        // 2.85, 3.08, and gives the range "2.64-3.08".
                        string ratioRange = splitRatios[0] + "-" + splitRatios[splitRatios.Length - 1];
                        dataRow[3] = ratioRange.Trim();

                        // The window test applies only in the special mode and only for the two
                        // engine codes. Every other row that has ratios is added unchanged.
                        if (GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX15" || GearingRecommendationProvider.CurrentProfile.CurrentEngine == "ISX12")
                        {
                            if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage)
                            {
                                // A single-column table of this row's ratios, so Select can apply
                                // the decimal range.
                                DataTable dt = new DataTable();
                                try
                                {
                                    dt.Clear();
                                    dt.Columns.Add("Ratio", System.Type.GetType("System.Decimal"));
                                    foreach (string str in splitRatios)
                                    {
                                        if (!str.ToString().Equals(""))
                                        {
                                            DataRow dr = dt.NewRow();
                                            dr["Ratio"] = Convert.ToDecimal(str);
                                            dt.Rows.Add(dr);
                                        }
                                    }
                                    DataRow[] foundRows = null;
                                    if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                                    {
                                        foundRows = dt.Select("Ratio >=2.64 and Ratio <=2.93");
                                    }
                                    else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                                    {
                                        foundRows = dt.Select("Ratio >=2.85 and Ratio <=3.61");
                                    }
                                    // One ratio inside the window is enough. The row is then added
                                    // whole, with its full range and list, not only the matching
                                    // ratios.
                                    if (foundRows != null && foundRows.Count() > 0)
                                    {
                                        axleRatios.Add(dataRow);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A ratio that fails to parse in any row abandons the whole
                                    // result and returns null.
                                    msg = ex.Message;
                                    dt.Dispose();
                                    return null;
                                }
                            }
                            else
                            {
                                axleRatios.Add(dataRow);
                            }
                        }
                        else
                        {
                            axleRatios.Add(dataRow);
                        }

                    }
                }

                rs.Close();
            }
            // An empty list, not null, is returned when no rows match.
            return new ReadOnlyCollection<string[]>(axleRatios);
        }


        /// <summary>
        /// Gets a list of tire sizes from the given tire manufacturers and models.
        /// </summary>
        /// <param name="manufacturer">A collection of the manufacturer(s) to query the tire sizes for.</param>
        /// <param name="tireModel">A collection of the tire model(s) to query the tire sizes for.</param>
        /// <param name="filterMin">The minimum value to filter the results by.</param>
        /// <param name="filterMax">The maximum value to filter the results by.</param>
        /// <param name="msg">The query error message.</param>
        /// <returns>A collection of tire sizes, or null if an error is encountered.</returns>
        public ReadOnlyCollection<string[]> GetTireSize(List<string> manufacturer, List<string> tireModel,
                                                        float filterMin, float filterMax, out string msg)
        {
            msg = "";
            SqlCeResultSet rs = null;

            // Changes the caller's list in place: "22.5" becomes "22.5 STD", while entries
            // containing "LP" or "[All]" stay as they are. This matches the " STD" suffix that
            // GetFilters removes.
            for (int i = 0; i < tireModel.Count; i++)
            {
                if (!(tireModel[i].Contains("LP") || tireModel[i].Contains("[All]")))
                {
                    tireModel[i] = tireModel[i] + " STD";
                }
            }

            // Each model splits on spaces into [0] WheelSize and [1] Type. An entry without a
            // space would fail when index [1] is read below.
            string[][] tireModelArr = new string[tireModel.Count][];
            for (int i = 0; i < tireModel.Count; i++)
            {
                tireModelArr[i] = tireModel[i].Split(' ');
            }

            // The same WHERE-building scheme as GetAxleRatios, built on a plain string instead of
            // a StringBuilder.
            string conditionString = "WHERE";
            StringBuilder cond2 = new StringBuilder(string.Empty);
            if (filterMin != 0)
            {
                // Range terms apply to the RPM column. A bound of 0 means no bound.
                cond2 = cond2.Append(" Convert(float,RPM,101) >= " + filterMin);
            }
            if (filterMax != 0)
            {
                if (!string.IsNullOrEmpty(cond2.ToString()))
                {
                    cond2 = cond2.Append(" AND");
                }
                cond2 = cond2.Append(" Convert(float,RPM,101) <= " + filterMax);
            }

            if (manufacturer.Contains("[All]") && tireModel.Contains("[All]"))  //if manufacturer & tire model contain 'ALL'.
            {
                if (string.IsNullOrEmpty(cond2.ToString()))
                {
                    // With no selection and no range, the condition is empty and every Tire_Sizes
                    // row is read.
                    conditionString = "";
                }
            }
            else if (!manufacturer.Contains("[All]") && tireModel.Contains("[All]")) //if manufacturer does not contain 'ALL' & tire model contains 'ALL'.
            {
                // Manufacturers only: an OR chain of equality terms.
                conditionString = conditionString + " Manufacturers ='" + EscapeSql(manufacturer[0]) + "'";
                for (int i = 1; i < manufacturer.Count; i++)
                {
                    conditionString = conditionString + " OR Manufacturers ='" + EscapeSql(manufacturer[i]) + "'";
                }
            }

            else if (manufacturer.Contains("[All]") && !tireModel.Contains("[All]")) //if manufacturer contains 'ALL' & tire model does not contain 'ALL'.
            {
                // All manufacturers: each term matches a WheelSize and Type pair. AND binds
                // tighter than OR, so each selected pair gets at least one OR term.
                conditionString = conditionString + " WheelSize ='" + EscapeSql(tireModelArr[0][0]) + "' AND Type='" + EscapeSql(tireModelArr[0][1]) + "'";
                int j = 1;
                for (int i = 0; i < tireModelArr.Length; i++)
                {
                    if (i > 0)
                    {
                        j = 0;
                    }
                    for (; j < tireModelArr.Length; j++)
                    {
                        conditionString = conditionString + " OR WheelSize ='" + EscapeSql(tireModelArr[j][0]) + "' AND Type ='" + EscapeSql(tireModelArr[j][1]) + "'";
                    }
                }
            }
            else // if manufacturer does not contain 'ALL' & tire model does not contain 'ALL'.
            {
                // Each manufacturer, size and type triple is bracketed as one OR term.
                conditionString = conditionString + " (Manufacturers ='" + EscapeSql(manufacturer[0]) + "' AND WheelSize ='" + EscapeSql(tireModelArr[0][0]) + "' AND Type='" + EscapeSql(tireModelArr[0][1]) + "')";
                // As in GetAxleRatios, j starts at 1 after the first triple and restarts at 0 for
                // later manufacturers, covering every manufacturer and model pair.
                int j = 1;
                for (int i = 0; i < manufacturer.Count; i++)
                {
                    if (i > 0)
                    {
                        j = 0;
                    }
                    for (; j < tireModelArr.Length; j++)
                    {
                        conditionString = conditionString + " OR (Manufacturers ='" + EscapeSql(manufacturer[i]) + "' AND WheelSize ='" + EscapeSql(tireModelArr[j][0]) + "' AND Type='" + EscapeSql(tireModelArr[j][1]) + "')";
                    }
                }
            }
            if (!string.IsNullOrEmpty(cond2.ToString()))
            {
                if (conditionString != "WHERE" && !string.IsNullOrEmpty(conditionString))
                {
                    // Example: "WHERE x OR y" becomes "WHERE ( x OR y ) AND", then the RPM range
                    // terms follow.
                    conditionString = conditionString.Insert(5, " (") + " ) AND";
                }
                conditionString = conditionString + cond2;
            }

            try
            {
                // Only the special mode adds the engine RPM window. The SELECT text is the same in
                // both branches.
                if (ProfileManager.CurrentPowerTrain == PowerTrainSetting.SmartAdvantage)
                {
                    // The speed window is appended with AND after an existing condition, or with
                    // WHERE when there is no condition.
                    string joiner = string.IsNullOrEmpty(conditionString) ? "WHERE" : " AND";
                    if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX15")
                    {
                        conditionString = conditionString + joiner + " (RPM BETWEEN 500 AND 530)";
                    }
                    else if (GearingRecommendationProvider.CurrentProfile.CurrentEngine.ToString() == "ISX12")
                    {
                        conditionString += joiner + " (RPM BETWEEN 490 AND 560)";
                    }
                    // The query runs without a window when the engine matches neither code.
                    rs = m_DatabaseLoader.ExecuteQuery("SELECT Manufacturers,Model,RPM,WheelSize+' '+Type as WheelSizeTireType,TireSize,TyreID FROM Tire_Sizes " + conditionString);
                }
                else
                {
                    rs = m_DatabaseLoader.ExecuteQuery("SELECT Manufacturers,Model,RPM,WheelSize+' '+Type as WheelSizeTireType,TireSize,TyreID FROM Tire_Sizes " + conditionString);
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return null;
            }

            List<string[]> tireSizes = new List<string[]>();
            if (rs != null)
            {
                while (rs.Read())
                {
                    // Row layout: [0] manufacturer, [1] model, [2] RPM trimmed, [3] "WheelSize
                    // Type", [4] tire size, [5] TyreID.
                    string[] dataRow = new string[6];
                    dataRow[0] = rs.GetString(0);
                    dataRow[1] = rs.GetString(1);
                    dataRow[2] = rs.GetString(2).Trim();
                    dataRow[3] = rs.GetString(3);
                    dataRow[4] = rs.GetString(4);
                    // TyreID is read as an integer and stored as text, like the other fields.
                    dataRow[5] = rs.GetInt32(5).ToString();
                    tireSizes.Add(dataRow);
                }

                rs.Close();
            }
            // An empty list, not null, is returned when no rows match.
            return new ReadOnlyCollection<string[]>(tireSizes);
        }

        /// <summary>
        /// Gets a list of transmission ratios from the given transmission manufacturers and models.
        /// </summary>
        /// <param name="manufacturer">A collection of the manufacturer(s) to query the transmission ratios for.</param>
        /// <param name="numberOfGears">A collection of the number of gears to query the transmission ratios for.</param>
        /// <param name="filterMin">The minimum value to filter the results by.</param>
        /// <param name="filterMax">The maximum value to filter the results by.</param>
        /// <param name="msg">The query error message.</param>
        /// <returns>A collection of transmission ratios, or null if an error is encountered.</returns>
        public ReadOnlyCollection<string[]> GetTransmissionRatio(List<string> manufacturer, List<string> numberOfGears,
                                                                 float filterMin, float filterMax, out string msg)
        {
            msg = "";
            SqlCeResultSet rs = null;

            string conditionString = "WHERE";
            StringBuilder cond2 = new StringBuilder(string.Empty);

            //Condition to filter results according to entered filters
            if (filterMin != 0)
            {
                // Range terms apply to TopGearRatio. A bound of 0 means no bound.
                cond2 = cond2.Append(" Convert(float,TopGearRatio,101) >= " + filterMin);
            }
            if (filterMax != 0)
            {
                if (!string.IsNullOrEmpty(cond2.ToString()))
                {
                    cond2 = cond2.Append(" AND");
                }
                cond2 = cond2.Append(" Convert(float,TopGearRatio,101) <= " + filterMax);
            }

            if (manufacturer.Contains("[All]") && numberOfGears.Contains("[All]")) //if manufacturer  & no of gears contain 'ALL'
            {
                if (string.IsNullOrEmpty(cond2.ToString()))
                {
                    // With no selection and no range, the condition is empty and ORDER BY follows
                    // the table name directly.
                    conditionString = "";
                }
            }

            else if (!manufacturer.Contains("[All]") && numberOfGears.Contains("[All]")) // if manufacturer does not contain 'ALL' & no. of gears contains 'ALL'.
            {
                conditionString = conditionString + " Manufacturers ='" + EscapeSql(manufacturer[0]) + "'";
                for (int i = 1; i < manufacturer.Count; i++)
                {
                    conditionString = conditionString + " OR Manufacturers ='" + EscapeSql(manufacturer[i]) + "'";
                }
            }

            else if (manufacturer.Contains("[All]") && !numberOfGears.Contains("[All]")) // if manufacturer contains 'ALL' & no. of gears does not contain 'ALL'.
            {
                // Gear counts are compared as quoted text values.
                conditionString = conditionString + " NumberOfGears ='" + EscapeSql(numberOfGears[0]) + "'";
                for (int i = 1; i < numberOfGears.Count; i++)
                {
                    conditionString = conditionString + " OR NumberOfGears ='" + EscapeSql(numberOfGears[i]) + "'";
                }
            }
            else //if manufacturer does not contain 'ALL' & no. of gears does not contain 'ALL'.
            {
                // Same pair enumeration as the other detail queries: every manufacturer and
                // gear-count pair appears once as an OR term.
                int j = 1;
                conditionString = conditionString + " Manufacturers ='" + EscapeSql(manufacturer[0]) + "' AND NumberOfGears ='" + EscapeSql(numberOfGears[0]) + "'";
                for (int i = 0; i < manufacturer.Count; i++)
                {
                    if (i > 0)
                    {
                        j = 0;
                    }
                    for (; j < numberOfGears.Count; j++)
                    {
                        conditionString = conditionString + " OR Manufacturers ='" + EscapeSql(manufacturer[i]) + "' AND NumberOfGears ='" + EscapeSql(numberOfGears[j]) + "'";
                    }
                }
            }
            if (!string.IsNullOrEmpty(cond2.ToString()))
            {
                if (conditionString != "WHERE" && !string.IsNullOrEmpty(conditionString))
                {
                    // Brackets the selection terms so the appended range applies to all of them.
                    conditionString = conditionString.Insert(5, " (") + " ) AND";
                }
                conditionString = conditionString + cond2;
            }

            try
            {
                // Results are ordered by manufacturer and then by gear count, so rows of one
                // manufacturer stay together.
                rs = m_DatabaseLoader.ExecuteQuery("SELECT Manufacturers,Model,TopGearRatio,LowGear,NumberOfGears,GearDownRatio FROM Trans_Ratios " +
                        conditionString + " ORDER BY Manufacturers,NumberOfGears");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return null;
            }

            List<string[]> ratios = new List<string[]>();
            if (rs != null)
            {
                while (rs.Read())
                {
                    // Row layout: [0] manufacturer, [1] model, [2] top gear ratio trimmed, [3] low
                    // gear, [4] number of gears, [5] gear-down ratio.
                    string[] dataRow = new string[6];
                    dataRow[0] = rs.GetString(0);
                    dataRow[1] = rs.GetString(1);
                    dataRow[2] = rs.GetString(2).Trim();
                    dataRow[3] = rs.GetString(3);
                    dataRow[4] = rs.GetString(4).ToString();
                    dataRow[5] = rs.GetString(5).ToString();
                    ratios.Add(dataRow);
                }

                rs.Close();
            }
            return new ReadOnlyCollection<string[]>(ratios);
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        public void Dispose()
        {
            // Releases the loader created in the constructor.
            m_DatabaseLoader.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
