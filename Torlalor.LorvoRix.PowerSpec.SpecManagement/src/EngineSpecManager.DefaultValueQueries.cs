/*
 * Builds SQL SELECT text that pulls per-system default values from engine-specific tables, and
 * reads one Adept mapping table from the SQL Server Compact program database into a dictionary.
 * GetDefaultValueQuery is the entry point for query text. It matches the table name against a
 * fixed list and passes the profile to a per-engine builder, along with an EPA 2020 flag and the
 * caller's defaultValuesNotNeeded switch where that builder takes them. Each builder starts from
 * SystemName plus template and default columns, may add columns chosen from the profile's answers,
 * then appends the FROM clause. The builders defined here only assemble text, while
 * GetAdeptMatrixData runs its own query on SpecManager.Instance's program-data connection.
 */
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.OleDb;
using System.Resources;
using System.Text;
using System.Linq;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads every row of Adept_Master_Matrix_Mapping_Feature into a dictionary keyed by
        /// SystemName. Any exception is logged and ends the read rather than propagating. Causes
        /// include an unknown enum name, a null or mistyped cell, or a SystemName repeated in a
        /// second row. Rows added before the failure are kept, so the caller may receive a partial
        /// or empty dictionary and cannot tell it from a short table except through the log.
        /// </summary>
        public Dictionary<SystemName, AdeptMatrix> GetAdeptMatrixData()
        {
            Dictionary<SystemName, AdeptMatrix> adeptMatrix = new Dictionary<SystemName, AdeptMatrix>();
            SqlCeResultSet readerDataResutls = null;
            try
            {
                // SELECT * makes the positional reads below depend on the table's physical column
                // order, so adding or reordering columns in the table shifts which value lands in
                // which property.
                SqlCeCommand productCommand = new SqlCeCommand("SELECT * FROM Adept_Master_Matrix_Mapping_Feature", SpecManager.Instance.DatabaseConnection_Program_Data);

                // ResultSetOptions.None requests a non-scrollable, non-updatable result set, which
                // is enough for the single forward pass below.
                readerDataResutls = productCommand.ExecuteResultSet(ResultSetOptions.None);

                if (readerDataResutls != null)
                {
                    // Read moves to the next row and returns false once the rows run out, so an
                    // empty table leaves the dictionary empty without error.
                    while (readerDataResutls.Read())
                    {
                        AdeptMatrix failCode = new AdeptMatrix();
                        // Column 0 must hold the exact, case-sensitive name of a SystemName
                        // member. Enum.Parse throws for any other text, and that exception ends
                        // the whole read in the catch below.
                        failCode.SystemName = (SystemName)Enum.Parse(typeof(SystemName), readerDataResutls.GetString(0));
                        // Columns 1 to 6 are read as Int32 in the order Emission, GPS, Manual,
                        // Automatic, AMT, Endurant; a non-integer or null cell throws.
                        failCode.Emission = readerDataResutls.GetInt32(1);
                        failCode.GPS = readerDataResutls.GetInt32(2);
                        failCode.Manual = readerDataResutls.GetInt32(3);
                        failCode.Automatic = readerDataResutls.GetInt32(4);
                        failCode.AMT = readerDataResutls.GetInt32(5);
                        failCode.Endurant = readerDataResutls.GetInt32(6);
                        // Dictionary.Add throws on a duplicate key, so if two rows share a
                        // SystemName the second one stops the loop and every later row is skipped.
                        adeptMatrix.Add(failCode.SystemName, failCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message and stack trace are joined into one ERROR entry, and WriteLogToFile
                // is called right after. Execution then falls through to return whatever was
                // collected.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GetSpecTemplateFromProductId(): getting template from product id encountered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return adeptMatrix;
        }
        /// <summary>
        /// Maps a default-values table name to the builder that knows its column layout and returns
        /// that builder's SELECT text. Matching is exact and case-sensitive, as with any C# string
        /// switch. Several names share a builder: ISLG and ISX12G both use the gas-engine builder,
        /// and the B67 and L9 2017 tables share one. ISB and ISL share
        /// GetDefaultValueQueryForISBOrISL, with their Brazil variants calling an overload that
        /// takes no EPA flag.
        /// </summary>
        private string GetDefaultValueQuery(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
        {
            // isEPA2020 is true only when the emission answer's English label equals the localized
            // text for the key "Profile_" plus the enum name. For example, EmissionType.EPA2020
            // gives the key "Profile_EPA2020".
            bool isEPA2020 = false;
            if (profile.FullProfileList[QuestionId.EmmissionTypeID].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2020.ToString()))
            {
                isEPA2020 = true;
            }
            bool isEPA2021 = profile.FullProfileList[QuestionId.EmmissionTypeID].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString());

            // The case labels must match the table names exactly. Any variation in spelling or
            // case falls through to the empty string at the end.
            switch (tableName)
            {
                // All five 2021 tables, including the X15 performance one, share one builder that
                // receives defaultValuesNotNeeded but not the EPA 2020 flag.
                case "X15_2021_Default_Values":
                case "X12_2021_Default_Values":
                case "B67_2021_Default_Values":
                case "L9_2021_Default_Values":
                case "X15_2021_Performance_Default_Values":
                    return GetDefaultValueQueryFor2021(tableName, profile, defaultValuesNotNeeded);
                case "X15_2020_Eff_Default_Values":
                    // The 2020 X15 efficiency table gets defaultValuesNotNeeded, while the
                    // productivity table's builder takes only the table name and profile.
                    return (GetDefaultValueQueryForX15_Eff_2020(tableName, profile, defaultValuesNotNeeded));
                case "X15_2020_Productivity_Default_Values":
                    return (GetDefaultValueQueryForX15_Prod_2020(tableName, profile));
                case "ISX12N_Default_Values":
                case "L9N_Default_Values":
                    // Both natural-gas tables listed here share one builder, separate from the
                    // B67N builder below.
                    return (GetDefaultValueQueryForNGasEnigine(tableName, profile));
                case "B67N_Default_Values":
                    return (GetDefaultValueQueryForB67N(tableName, profile));
                case "X15_2017_Eff_Default_Values":
                    return (GetDefaultValueQueryForX15_2017(tableName, profile, defaultValuesNotNeeded));
                case "X15_Euro6_2017_Default_Values":
                    return (GetDefaultValueQueryForX15_Euro6_2017(tableName, profile));
                case "X15_2017_Performance_Default_Values":
                    return (GetDefaultValueQueryForX15_Perf_2017(tableName, profile));
                case "B67_2017_Default_Values":
                    // B67 and L9 2017 tables share a builder, so both tables need the same column
                    // names for its query to run.
                    return (GetDefaultValueQueryForB67OrL9_2017(tableName, profile));
                case "L9_2017_Default_Values":
                    return (GetDefaultValueQueryForB67OrL9_2017(tableName, profile));
                case "X12_2017_Default_Values":
                    return (GetDefaultValueQueryForX12_2017(tableName, profile, defaultValuesNotNeeded));
                case "ISB67G_Default_Values":
                    // From here on, the gas, ISB, ISC, ISL, ISM and ISX builders receive the
                    // isEPA2020 value computed once at the top of this method.
                    return GetDefaultValueQueryForISBG(tableName, profile, isEPA2020);
                case "ISLG_Default_Values":
                    return GetDefaultValueQueryForGasEnigine(tableName, profile, isEPA2020);
                case "ISX12G_Default_Values":
                    return GetDefaultValueQueryForGasEnigine(tableName, profile, isEPA2020);
                case "ISX15_Default_Values":
                case "ISX15_Euro_Default_Values":
                    // The standard and Euro ISX15 tables go to the same builder, which gets both
                    // the EPA 2020 flag and defaultValuesNotNeeded.
                    return GetDeaultValueQueryForISX15(tableName, profile, isEPA2020, defaultValuesNotNeeded);
                case "ISX12_Default_Values":
                    return GetDeaultValueQueryForISX12(tableName, profile, isEPA2020, defaultValuesNotNeeded);
                case "ISB_Default_Values":
                    return (GetDefaultValueQueryForISBOrISL(tableName, profile, isEPA2020));
                case "Brazil_ISB_Default_Values":
                    // The Brazil ISB table uses the two-argument overload, so no EPA 2020 flag
                    // reaches it; the Brazil ISL table below does the same.
                    return (GetDefaultValueQueryForISBOrISL(tableName, profile));
                case "ISC_Default_Values":
                    return GetDefaultValueQueryForISC(tableName, profile, isEPA2020);
                case "ISF_Default_Values":
                    return (GetDefaultValueQueryForISF(tableName, profile));
                case "Brazil_ISF_Default_Values":
                    return (GetDefaultValueQueryForBrazilISF(tableName, profile));
                case "ISL_Default_Values":
                    return (GetDefaultValueQueryForISBOrISL(tableName, profile, isEPA2020));
                case "Brazil_ISL_Default_Values":
                    return (GetDefaultValueQueryForISBOrISL(tableName, profile));
                case "ISM_Default_Values":
                case "ISM_Euro_Default_Values":
                    // The standard and Euro ISM tables share one builder with the EPA 2020 flag.
                    return (GetDefaultValueQueryForISM(tableName, profile, isEPA2020));
                case "ISV_Default_Values":
                    return (GetDefaultValueQueryForISV(tableName, profile));
                case "China_ISC83_Default_Values":
                    return (GetDefaultValueQueryForChinaISC83(tableName, profile));
                case "ISDe_E3_Default_Values":
                    return (GetDefaultValueQueryForISDe(tableName, profile));
                case "China_ISD_Default_Values":
                    return (GetDefaultValueQueryForChinaISD(tableName, profile));
                case "ISF28_P7_Default_Values":
                    return (GetDefaultValueQueryForISF28(tableName, profile));
                case "ISF38_P7_Default_Values":
                    return (GetDefaultValueQueryForISF38(tableName, profile));
                case "China_ISF_Default_Values":
                    return (GetDefaultValueQueryForChinaISF(tableName, profile));
                case "ISL_Euro5":
                    // ISL_Euro5 and ISL89_Euro5_Default_Values both use the ISL89 builder, whose
                    // column names are fixed ISL89_Euro5 names whichever of the two tables is
                    // passed.
                    return (GetDefaultValueQueryForISL89(tableName, profile));
                case "China_ISL_Default_Values":
                    return (GetDefaultValueQueryForChinaISL(tableName, profile));
                case "China_ISG_Default_Values":
                    return (GetDefaultValueQueryForChinaISG(tableName, profile));
                case "Brazil_ISG_Default_Values":
                    return (GetDefaultValueQueryforBrazilISG(tableName, profile));
                case "China_ISB_Default_Values":
                    return (GetDefaultValueQueryForChinaISB10(tableName, profile));
                case "ISBGasPlus_Default_Values":
                    return (GetDefaultValueQueryForISBGasPlus(tableName, profile));
                case "ISL89_Euro5_Default_Values":
                    return (GetDefaultValueQueryForISL89(tableName, profile));

            }
            // Any table name not listed above yields an empty string rather than an exception, so
            // callers need to handle an empty result.
            return string.Empty;
        }
        /// <summary>
        /// Builds the 2020 X15 query: SystemName and [2020_Template], a GCE default column, a gauge
        /// column, then FROM tableName. With defaults needed, the column family comes from the
        /// engine type and the gauge column from the fuel-consumption answer. With
        /// defaultValuesNotNeeded, the gauge is ignored and a Fuel column is chosen from
        /// profile.EngineType alone. Example: X15_EX_PLATFORM with the Balance gauge gives "Select
        /// SystemName, [2020_Template],[X15_2020_EX_GCE_Default] , [X15_2020_EX_Bal] From " plus
        /// the table name.
        /// </summary>
        private string GetDefaultValueQueryFor2020(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
        {
            StringBuilder query = new StringBuilder();
            // At most one of these three gauge flags is set, because they come from one if/else-if
            // chain. If none is set, only the GCE default column follows the template.
            bool isX15_Fuel = false;
            bool isX15_Bal = false;
            bool isX15_Perf = false;
            query.Append("Select SystemName, [2020_Template]");
            if (!defaultValuesNotNeeded)
            {
                // The numeric EnglishValue of the engine-type answer is cast straight to
                // EngineType, so the stored number must match the enum's underlying values.
                var engineType = (EngineType)profile.FullProfileList[QuestionId.EngineTypeId].EnglishValue;
                // An EPA 2020 profile labelled "X15 Efficiency" whose product label contains "EX"
                // uses profile.EngineType instead of the answer's value. That lets its column
                // family follow the profile's own engine type. Contains here is an ordinal,
                // case-sensitive match.
                if (profile.FullProfileList[QuestionId.EmmissionTypeID].EnglishLabel == "EPA 2020" && profile.FullProfileList[QuestionId.EngineTypeId].EnglishLabel == "X15 Efficiency" && profile.FullProfileList[QuestionId.ProductsId].EnglishLabel.Contains("EX"))
                {
                    engineType = profile.EngineType;
                }
                var balance = profile.FullProfileList[QuestionId.IncludeAdept].EnglishValue;
                // Gauge labels are compared with ProfileManager resource strings looked up by the
                // Gauge enum name. A label matching none of Fuel, Balance or Performance leaves
                // all three flags false.
                if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
                {
                    isX15_Fuel = true;
                }
                else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
                {
                    isX15_Bal = true;
                }
                else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Performance.ToString()))
                {
                    isX15_Perf = true;
                }
                // X15_EFFICIENCY and X15_EX_PLATFORM both select the EX GCE default column but
                // differ in their gauge columns. Every other engine type falls through to the
                // Productivity columns.
                if (engineType == EngineType.X15_EFFICIENCY)
                {
                    query.Append(",[X15_2020_EX_GCE_Default] ");
                    if (isX15_Fuel)
                        query.Append(@", [X15_2020_EFF_PERF_Fuel]");
                    else if (isX15_Bal)
                        query.Append(@", [X15_2020_EFF_PERF_Bal]");
                    else if (isX15_Perf)
                        query.Append(@", [X15_2020_EFF_PERF_Perf]");
                }
                else if (engineType == EngineType.X15_EX_PLATFORM)
                {
                    query.Append(",[X15_2020_EX_GCE_Default] ");
                    if (isX15_Fuel)
                        query.Append(@", [X15_2020_EX_Fuel]");
                    else if (isX15_Bal)
                        query.Append(@", [X15_2020_EX_Bal]");
                    else if (isX15_Perf)
                        query.Append(@", [X15_2020_EX_Perf]");
                }
                else
                {
                    query.Append(",[X15_2020_Productivity_GCE_Default] ");
                    if (isX15_Fuel)
                        query.Append(@", [X15_2020_Productivity_Fuel]");
                    else if (isX15_Bal)
                        query.Append(@", [X15_2020_Productivity_Bal]");
                    else if (isX15_Perf)
                        query.Append(@", [X15_2020_Productivity_Perf]");
                }
            }
            else
            {
                // With defaultValuesNotNeeded, only X15_EX_PLATFORM picks the EX fuel column;
                // every other engine type gets the EFF_PERF fuel column with the EX GCE default.
                if (profile.EngineType == EngineType.X15_EX_PLATFORM)
                {
                    query.Append(",[X15_2020_EX_GCE_Default] ").Append(@", [X15_2020_EX_Fuel]");
                }
                else
                {
                    query.Append(",[X15_2020_EX_GCE_Default] ").Append(@", [X15_2020_EFF_PERF_Fuel]");
                }
            }

            // The FROM clause takes tableName as passed. Every column chosen above must exist in
            // that table, or the query fails when it is executed.
            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Builds the 2017 X15 query from SystemName and [2017_Template] plus a GCE default column
        /// and, on most paths, one more column. The Adept answer counts as enabled when its
        /// EnglishValue is 0, and where it is checked it takes precedence over the gauge. With
        /// defaultValuesNotNeeded, only profile.EngineType and Adept matter. Efficiency with Adept
        /// gives [Adept], Performance gives [2017_Per_PS_Balance], and anything else gives the
        /// efficiency MaxFuel column.
        /// </summary>
        private string GetDefaultValueQueryForX15_2017(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
        {
            StringBuilder query = new StringBuilder();
            bool isPerformance = false;
            bool isFuel = false;
            bool isBalance = false;
            bool isExonerate = false;
            query.Append(@"Select SystemName, [2017_Template] ");

            if (defaultValuesNotNeeded)
            {
                // EnglishValue 0 sets adeptControl to true. Any other value, such as 1, sets it to
                // false.
                bool adeptControl = profile.FullProfileList[QuestionId.IncludeAdept].EnglishValue == 0 ? true : false;
                if (profile.EngineType == EngineType.X15_EFFICIENCY && adeptControl)
                {
                    query.Append(",[2017_Eff_GCE_Default] ").Append(@", [Adept]");
                }
                else if (profile.EngineType == EngineType.X15_PERFORMANCE)
                {
                    query.Append(",[2017_Per_GCE_Default] ").Append(@", [2017_Per_PS_Balance]");
                }
                else
                {
                    query.Append(",[2017_Eff_GCE_Default] ").Append(@", [2017_Eff_PS_MaxFuel]");
                }
            }
            else
            {
                // When profile.EngineType equals EngineType.X15_Efficiency, only Adept is
                // consulted: enabled picks [SmartPlusAdept] and disabled picks [Smart]. The gauge
                // is never read on this path.
                if (profile.EngineType == EngineType.X15_Efficiency)
                {
                    bool adeptControl = profile.FullProfileList[QuestionId.IncludeAdept].EnglishValue == 0 ? true : false;
                    if (adeptControl)
                    {
                        query.Append(",[2017_Eff_GCE_Default] ").Append(@", [SmartPlusAdept]");
                    }
                    else
                    {
                        query.Append(",[2017_Eff_GCE_Default] ").Append(@", [Smart]");
                    }
                }
                else
                {
                    // On this path the engine type is re-read from the engine-type answer's
                    // numeric value rather than profile.EngineType. Only X15_PERFORMANCE and
                    // X15_EFFICIENCY add columns; any other value leaves just "Select SystemName,
                    // [2017_Template]  From " plus the table name.
                    var engineType = (EngineType)profile.FullProfileList[QuestionId.EngineTypeId].EnglishValue;
                    bool adeptControl = profile.FullProfileList[QuestionId.IncludeAdept].EnglishValue == 0 ? true : false;

                    // Exonerate is tested first, then Fuel, Balance and Performance, and each test
                    // is an else-if. So exactly one flag or none ends up true.
                    if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Exonerate.ToString()))
                    {
                        isExonerate = true;
                    }
                    else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
                    {
                        isFuel = true;
                    }
                    else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
                    {
                        isBalance = true;
                    }
                    else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Performance.ToString()))
                    {
                        isPerformance = true;
                    }

                    // Performance engines: Adept wins, then the Balance or Performance gauge. A
                    // Fuel or Exonerate gauge without Adept adds nothing beyond the GCE default
                    // column.
                    if (engineType == EngineType.X15_PERFORMANCE)
                    {
                        query.Append(",[2017_Per_GCE_Default] ");
                        if (adeptControl)
                            query.Append(@", [Adept]");
                        else if (isBalance)
                            query.Append(@", [2017_Per_PS_Balance]");
                        else if (isPerformance)
                            query.Append(@", [2017_Per_PS_Perf]");
                    }
                    else if (engineType == EngineType.X15_EFFICIENCY)
                    {
                        // Efficiency engines: Adept wins. After that, Exonerate maps to the
                        // MaxFuel column, Fuel to the fuel column and Balance to the balance
                        // column, while a Performance gauge adds nothing beyond the GCE default.
                        query.Append(",[2017_Eff_GCE_Default] ");
                        if (adeptControl)
                            query.Append(@", [Adept]");
                        else if (isExonerate)
                            query.Append(@", [2017_Eff_PS_MaxFuel]");
                        else if (isFuel)
                            query.Append(@", [2017_Eff_PS_Fuel]");
                        else if (isBalance)
                            query.Append(@", [2017_Eff_PS_Balance]");
                    }
                }
            }

            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Builds the Euro 6 2017 X15 query. SystemName, the template and the GCE default are
        /// always selected, followed by at most one Euro column picked from the gauge and the Adept
        /// answer. Adept is considered only for Fuel and Balance, and the Performance gauge ignores
        /// it. Example: Balance with Adept value 0 gives [Euro_Balance_with_Adept], and Balance
        /// with Adept value 1 gives [Euro_Fuel_without_Adept].
        /// </summary>
        private string GetDefaultValueQueryForX15_Euro6_2017(string tableName, EngineProfile profile)
        {
            bool adeptControl = false;
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [X15e6_Template], [X15e6_GCE_Default] ");
            bool isPerformance = false;
            bool isFuel = false;
            bool isBalance = false;
            var engineType = profile.FullProfileList[QuestionId.EngineTypeId].EnglishValue;
            // As in the other builders, an Adept EnglishValue of 0 means enabled.
            adeptControl = profile.FullProfileList[QuestionId.IncludeAdept].EnglishValue == 0 ? true : false;
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                isFuel = true;
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                isBalance = true;
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Performance.ToString()))
            {
                isPerformance = true;
            }

            // Each Adept-and-gauge test must precede the plain gauge test. Otherwise a Fuel
            // profile with Adept would match the without-Adept branch first.
            if (adeptControl && isFuel)
            {
                query.Append(@", [Euro_Fuel_with_Adept]");
            }
            else if (isFuel)
            {
                query.Append(@", [Euro_Fuel_without_Adept]");
            }

            else if (adeptControl && isBalance)
            {
                query.Append(@", [Euro_Balance_with_Adept]");
            }

            else if (isBalance)
            {
                query.Append(@", [Euro_Fuel_without_Adept]");
            }

            else if (isPerformance)
            {
                query.Append(@", [Euro_Performance]");
            }
            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Selects fixed 2013 column names whatever table is passed, so both tables routed here
        /// must carry them. Fuel and Balance gauges add one PS column, and any other gauge adds
        /// none.
        /// </summary>
        private string GetDefaultValueQueryForGasEnigine(string tableName, EngineProfile profile, bool isFor2013)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [2013_Template], [2013_GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                query.Append(@" ,[2013_PS_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,[2013_PS_Balance]");
            }

            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Same pattern as the gas-engine builder but with unprefixed column names. A gauge other
        /// than Fuel or Balance leaves only the template and GCE default columns.
        /// </summary>
        private string GetDefaultValueQueryForISV(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [Template], [GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                query.Append(@" ,[PS_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,[PS_Balance]");
            }

            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Only the Performance and Balance gauges add a column, and both map to Euro-prefixed
        /// names. A Fuel gauge yields just the template and GCE default columns.
        /// </summary>
        private string GetDefaultValueQueryForISF(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [Template], [GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Performance.ToString()))
            {
                query.Append(@" ,[Euro_Performance]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,[Euro_Balance]");
            }
            query.Append(@" From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Unlike the ISF builder above, all three gauges add a column here, using plain names:
        /// Performance, Balance or Fuel.
        /// </summary>
        private string GetDefaultValueQueryForBrazilISF(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [Template], [GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Performance.ToString()))
            {
                query.Append(@" ,[Performance]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,[Balance]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                query.Append(@" ,[Fuel]");
            }
            query.Append(@" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// The application type is checked before the gauge. An RV or Emergency application selects
        /// that column and the gauge is never read. Only other application types fall through to
        /// the ISC83 Fuel or Balance columns. These names are appended without brackets.
        /// </summary>
        private string GetDefaultValueQueryForChinaISC83(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            // The concatenation produces "Select
            // SystemName,[ISC_Template],[ISC_GCE_Default_Values]" with no spaces around the first
            // bracketed name.
            query.Append("Select SystemName," + "[" + "ISC_Template" + "]" + ",[ISC_GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ApplicationTypeId].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RV.ToString()))
            {
                query.Append(@" , RV");
            }
            else if (profile.FullProfileList[QuestionId.ApplicationTypeId].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(@" , Emergency");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                query.Append(@" ,ISC83_Fuel");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,ISC83_Balance");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Returns a fixed column list for the ISDe E3 table; the profile argument is not
        /// consulted.
        /// </summary>
        private string GetDefaultValueQueryForISDe(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [ISDe_E3_Template], [ISDe_E3_GCE_Default_Values] From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Fixed ISF28 P7 template and GCE default columns; the result does not depend on the
        /// profile.
        /// </summary>
        private string GetDefaultValueQueryForISF28(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [ISF28_P7_Template], [ISF28_P7_GCE_Default_Values] From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Fixed ISF38 P7 template and GCE default columns; the result does not depend on the
        /// profile.
        /// </summary>
        private string GetDefaultValueQueryForISF38(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [ISF38_P7_Template], [ISF38_P7_GCE_Default_Values] From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Serves both Euro 5 table names routed here. Fuel and Balance gauges add the matching
        /// ISL89_Euro5 column, and any other gauge adds none.
        /// </summary>
        private string GetDefaultValueQueryForISL89(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append(@"Select SystemName, [ISL89_Euro5_Template], [ISL89_Euro5_GCE_Default_Values] ");
            if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
            {
                query.Append(@" ,[ISL89_Euro5_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
            {
                query.Append(@" ,[ISL89_Euro5_Balance]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Selects ISD template and default columns, then at most one extra column. RV or Emergency
        /// applications take precedence. Otherwise profile.EngineType picks the family: China_ISD45
        /// and Brazil_ISD45 share the ISD45 columns, and China_ISD7 uses the ISD67 columns. Fuel or
        /// Balance then selects the column within that family. Any other engine type or gauge adds
        /// no extra column.
        /// </summary>
        private string GetDefaultValueQueryForChinaISD(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [ISD_Template], [ISD_GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.ApplicationTypeId].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RV.ToString()))
            {
                query.Append(@" , RV");
            }
            else if (profile.FullProfileList[QuestionId.ApplicationTypeId].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(@" , Emergency");
            }
            else if (profile.EngineType == EngineType.China_ISD45 || profile.EngineType == EngineType.Brazil_ISD45)
            {
                if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
                {
                    query.Append(@" ,[ISD45_Fuel]");
                }
                else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
                {
                    query.Append(@" ,[ISD45_Balance]");
                }
            }
            else if (profile.EngineType == EngineType.China_ISD7)
            {
                if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Fuel.ToString()))
                {
                    query.Append(@" ,[ISD67_Fuel]");
                }
                else if (profile.FullProfileList[QuestionId.ProfileFuelConsumptionId].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balance.ToString()))
                {
                    query.Append(@" ,[ISD67_Balance]");
                }
            }
            // The FROM clause is appended on every path, including when no extra column was
            // chosen.
            query.Append(" From " + tableName);
            return query.ToString();
        }
    }
}
