/*
 * Builds SQL SELECT statements whose column lists are chosen from an engine profile's answers
 * (gauge, application, model, emission standard, rated HP and RPM, Adept and PCC), so that one
 * query reads the template, default-value and gauge columns for that profile from a
 * caller-supplied table. It also reads dependency links between template parameters from the
 * EngineSpecTemplates table. Every query builder starts with "Select SystemName", appends
 * comma-led column names in a fixed order and ends with " From " plus the table name, so which
 * columns appear, and where, depends on which branches fired. The ISX15 builder calls
 * GetISX15EngineFamily, which asks ProfileManager.ProfileDatabase for a rated RPM and picks family
 * F1, F2 or F3 from it. The dependency readers run on
 * SpecManager.Instance.DatabaseConnection_Program_Data, and IsApplicationForSmartEngine walks a
 * list of profile answers in order.
 */
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using System.Xml.XPath;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the default value query for the ISX15 engine.
        /// </summary>
        private string GetDeaultValueQueryForISX15(string tableName, EngineProfile profile, bool isFor2013, bool defaultValuesNotNeeded)
        {
            // One flag per gauge. Fuel, balance and performance are tested in an else-if chain, so
            // at most one of them becomes true, while maxFuel is tested on its own.
            bool showMaxFuel = false;
            bool showFuel = false;
            bool showBal = false;
            bool showPerf = false;
            string family = "F1"; //ISX15 engine can be any one of three range in 2013 template.
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName");
            
            //extract the ISX15 template. 
            if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.MAXFUEL.ToString()))
            {
                showMaxFuel = true; //only show maxFuel template parameter
            }
            if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
            {
                showFuel = true;
            }
            else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
            {
                showBal = true;
            }
            else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.PERFORMANCE.ToString()))
            {
                showPerf = true;
            }

            //extract the corresponding ISX15 2013 GCE_Default_Values parameter as per the ISX15(X1,X2,x3 engine family).
            if (isFor2013)
            {
                // A family is derived only for 2013 profiles that need default values and are not
                // ISX15NGVPG; every other case keeps F1.
                if (!defaultValuesNotNeeded)
                {
                    if (profile.EngineType != EngineType.ISX15NGVPG)
                    {
                        // Convert.ToInt16 throws FormatException for a non-numeric label and
                        // OverflowException above 32767, and neither is caught here.
                        int ratedHP = Convert.ToInt16(profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel);
                        int ratedRpm = Convert.ToInt16(profile.FullProfileList[QuestionId.RATEDRPM].EnglishLabel);

                        // The rated RPM is passed as the second argument, the parameter
                        // GetISX15EngineFamily names torque, and it reaches GetEngineRPM as that
                        // call's third argument.
                        family = GetISX15EngineFamily(profile, ratedRpm, ratedHP);
                    }
                }   
                else
                {
                    family = "F1";
                }

                //getting corresponding 2013 template
                query.Append(", [2013_Template]");
                // Each family offers only some gauges: F1 takes MaxFuel, Fuel or Balance, F2 takes
                // Fuel or Balance, and F3 takes Balance or Performance; any other gauge adds no
                // gauge column. For example, F2 with the Balance gauge and table T gives "Select
                // SystemName, [2013_Template], [2013_X23_GCE_Default_Values], [2013_X2_PS_Balance]
                // From T".
                switch (family)
                {
                    case "F1":
                        query.Append(", [2013_X1_GCE_Default_Values]");
                        // MaxFuel is tested first, so if both the maxFuel and fuel flags were set,
                        // only the MaxFuel column would be added.
                        if (showMaxFuel)
                        {
                            query.Append(", [2013_X1_PS_MaxFuel]");
                        }
                        else if (showFuel)
                        {
                            query.Append(", [2013_X1_PS_Fuel]");
                        }
                        else if (showBal)
                        {
                            query.Append(", [2013_X1_PS_Balance]");
                        }

                        break;
                    case "F2":
                        query.Append(", [2013_X23_GCE_Default_Values]");
                        if (showFuel)
                        {
                            query.Append(", [2013_X2_PS_Fuel]");
                        }
                        else if (showBal)
                        {
                            query.Append(", [2013_X2_PS_Balance]");
                        }
                        break;
                    case "F3":
                        query.Append(", [2013_X23_GCE_Default_Values]");
                        if (showBal)
                        {
                            query.Append(", [2013_X3_PS_Balance]");
                        }
                        else if (showPerf)
                        {
                            query.Append(", [2013_X3_PS_Performance]");
                        }
                        break;
                }
            }
            else if (profile.FullProfileList[QuestionId.EMISS_STANDARD].EnglishLabel.Contains("Euro"))
            {
                // Non-2013 profiles whose emission standard label contains "Euro" (a
                // case-sensitive substring test) use the unprefixed template columns and offer
                // only a Balance or a Performance gauge column.
                query.Append(", [Template]");
                query.Append(", [GCE_Default_Values]");
                if (showBal)
                {
                    query.Append(", [Euro_Balance]");
                }
                else if (showPerf)
                {
                    query.Append(", [Euro_Performance]");
                }
            }
            else
            {
                // Non-2013, non-Euro profiles read the 2010 columns, selected by the family value.
                query.Append(", [2010_Template]");
                switch (family)
                {
                    case "F1":
                        query.Append(", [2010_X1_GCE_Default_Values]");
                        if (showFuel)
                        {
                            query.Append(", [2010_X1_PS_Fuel]");
                        }
                        else if(showBal || showPerf)
                        {
                            // In the 2010 X1 layout, both the Balance and the Performance gauge
                            // read the Balance column.
                            query.Append(", [2010_X1_PS_Balance]");
                        }
                        break;
                    case "F2":
                    case "F3":
                        query.Append(", [2010_X23_GCE_Default_Values]");
                        if (showFuel)
                        {
                            query.Append(", [2010_X23_PS_Fuel]");
                        }
                        else if (showPerf)
                        {
                            query.Append(", [2010_X23_PS_Performance]");
                        }
                        break;
                }
            }
           
            // tableName is inserted verbatim, with no brackets or quoting around it.
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Gets the ISX15 engine family.
        /// </summary>
        /// <param name="torque">The torque.</param>
        /// <param name="hp">The hp.</param>
        /// <returns></returns>
        private string GetISX15EngineFamily(EngineProfile profile, int torque, int hp)
        {
            string family = "F1"; //ISX15 engine can be any one of three range in 2013 template.
            string engineType = profile.EngineType.ToString().ToUpper();

            // Only the exact upper-cased name ISX15 is rewritten. Other engine types are looked up
            // under their own upper-cased enum name.
            if(engineType == "ISX15")
            {
                engineType = engineType + "-2013"; //to differentiate the family ISX15 between 2010 and 2013
            }

            // GetEngineRPM receives hp and the value passed in as torque. A result of zero or less
            // skips the checks below and leaves F1.
            int ratedRPM = ProfileManager.ProfileDatabase.GetEngineRPM(engineType, hp, torque);
            if(ratedRPM > 0)
            {
                // Worked examples: an RPM of 1800 or less gives F1 whatever the hp. Above 1800, hp
                // 480 gives F2, hp 520 gives F3, and hp 450 or less stays F1.
                if (ratedRPM <= 1800)
                {
                    family = "F1";
                }
                else
                {
                    if (hp > 450 && hp <= 500)
                    {
                        family = "F2";
                    }

                    if (hp > 500)
                    {
                        family = "F3";
                    }
                }
            }

            return family;
        }

        /// <summary>
        /// With defaultValuesNotNeeded, this picks a fixed column set per engine type. Otherwise it
        /// derives the columns from the model, application, rated HP and gauge labels.
        /// </summary>
        private string GetDefaultValueQueryFor2021(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName");

            if (defaultValuesNotNeeded)
            {
                // Each test is equality on a single enum value, so at most one of these blocks
                // appends. An engine type not listed here leaves just "Select SystemName From "
                // plus the table.
                if (profile.EngineType == EngineType.ISX12EX || profile.EngineType == EngineType.ISX12G)
                {
                    query.Append(", Template, Eff_EX_GCE, Fuel");
                }

                if (profile.EngineType == EngineType.ISB6_7G)
                {
                    query.Append(", Template, Eff_Prod_GCE, Fuel");
                }

                if (profile.EngineType == EngineType.ISX15G)
                {
                    query.Append(", X15_2021_Performance_Template, X15_2021_Performance_GCE_Defaults, Balance");
                }
                if (profile.EngineType == EngineType.ISM11G)
                {
                    query.Append(", Template, Eff_EX_GCE, Fuel");
                }
                if (profile.EngineType == EngineType.ISG12G)
                {
                    query.Append(",Template, B67_Defaults");
                }
                if (profile.EngineType == EngineType.B3_9G)
                {
                    query.Append(", Template, GCE_Default_Values");
                }

                if (profile.EngineType == EngineType.ISLG9NG)
                {
                    query.Append(", Template, 2018_GCE_Default_Values, 2018_PS_Fuel");
                }

                if (profile.EngineType == EngineType.ISX12NG)
                {
                    query.Append(", Template, GCE_Default_Values, PS_Fuel");
                }
            }
            else
            {
                EngineType engineType = profile.EngineType;
                // The model tests below (X15, X12, B6.7, L9) are independent substring checks, so
                // a label containing more than one of these strings appends each matching column
                // set.
                if (profile.FullProfileList[QuestionId.MODEL].EnglishLabel.Contains("X15"))
                {
                    if (engineType == EngineType.ISX12G && profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Contains("EX"))
                    {
                        //engine has X15 model info, but X12 engine
                        //rename the engine type to X12
                        engineType = EngineType.ISX12EX;
                    }
                    // An emergency application takes the EV column instead of the engine-type and
                    // gauge columns.
                    if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
                    {
                        query.Append(", Template, EV");
                    }
                    else
                    {
                        // Only ISX12G, ISX12EX, ISX15G and ISB6_7G add template columns here. Any
                        // other engine type under an X15 model adds only a gauge column, if one
                        // matches.
                        if (engineType == EngineType.ISX12G)
                        {
                            query.Append(", Template, Eff_ST_GCE");
                        }
                        if (engineType == EngineType.ISX12EX)
                        {
                            query.Append(", Template, Eff_EX_GCE");
                        }
                        if (engineType == EngineType.ISX15G)
                        {
                            query.Append(", X15_2021_Performance_Template,X15_2021_Performance_GCE_Defaults");
                        }
                        if (engineType == EngineType.ISB6_7G)
                        {
                            if (defaultValuesNotNeeded)
                            {
                                query.Append(", Template, Eff_Prod_GCE");
                            }
                            else
                            {
                                // The last character of the rated HP label is dropped before
                                // int.Parse. An empty label makes Substring throw, and a
                                // non-numeric remainder makes int.Parse throw; neither is caught
                                // here.
                                int ratedHP = int.Parse(profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Substring(0, profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Length - 1));
                                // Example: a remainder of 600 is above 565 and selects
                                // Perf_Prod_GCE, while 565 itself selects Eff_Prod_GCE.
                                if (ratedHP > 565)
                                {
                                    query.Append(", Template,Perf_Prod_GCE");
                                }
                                else
                                {
                                    query.Append(", Template, Eff_Prod_GCE");
                                }
                            }                            
                        }
                        // The gauge column is appended after the template columns; the label is
                        // compared for equality against each gauge's resource string.
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
                        {
                            query.Append(", Fuel");
                        }
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
                        {
                            query.Append(", Balance");
                        }
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.PERFORMANCE.ToString()))
                        {
                            query.Append(", Performance");
                        }
                    }
                }
                if (profile.FullProfileList[QuestionId.MODEL].EnglishLabel.Contains("X12"))
                {
                    if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
                    {
                        query.Append(", Template, EV");
                        
                    }
                    else
                    {
                        // The EX test runs before the V test, so a label containing both selects
                        // Eff_EX_GCE. A label containing neither selects Eff_ST_GCE.
                        if(profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Contains("EX"))
                        {
                            query.Append(", Template,Eff_EX_GCE");
                        }
                        else if(profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Contains("V"))
                        {
                            query.Append(", Template, Peoductivity_GCE");
                        }
                        else
                        {
                            query.Append(", Template, Eff_ST_GCE");
                        }
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
                        {
                            query.Append(", Fuel");
                        }
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
                        {
                            query.Append(", Balance");
                        }
                        if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.PERFORMANCE.ToString()))
                        {
                            query.Append(", Performance");
                        }
                    }
                }
                // B6.7 and L9 models never add a gauge column. An emergency application only
                // appends EV after their default columns.
                if (profile.FullProfileList[QuestionId.MODEL].EnglishLabel.Contains("B6.7"))
                {
                    if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
                    {
                        query.Append(", Template, B67_Defaults, EV");
                        
                    }
                    else
                    {
                        query.Append(", Template, B67_Defaults");
                    }
                }
                if (profile.FullProfileList[QuestionId.MODEL].EnglishLabel.Contains("L9"))
                {
                    if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
                    {
                        query.Append(", Template, GCE_Default_Values, EV");
                        
                    }
                    else
                    {
                        query.Append(", Template, GCE_Default_Values");
                    }

                }
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Every result starts with SystemName and [2020_Template]. Only ISX12G and ISX12EX, the
        /// latter possibly set by the rated-HP override below, go on to add default and gauge
        /// columns.
        /// </summary>
        private string GetDefaultValueQueryForX15_Eff_2020(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
        {
            StringBuilder query = new StringBuilder();
            bool fuelSelected = false;
            bool balSelected = false;
            bool perfSelected = false;
            query.Append("Select SystemName, [2020_Template]");
            
            // When default values are not needed, the gauge is ignored and a Fuel column is always
            // added: the EX one for ISX12EX and the EFF one for any other engine type.
            if (defaultValuesNotNeeded)
            {
                {
                    if (profile.EngineType == EngineType.ISX12EX )
                    {
                        query.Append(",[X15_2020_EX_GCE_Default] ")
                            .Append(", [X15_2020_EX_Fuel]");
                    }
                    else
                    {
                        query.Append(",[X15_2020_EX_GCE_Default] ").Append(", [X15_2020_EFF_Fuel]");
                    }
                }
            }
            else
            {
                EngineType engineType = profile.EngineType;
                // An EPA 2020 X15 Efficiency profile whose rated HP label contains "EX" is treated
                // as ISX12EX, so it reads the EX columns.
                if (profile.FullProfileList[QuestionId.EMISS_STANDARD].EnglishLabel == "EPA 2020" && profile.FullProfileList[QuestionId.MODEL].EnglishLabel == "X15 Efficiency" && profile.FullProfileList[QuestionId.RATEDHP].EnglishLabel.Contains("EX"))
                {
                    engineType = EngineType.ISX12EX;
                }
                // If the gauge matches none of the three resource strings, only the default column
                // follows the template.
                if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
                {
                    fuelSelected = true;
                }
                else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
                {
                    balSelected = true;
                }
                else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.PERFORMANCE.ToString()))
                {
                    perfSelected = true;
                }

                if (engineType == EngineType.ISX12G)
                {
                    // ISX12G and ISX12EX both read X15_2020_EX_GCE_Default. They differ only in
                    // whether the gauge column is an EFF or an EX one.
                    query.Append(",[X15_2020_EX_GCE_Default] ");
                    if (fuelSelected)
                    {
                        query.Append(", [X15_2020_EFF_Fuel]");
                    }
                    else if (balSelected)
                    {
                        query.Append(", [X15_2020_EFF_Bal]");
                    }
                    else if (perfSelected)
                    {
                        query.Append(", [X15_2020_EFF_Perf]");
                    }
                }
                else if (engineType == EngineType.ISX12EX)
                {
                    query.Append(",[X15_2020_EX_GCE_Default] ");
                    if (fuelSelected)
                    {
                        query.Append(", [X15_2020_EX_Fuel]");
                    }
                    else if (balSelected)
                    {
                        query.Append(", [X15_2020_EX_Bal]");
                    }
                    else if (perfSelected)
                    {
                        query.Append(", [X15_2020_EX_Perf]");
                    }

                }
            }

            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// The emergency, Adept and PCC columns are added independently, so a profile can get all
        /// three after the productivity default column.
        /// </summary>
        private string GetDefaultValueQueryForX15_Prod_2020(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [2020_Template], [X15_2020_Productivity_GCE_Default]");
            if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(" , [2020_EV]");
            }
            // Adept and PCC answers are compared with the localized text for "Profile_YES" from
            // CommonViewModel, whereas the application check uses ProfileManager.ResourceManager.
            if (profile.FullProfileList[QuestionId.ADEPT].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_"+Selection.YES.ToString()))
            {
                query.Append(" ,[2020_Adept]");
            }

            if (profile.FullProfileList[QuestionId.PCC].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Selection.YES.ToString()))
            {
                query.Append(" ,[2020_PCC]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Same shape as the 2020 productivity query, using 2017 columns and with no Adept column.
        /// </summary>
        private string GetDefaultValueQueryForX15_Perf_2017(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [2017_Template], [2017_Perf_GCE_Default]");
            if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(" , [2017_EV]");
            }

            if (profile.FullProfileList[QuestionId.PCC].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Selection.YES.ToString()))
            {
                query.Append(" ,[2017_PCC]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Application and gauge columns are chosen separately. A recreational vehicle adds RV and
        /// an emergency application adds Emergency, both unbracketed. Only the Fuel and Balance
        /// gauges add a PS column; a Performance gauge adds none.
        /// </summary>
        private string GetDefaultValueQueryForISBGasPlus(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [Template], [GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RECVEHICLE.ToString()))
            {
                query.Append(" , RV");
            }
            else if(profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(" , Emergency");
            }

            if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
            {
                query.Append(" ,[PS_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
            {
                query.Append(" ,[PS_Balance]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// Uses the 2018 columns and looks only at the gauge; the application is not consulted.
        /// </summary>
        private string GetDefaultValueQueryForNGasEnigine(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [2018_Template], [2018_GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
            {
                query.Append(" ,[2018_PS_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
            {
                query.Append(" ,[2018_PS_Balance]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }

        /// <summary>
        /// For the same profile, this produces the same column list as
        /// GetDefaultValueQueryForISBGasPlus.
        /// </summary>
        private string GetDefaultValueQueryForB67N(string tableName, EngineProfile profile)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select SystemName, [Template], [GCE_Default_Values]");
            if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RECVEHICLE.ToString()))
            {
                query.Append(" , RV");
            }
            else if (profile.FullProfileList[QuestionId.PS_APPL].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.EMERGENCY.ToString()))
            {
                query.Append(" , Emergency");
            }

            if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.FUEL.ToString()))
            {
                query.Append(" ,[PS_Fuel]");
            }
            else if (profile.FullProfileList[QuestionId.PS_GAUGE].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.BALANCE.ToString()))
            {
                query.Append(" ,[PS_Balance]");
            }
            query.Append(" From " + tableName);
            return query.ToString();
        }
        /// <summary>
        /// Returns the Dependency_Id from the first row read for the given System_Name_Id. The
        /// result is the stored value, 0 when the column is NULL, or -1 when any exception is
        /// thrown; the exception is logged and the log written to file.
        /// </summary>
        public int GetDependancyIdForTemplateParameter(int systemNameId)
        {
            SqlCeResultSet idRS = null;
            int dependancyId = -1;
            try
            {
                // systemNameId is an int, so concatenating it produces a plain numeric literal in
                // the SQL text.
                idRS = new SqlCeCommand("SELECT Dependency_Id FROM EngineSpecTemplates WHERE System_Name_Id=" + systemNameId, SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);
                if (idRS != null)
                {
                    idRS.Read();
                    if (!idRS.IsDBNull(0))
                    {
                        dependancyId = idRS.GetInt32(0);
                    }
                    else
                    {
                        dependancyId = 0;
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GetSpecTemplateFromProductId(): getting template from product id encountered an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }

            return dependancyId;
        }
        //added new method here to assess whether the engine is for smart engines or not
        public bool IsApplicationForSmartEngine(List<Profile> list)
        {
            // Returns true as soon as a MODEL answer other than SE or SE2 is found, or when a
            // PS_APPL answer with value 0, 1, 2, 6 or 16 follows an SE or SE2 model answer.
            // Otherwise it returns false, including for an empty list or a list with no MODEL
            // answer.
            bool showOtherGauges = false;
            bool showPerformanceSpecial=false ;
            foreach (Profile profile in list)
            {
                if (profile.QuestionId == (int)QuestionId.MODEL)
                {
                    if (profile.EnglishValue == (int)Model.SE || profile.EnglishValue == (int)Model.SE2)
                    {
                        showPerformanceSpecial = true;
                    }
                    else
                    {
                        showOtherGauges = true; break;
                    }
                }
                // The application check applies only after an SE or SE2 model answer has been
                // seen, so order matters: [MODEL=SE, PS_APPL=6] returns true, while [PS_APPL=6,
                // MODEL=SE] returns false.
                if (showPerformanceSpecial&&profile.QuestionId==(int)QuestionId.PS_APPL)
                {
                    if(profile.EnglishValue == 0 || profile.EnglishValue == 1 || profile.EnglishValue == 2 || profile.EnglishValue == 6 || profile.EnglishValue == 16)

                    {
                        showOtherGauges = true; break;
                    }
                }
            }
            return showOtherGauges;
        }

        /// <summary>
        /// Returns the System_Name_Id of every EngineSpecTemplates row whose Feature_Id equals
        /// featureName. It returns null when no result set comes back, and an empty list when no
        /// row matches.
        /// </summary>
        public static List<int> GetDependentParameterList(string featureName)
        {
            List<int> systemNameIdList = null;

            SqlCeCommand familyCommand = new SqlCeCommand("SELECT System_Name_Id  FROM EngineSpecTemplates where Feature_Id = @featureName", SpecManager.Instance.DatabaseConnection_Program_Data);
            // The feature name is bound as a parameter rather than spliced into the SQL text, and
            // a null name is bound as an empty string.
            familyCommand.Parameters.AddWithValue("@featureName", featureName ?? string.Empty);
            SqlCeResultSet familyRS = familyCommand.ExecuteResultSet(ResultSetOptions.None);

            if (familyRS != null)
            {
                systemNameIdList = new List<int>();

                while (familyRS.Read())
                {
                    // A row whose value cannot be read as Int32 is logged and skipped, and reading
                    // continues with the next row. Errors from executing the command itself are
                    // not caught here and reach the caller.
                    try
                    {
                        systemNameIdList.Add(familyRS.GetInt32(0));
                    }
                    catch (Exception e)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.ERROR
                        , "From GetDependentParameterList(): getting dependent paramater list encountered an error: " + e.Message + e.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }

                }

                // The result set is closed only after every row has been read.
                familyRS.Close();
                familyRS = null;
            }
            return systemNameIdList;
        }

        /// <summary>
        /// Works like GetDependentParameterList but matches on Dependency_Id, with the int id
        /// concatenated into the SQL. Given an id from GetDependancyIdForTemplateParameter, it
        /// lists every parameter that shares that dependency id.
        /// </summary>
        public static List<int> GetDependentParameterListById(int dependencyId)
        {
            List<int> systemNameIdList = null;

            SqlCeResultSet familyRS = new SqlCeCommand("SELECT System_Name_Id  FROM EngineSpecTemplates where Dependency_Id = " + dependencyId , SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);

            if (familyRS != null)
            {
                systemNameIdList = new List<int>();

                while (familyRS.Read())
                {
                    try
                    {
                        systemNameIdList.Add(familyRS.GetInt32(0));
                    }
                    catch (Exception e)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.ERROR
                        , "From GetDependentParameterList(): getting dependent paramater list encountered an error: " + e.Message + e.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }

                }

                familyRS.Close();
                familyRS = null;
            }
            return systemNameIdList;
        }

    }
}
