/*
 * Reads feature-mapping tables through SqlEngine.GetDataTable and turns the rows into enum lists
 * or support flags. The engine and emission lookups both build a column name from the market, and
 * add the manufacturer only for East_Asia. The engine list is ordered by a per-market sequence
 * column, while the emission list comes from a comma-separated cell in the matching column. The
 * two transmission checks query Trans_Ratios with optional filters. Every method catches
 * exceptions, logs them, and returns what it has so far: a partial or empty list, or false.
 */
using Torlalor.LorvoRix.Common.Logging;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    public static class FeatureMappingHandler
    {
        public static List<EngineType> GetEngineList(ProfileManager.MarketingSetting market, ProfileManager.EngineManufacturerSetting manufacturer)
        {
            List<EngineType> engineList = new List<EngineType>();
            // For East_Asia with manufacturer M the column is "East_Asia_M_Seq"; any other market
            // ignores the manufacturer and uses "<market>_Seq". Because the name comes from enum
            // ToString, enum member names must match column names exactly.
            string sequenceName = market == ProfileManager.MarketingSetting.East_Asia ? market.ToString() + "_" + manufacturer.ToString() + "_Seq" : market.ToString() + "_Seq";

            try
            {
                // Only engines with a non-empty value in the sequence column are returned, sorted
                // by it, so one column both selects engines for the market and fixes their order.
                DataTable engineDetail = SqlEngine.GetDataTable("SELECT EngineType FROM Engine_Emission_Mapping WHERE DATALENGTH(" + sequenceName + ") > 0 AND " + sequenceName + " IS NOT NULL ORDER BY " + sequenceName);
                if (engineDetail != null && engineDetail.Rows.Count > 0)
                {
                    for (int i = 0; i < engineDetail.Rows.Count; i++)
                    {
                        // Each EngineType cell must match an EngineType member name. If it does
                        // not, Enum.Parse throws, and the catch returns the engines parsed before
                        // the failure.
                        engineList.Add((EngineType)System.Enum.Parse(typeof(EngineType), engineDetail.Rows[i][0].ToString()));
                    }
                }
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From GetEngineList(): caught an exception. exp=" + exp.Message + exp.StackTrace);
            }
            return engineList;
        }

        public static List<EmissionType> GetEmissionList(EngineType engineType, ProfileManager.MarketingSetting market, ProfileManager.EngineManufacturerSetting manufacturer = ProfileManager.EngineManufacturerSetting.All)
        {
            List<EmissionType> emissionList = new List<EmissionType>();
            // Uses the same naming rule as GetEngineList but without "_Seq", because this column
            // holds the emission list itself. The manufacturer default of All matters only for
            // East_Asia.
            string emissionSeq = market == ProfileManager.MarketingSetting.East_Asia ? market.ToString() + "_" + manufacturer.ToString() : market.ToString();

            try
            {
                DataTable emissionDetail = SqlEngine.GetDataTable("SELECT " + emissionSeq + " FROM Engine_Emission_Mapping WHERE EngineType = '" + engineType + "'");
                if (emissionDetail != null && emissionDetail.Rows.Count > 0)
                {
                    // Only the first row for the engine type is read, and its cell is trimmed as a
                    // whole.
                    string emissionData = emissionDetail.Rows[0][0].ToString().Trim();
                    if (!string.IsNullOrEmpty(emissionData))
                    {
                        // A cell "A,B" yields two entries. An empty piece, for example from a
                        // trailing comma, makes Enum.Parse throw, so the list stops at the entries
                        // already added.
                        string[] emission = emissionData.Split(',');
                        for (int i = 0; i < emission.Length; i++)
                        {
                            emissionList.Add((EmissionType)System.Enum.Parse(typeof(EmissionType), emission[i]));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From GetEmissionList(): caught an exception. exp=" + exp.Message + exp.StackTrace);
            }
            return emissionList;
        }
        /// <summary>
        /// Method to check whether Tranmission, Driveline, Make and Model names exist in Database or not
        /// </summary>
        /// <param name="driveline">Driveline Name</param>
        /// <param name="manufacturer">Make Name</param>
        /// <param name="model">Model Name</param>
        /// <returns> Returns boolean whether Tranmission, Driveline, Make and Model names exist in Database or not</returns>
        public static bool CheckSupportedTransmission(string driveline, string manufacturer, string model)
        {
            string query = string.Empty;
            string queryCondition = string.Empty;
            bool isSuppoted = false;

            // The manufacturer is not a SQL filter here; it is matched afterwards against the
            // distinct manufacturers returned.
            query = "SELECT DISTINCT Manufacturers FROM Trans_Ratios";
            try
            {
                if (!string.IsNullOrEmpty(driveline))
                {
                    // Single quotes are doubled so the value stays inside the SQL string literal.
                    queryCondition = queryCondition + " AND TransmissionType ='" + driveline.Replace("'", "''") + "'";
                }

                if (!string.IsNullOrEmpty(model))
                {
                    queryCondition = queryCondition + " AND Model ='" + model.Replace("'", "''") + "'";

                }

                if (!string.IsNullOrEmpty(queryCondition))
                {
                    // Every condition begins with " AND ", and Substring(4) removes " AND" so that
                    // the first condition follows "where" directly.
                    query = query + " where " + queryCondition.Substring(4);
                }

                DataTable dtTransmission = SqlEngine.GetDataTable(query);
                DataRow[] dr = null;
                // DataTable.Select takes a filter expression, so quotes are doubled here too. A
                // null manufacturer becomes an empty string and matches only empty manufacturer
                // values.
                dr = dtTransmission.Select("Manufacturers='" + (manufacturer ?? string.Empty).Replace("'", "''") + "'");
                if (dr != null && dr.Count() > 0)
                {
                    // The exact == comparison is case-sensitive, while Select on a default
                    // DataTable is not, so a name that differs only in case is rejected.
                    if (manufacturer == Convert.ToString(dr[0][0]))
                    {
                        isSuppoted = true;
                    }
                }
                else if (string.IsNullOrEmpty(manufacturer) && string.IsNullOrEmpty(model))
                {
                    // With no matching manufacturer row, the result is still supported when both
                    // manufacturer and model are empty, whether or not a driveline was given.
                    isSuppoted = true;
                }
                else
                {
                    isSuppoted = false;
                }

            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From bool CheckSupportedTransmission(string driveline, string manufacturer, string model): caught an exception. exp=" + exp.Message + exp.StackTrace);
            }
            return isSuppoted;
        }

        /// <summary>
        /// Method to check whether the state of the Tranmission with the given Make and Model allows its use
        /// </summary>
        /// <param name="manufacturer">Make Name</param>
        /// <param name="model">Model Name</param>
        /// <returns> Returns boolean whether the Tranmission state allows its use</returns>
        public static bool CheckSupportedTransmissionState(string manufacturer, string model)
        {
            string query = string.Empty;
            string queryCondition = string.Empty;
            bool isSuppoted = false;

            // Only the State of the first returned row is used. Without filters, that is the first
            // row of the whole table.
            query = "Select State FROM Trans_Ratios";
            try
            {
                if (!string.IsNullOrEmpty(manufacturer))
                {
                    queryCondition = queryCondition + " AND Manufacturers  ='" + manufacturer.Replace("'", "''") + "'";
                }

                if (!string.IsNullOrEmpty(model))
                {
                    queryCondition = queryCondition + " AND Model ='" + model.Replace("'", "''") + "'";

                }

                if (!string.IsNullOrEmpty(queryCondition))
                {
                    query = query + " where " + queryCondition.Substring(4);
                }

                DataTable dtTransmission = SqlEngine.GetDataTable(query);
                // An empty or null result leaves the answer false.
                if (dtTransmission != null && dtTransmission.Rows.Count > 0)
                {
                    // State "R" together with that single manufacturer name is unsupported; any
                    // other combination is supported. A null manufacturer makes Equals throw,
                    // which is logged, and the method returns false.
                    if (dtTransmission.Rows[0][0].ToString() == "R" && manufacturer.Equals("Eaton"))
                    {
                        isSuppoted = false;
                    }
                    else
                    {
                        isSuppoted = true;
                    }
                }

            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "From bool CheckSupportedTransmissionState(string manufacturer, string model): caught an exception. exp=" + exp.Message + exp.StackTrace);
            }
            return isSuppoted;
        }
    }
}
