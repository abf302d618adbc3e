/*
 * Answers which applications, engines and emission types exist for a market, optionally narrowed
 * by engine or application. Each method builds SQL text from enum member names, runs it through
 * SqlEngine.GetDataTable and parses column 0 of each row back into the matching enum. Every query
 * joins master tables to the *_Gearing mapping tables through EngineMarketId, so a result appears
 * only when a market-engine pairing row links it. Each method creates its result list before the
 * try block and logs any exception instead of rethrowing. Callers therefore always get a list:
 * empty when the table is null or has no rows, and partial when a row fails to parse.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Collections.Generic;


using Torlalor.LorvoRix.Common.Logging;


namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Looks up the applications, engines and emissions available for a particular market.
    /// </summary>
    public static class GearingMappingHandler
    {
        /// <summary>
        /// Gets the all the available applications for a particular market
        /// </summary>
        /// <param name="market">market enum.</param>
        /// <returns>List<USApplication> a list of all available application objects per market.</returns>
        public static List<USApplication.USApplicationType> GetApplicationList(GearingManager.MarketingSetting market)
        {
            // Created outside the try so a failed query still returns an empty list rather than
            // null.
            List<USApplication.USApplicationType> applications = new List<USApplication.USApplicationType>();

            // The enum's ToString name is inserted as quoted text, so MarketingSetting.Mexico
            // filters on MarketName = 'Mexico'; DISTINCT collapses the one row per engine that an
            // application would otherwise get when several engines in the market share it.
            String query = @"SELECT DISTINCT Master_ApplicationTypes.ApplicationType
                                FROM   Master_ApplicationTypes INNER JOIN
                                       EngineApplicationMapping_Gearing ON Master_ApplicationTypes.ApplicationId = EngineApplicationMapping_Gearing.ApplicationId INNER JOIN
                                       EngineMarketMapping_Gearing ON EngineApplicationMapping_Gearing.EngineMarketId = EngineMarketMapping_Gearing.EngineMarketId INNER JOIN
                                       Master_Markets ON EngineMarketMapping_Gearing.MarketId = Master_Markets.MarketId INNER JOIN
                                       Master_EngineTypes ON EngineMarketMapping_Gearing.EngineId = Master_EngineTypes.EngineId
                                WHERE  (Master_Markets.MarketName = '" + market.ToString() + "')";

            try
            {
                // A null table and an empty table both fall through to return the empty list.
                DataTable dt = SqlEngine.GetDataTable(query);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int index = 0; index < dt.Rows.Count; index++)
                    {
                        // Enum.Parse is case-sensitive and throws ArgumentException for a name the
                        // enum lacks; the catch below then ends the loop, keeping rows already
                        // added and dropping the rest.
                        applications.Add((USApplication.USApplicationType)Enum.Parse(typeof(USApplication.USApplicationType), dt.Rows[index][0].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                // Failure is only logged, so callers cannot tell a database error from a market
                // with no applications.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingMappingHandler-GetApplicationList(MarketingSetting): caught an exception. exp=" + e.Message + e.StackTrace);
            }

            return applications;
        }

        /// <summary>
        /// Gets the all the available applications for a particular market and engine
        /// </summary>
        /// <param name="market">market enum.</param>
        /// <param name="engineType">engine type enum.</param>
        /// <returns>List<USApplication> a list of all available application objects per market.</returns>
        public static List<USApplication.USApplicationType> GetApplicationList(GearingManager.MarketingSetting market, USEngines.USEnginesType engineType)
        {
            List<USApplication.USApplicationType> applications = new List<USApplication.USApplicationType>();

            // Same joins as the market-only overload, with a second filter on the engine type's
            // enum name.
            String query = @"SELECT DISTINCT Master_ApplicationTypes.ApplicationType
                                FROM   Master_ApplicationTypes INNER JOIN
                                       EngineApplicationMapping_Gearing ON Master_ApplicationTypes.ApplicationId = EngineApplicationMapping_Gearing.ApplicationId INNER JOIN
                                       EngineMarketMapping_Gearing ON EngineApplicationMapping_Gearing.EngineMarketId = EngineMarketMapping_Gearing.EngineMarketId INNER JOIN
                                       Master_Markets ON EngineMarketMapping_Gearing.MarketId = Master_Markets.MarketId INNER JOIN
                                       Master_EngineTypes ON EngineMarketMapping_Gearing.EngineId = Master_EngineTypes.EngineId
                                WHERE  (Master_Markets.MarketName = '" + market.ToString() + "') AND (Master_EngineTypes.EngineType = '" + engineType.ToString() + "')";

            try
            {
                DataTable dt = SqlEngine.GetDataTable(query);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int index = 0; index < dt.Rows.Count; index++)
                    {
                        applications.Add((USApplication.USApplicationType)Enum.Parse(typeof(USApplication.USApplicationType), dt.Rows[index][0].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingMappingHandler-GetApplicationList(MarketingSetting): caught an exception. exp=" + e.Message + e.StackTrace);
            }

            return applications;
        }

        /// <summary>
        /// Gets the all the available engines for a particular market
        /// </summary>
        /// <param name="market">market enum.</param>
        /// <returns>List<USEngines> a list of all available engine objects per market.</returns>
        public static List<USEngines.USEnginesType> GetEngineList(GearingManager.MarketingSetting market)
        {
            List<USEngines.USEnginesType> engines = new List<USEngines.USEnginesType>();

            // Engine_Seq is selected so the ORDER BY on it is allowed with SELECT DISTINCT; column
            // 0 stays EngineType, the only value parsed, and an engine with two different
            // Engine_Seq values in the market would come back twice.
            String query = @"SELECT DISTINCT Master_EngineTypes.EngineType, EngineMarketMapping_Gearing.Engine_Seq
                                FROM   Master_EngineTypes INNER JOIN
                                       EngineMarketMapping_Gearing ON Master_EngineTypes.EngineId = EngineMarketMapping_Gearing.EngineId INNER JOIN
                                       Master_Markets ON EngineMarketMapping_Gearing.MarketId = Master_Markets.MarketId
                                WHERE  (Master_Markets.MarketName = '" + market.ToString() + "')\r\n";
            // Rows come back in ascending Engine_Seq order, so the returned list follows that
            // column rather than enum order.
            query += "ORDER BY EngineMarketMapping_Gearing.Engine_Seq";

            try
            {
                DataTable dt = SqlEngine.GetDataTable(query);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int index = 0; index < dt.Rows.Count; index++)
                    {
                        engines.Add((USEngines.USEnginesType)Enum.Parse(typeof(USEngines.USEnginesType), dt.Rows[index][0].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingMappingHandler-GetEngineList(MarketingSetting): caught an exception. exp=" + e.Message + e.StackTrace);
            }

            return engines;
        }

        /// <summary>
        /// Gets the all the available engines for a particular market and application
        /// </summary>
        /// <param name="market">market enum.</param>
        /// <param name="appType">application type enum.</param>
        /// <returns>List<USEngines> a list of all available engine objects per market.</returns>
        public static List<USEngines.USEnginesType> GetEngineList(GearingManager.MarketingSetting market, USApplication.USApplicationType appType)
        {
            List<USEngines.USEnginesType> engines = new List<USEngines.USEnginesType>();

            // Links engines to applications through EngineApplicationMapping_Gearing; the verbatim
            // string ends in whitespace so the WHERE clause appended next stays a separate word.
            String query = @"SELECT DISTINCT Master_EngineTypes.EngineType, EngineMarketMapping_Gearing.Engine_Seq
                                FROM   Master_EngineTypes INNER JOIN
                                       EngineMarketMapping_Gearing ON Master_EngineTypes.EngineId = EngineMarketMapping_Gearing.EngineId INNER JOIN
                                       Master_Markets ON EngineMarketMapping_Gearing.MarketId = Master_Markets.MarketId INNER JOIN
                                       EngineApplicationMapping_Gearing ON EngineMarketMapping_Gearing.EngineMarketId = EngineApplicationMapping_Gearing.EngineMarketId INNER JOIN
                                       Master_ApplicationTypes ON EngineApplicationMapping_Gearing.ApplicationId = Master_ApplicationTypes.ApplicationId
                                ";
            // The trailing space before the closing quote keeps ORDER BY from running into the
            // WHERE text.
            query += "WHERE  (Master_Markets.MarketName = '" + market.ToString() + "') AND (Master_ApplicationTypes.ApplicationType = '" + appType.ToString() + "') ";
            query += "ORDER BY EngineMarketMapping_Gearing.Engine_Seq";

            try
            {
                DataTable dt = SqlEngine.GetDataTable(query);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int index = 0; index < dt.Rows.Count; index++)
                    {
                        engines.Add((USEngines.USEnginesType)Enum.Parse(typeof(USEngines.USEnginesType), dt.Rows[index][0].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingMappingHandler-GetEngineList(MarketingSetting,USApplication): caught an exception. exp=" + e.Message + e.StackTrace);
            }

            return engines;
        }

        public static List<USEmission.USEmissionType> GetEmissionList(GearingManager.MarketingSetting market, USEngines.USEnginesType engineType)
        {
            // An X15_Efficiency_EX request is looked up as X15_Efficiency, so both return the same
            // emission list; only the local copy of the parameter changes, not the caller's value.
            if (engineType == USEngines.USEnginesType.X15_Efficiency_EX)
                engineType = USEngines.USEnginesType.X15_Efficiency;

            List<USEmission.USEmissionType> emissions = new List<USEmission.USEmissionType>();

            // Emissions hang off the market-engine pairing through EngineEmissionMapping_Gearing,
            // not off the engine alone, so the same engine can list different emissions per
            // market.
            String query = @"SELECT DISTINCT Master_EmissionTypes.EmissionType
                                FROM   EngineMarketMapping_Gearing INNER JOIN
                                       Master_EngineTypes ON EngineMarketMapping_Gearing.EngineId = Master_EngineTypes.EngineId INNER JOIN
                                       EngineEmissionMapping_Gearing ON EngineMarketMapping_Gearing.EngineMarketId = EngineEmissionMapping_Gearing.EngineMarketId INNER JOIN
                                       Master_Markets ON EngineMarketMapping_Gearing.MarketId = Master_Markets.MarketId INNER JOIN
                                       Master_EmissionTypes ON EngineEmissionMapping_Gearing.EmissionId = Master_EmissionTypes.EmissionId
                                ";
            query += "WHERE (Master_Markets.MarketName = '" + market.ToString() + "') AND (Master_EngineTypes.EngineType = '" + engineType.ToString() + "')";

            try
            {
                DataTable dt = SqlEngine.GetDataTable(query);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int index = 0; index < dt.Rows.Count; index++)
                    {
                        // Same parsing rule as the other methods: an emission name missing from
                        // USEmission.USEmissionType stops the loop through the catch.
                        emissions.Add((USEmission.USEmissionType)Enum.Parse(typeof(USEmission.USEmissionType), dt.Rows[index][0].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingMappingHandler-GetEmissionList(): caught an exception. exp=" + e.Message + e.StackTrace);
            }

            return emissions;
        }

    }
}
