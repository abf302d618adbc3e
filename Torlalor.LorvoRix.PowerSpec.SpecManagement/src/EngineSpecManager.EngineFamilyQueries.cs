/*
 * Builds SQL SELECT statements that read default values for one engine family from a table whose
 * name the caller supplies. Each method reads answers from the profile's FullProfileList and
 * compares their EnglishLabel text with resource strings that ProfileManager.ResourceManager looks
 * up by a Gauge or ApplicationType name. It starts from SystemName plus a template column and
 * usually a GCE default-values column, then appends extra column names based on the fuel-system
 * gauge, the application type, the emission stage or the gearing class. The methods only build and
 * return strings; they run no query and change neither the profile nor any instance state, so they
 * can be called in any order.
 */
#region ### Company file inclusions ##########################################
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;
#endregion ### Company file inclusions #####################################


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Class that does all the spec manager operations for the input profile.
    /// </summary>
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        #region ### Methods (private) ############################################
            /// <summary>
            /// Selects the ISF default column for ISF28 and ISF38 engines, where the extra column
            /// name combines the engine, the emission stage and the fuel gauge.
            /// </summary>
            private string GetDefaultValueQueryForChinaISF(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                // These three columns are always present; any engine, stage or gauge that no
                // branch below matches leaves the query with just these three.
                selectDefValues.Append("Select SystemName, [ISF_Template], [ISF_GCE_Default_Values]");

                // The stage starts as E4 and changes to E5 only when the ProductType label has no
                // "4" in it.
                string emmissionstage = "E4";
                // An empty label never contains "4", so it already produces E5; the Length test
                // gives the same result. Example: a label with a "4" in it, on an ISF28 with the
                // Standard gauge, gives "Select SystemName, [ISF_Template],
                // [ISF_GCE_Default_Values] ,[ISF28_E4_Fuel] From " plus the table name.
                if (!profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Contains("4") ||
                    profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Length == 0)
                {
                    emmissionstage = "E5";
                }

                // Only ISF28 and ISF38 get an extra column, and only for the Standard or Balanced
                // gauge; any other gauge label adds nothing.
                if (profile.EngineType == EngineType.ISF28)
                {
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISF28_" + emmissionstage + "_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[ISF28_" + emmissionstage + "_Balance]");
                    }
                }
                else if (profile.EngineType == EngineType.ISF38 && profile.FullProfileList[QuestionId.ProductType].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_E6"))
                {
                    // This branch runs only when the ProductType label equals the text that
                    // CommonViewModel returns for "Profile_E6". Any other ISF38 product type falls
                    // through with no extra column.
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISF38_" + emmissionstage + "_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[ISF38_" + emmissionstage + "_Balance]");
                    }
                }

                // tableName is concatenated as-is with a leading space, so it must already be a
                // valid table reference for the query.
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the ISL query for ISL9C and ISL95, where the extra column name combines the
            /// engine, the emission stage and the gauge.
            /// </summary>
            private string GetDefaultValueQueryForChinaISL(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [ISL_Template], [ISL_GCE_Default_Values]");

                // The stage rule matches the ISF method (a "4" in the label, otherwise the 5
                // stage), but the values here are NS4 and NS5.
                string emmissionstage = "NS4";
                if (!profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Contains("4") ||
                    profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Length == 0)
                {
                    emmissionstage = "NS5";
                }

                if (profile.EngineType == EngineType.ISL9C)
                {
                    // ISL9C columns use the E5 spelling for stage 5 but keep NS4 for stage 4.
                    // Example: a label without "4" and the Standard gauge go NS5 → E5 →
                    // [ISL89_E5_Fuel].
                    if (emmissionstage == "NS5")
                    {
                        emmissionstage = "E5";
                    }

                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISL89_" + emmissionstage + "_Fuel]");
                    }
                    // These gauge checks are separate ifs rather than an else-if chain, so every
                    // resource string that equals the label adds its own column.
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[ISL89_" + emmissionstage + "_Balance]");
                    }
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.High.ToString()))
                    {
                        selectDefValues.Append(" ,[ISL89_" + emmissionstage + "_Performance]");
                    }
                }
                // ISL95 keeps the NS4 or NS5 stage and has no Balanced column, so a Balanced gauge
                // on ISL95 adds nothing.
                if (profile.EngineType == EngineType.ISL95)
                {
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISL95_" + emmissionstage + "_Fuel]");
                    }
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.High.ToString()))
                    {
                        selectDefValues.Append(" ,[ISL95_" + emmissionstage + "_Performance]");
                    }
                }

                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the China ISB query for the 3.9 and 5.9 engines; the column names carry no
            /// emission stage.
            /// </summary>
            private string GetDefaultValueQueryForChinaISB10(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [ISB_Template], [ISB_GCE_Default_Values]");
                // The application column (RV or Emergency) and the fuel column are chosen
                // independently, so an RV profile with the Standard gauge on ISB3_9 selects both
                // RV and [ISB39_Fuel].
                if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                {
                    selectDefValues.Append(" , RV");
                }
                else if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.Emergency.ToString()))
                {
                    selectDefValues.Append(" , Emergency");
                }

                // Engine types other than ISB3_9 and ISB5_9 get no fuel column, but can still get
                // the application column.
                if (profile.EngineType == EngineType.ISB3_9)
                {
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISB39_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[ISB39_Balance]");
                    }
                }
                else if (profile.EngineType == EngineType.ISB5_9)
                {
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[ISB59_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[ISB59_Balance]");
                    }
                }

                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the China ISG query; only the Standard gauge (ISG_Fuel) and the High gauge
            /// (ISG_Performance) add a column, and the Balanced gauge adds nothing.
            /// </summary>
            private string GetDefaultValueQueryForChinaISG(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName,[ISG_Template],[ISG_GCE_Default_Values]");

                if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    selectDefValues.Append(" ,ISG_Fuel");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.High.ToString()))
                {
                    selectDefValues.Append(" ,ISG_Performance");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Same as the China ISG query, plus a third gauge branch: Balanced appends
            /// ISG_Balance.
            /// </summary>
            private string GetDefaultValueQueryforBrazilISG(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName,[ISG_Template],[ISG_GCE_Default_Values]");

                if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    selectDefValues.Append(" ,ISG_Fuel");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.High.ToString()))
                {
                    selectDefValues.Append(" ,ISG_Performance");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                {
                    selectDefValues.Append(" ,ISG_Balance");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }


            /// <summary>
            /// isFor2013 picks the year prefix of every column, 2013 or 2010, from the base columns
            /// through to the fuel columns.
            /// </summary>
            private string GetDefaultValueQueryForISBOrISL(string tableName, EngineProfile profile, bool isFor2013)
            {
                StringBuilder selectDefValues = new StringBuilder();
                if (isFor2013)
                    selectDefValues.Append("Select SystemName, [2013_Template], [2013_GCE_Default_Values]");
                else
                    selectDefValues.Append("Select SystemName, [2010_Template], [2010_GCE_Default_Values]");
                // This is a single else-if chain, so an RV or Emergency profile gets only the
                // application column and never a fuel column.
                if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                {
                    selectDefValues.Append(" , RV");
                }
                else if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.Emergency.ToString()))
                {
                    selectDefValues.Append(" , Emergency");
                }
                else if (isFor2013)
                {
                    // For the remaining applications the gauge picks the year-prefixed PS column;
                    // an isFor2013 Balanced profile gets [2013_PS_Balance].
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[2013_PS_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[2013_PS_Balance]");
                    }
                }
                else
                {
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[2010_PS_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[2010_PS_Balance]");
                    }
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Uses the same rule as the year-based ISB/ISL query, but with fixed 2017 columns: the
            /// application column wins, otherwise the Standard or Balanced gauge picks the PS
            /// column, otherwise nothing is added.
            /// </summary>
            private string GetDefaultValueQueryForB67OrL9_2017(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [2017_Template], [2017_GCE_Default_Values]");

                if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                    selectDefValues.Append(" , RV");
                else if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.Emergency.ToString()))
                    selectDefValues.Append(" , Emergency");
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    selectDefValues.Append(" ,[2017_PS_Fuel]");
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    selectDefValues.Append(" ,[2017_PS_Balance]");

                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the 2017 X12 query. Which default-values column appears depends on
            /// defaultValuesNotNeeded, the engine type and the gearing class, and an
            /// EngineFeatureSelector value of 0 replaces the fuel column with an Adept column.
            /// </summary>
            private string GetDefaultValueQueryForX12_2017(string tableName, EngineProfile profile, bool defaultValuesNotNeeded)
            {
                bool isFuelSystem = false;
                bool isBalanceSystem = false;
                bool IsSmartPowerPlus = false;
                StringBuilder selectDefValues = new StringBuilder();
                // Lnh is only a starting value; it is replaced only in the final else branch,
                // where the profile's gearing class is looked up.
                var engineGearingClass = GearingCategory.Lnh;

                // Unlike the other builders, this base holds only two columns; every branch below
                // decides whether a default-values column follows.
                selectDefValues.Append("Select SystemName, [2017_Template]");
                // When defaultValuesNotNeeded is true, the query always takes the LNH default
                // column and ignores the engine type, the gauge and the feature selector.
                if (defaultValuesNotNeeded)
                {
                    selectDefValues.Append(@",[2017_GCE_Default_Values_LNH]");
                }
                else if (profile.EngineType == EngineType.ISBe4)
                {
                    // For ISBe4, an EngineFeatureSelector value of 0 adds the LNH defaults and
                    // [SmartPlusAdept]. Any other value leaves only SystemName and
                    // [2017_Template].
                    IsSmartPowerPlus = profile.FullProfileList[QuestionId.EngineFeatureSelector].EnglishValue == 0;
                    if (IsSmartPowerPlus)
                    {
                        selectDefValues.Append(@",[2017_GCE_Default_Values_LNH] ")
                            .Append(@", [SmartPlusAdept]");
                    }
                }
                else
                {
                    // The gearing class comes from profile.Profile, not from FullProfileList, and
                    // it decides between the VOC, LNH and generic default columns below.
                    engineGearingClass = EngineProfile.GetGearingClass(profile.Profile);

                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        isFuelSystem = true;
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        isBalanceSystem = true;
                    }

                    IsSmartPowerPlus = profile.FullProfileList[QuestionId.EngineFeatureSelector].EnglishValue == 0;

                    // Voc and Vocpd share the same VOC columns.
                    if (engineGearingClass == GearingCategory.Voc || engineGearingClass == GearingCategory.Vocpd)
                    {
                        selectDefValues.Append(", [2017_GCE_Default_Values_VOC]"); // Default values table
                        if (IsSmartPowerPlus)
                        {
                            // An EngineFeatureSelector value of 0 takes priority over the gauge,
                            // so such a profile gets [Adept] and never a PS column.
                            selectDefValues.Append(" ,[Adept]"); 
                        }
                        else if (isFuelSystem)
                        {
                            selectDefValues.Append(@" ,[2017_PS_VOC_Fuel]");
                        }
                        else if (isBalanceSystem)
                        {
                            selectDefValues.Append(@" ,[2017_PS_VOC_Balance]");
                        }
                    }
                    else if (engineGearingClass == GearingCategory.Lnh)
                    {
                        // In the LNH branch the Standard gauge maps to [2017_PS_LNH_Performance],
                        // not to a _Fuel column as in the VOC branch.
                        selectDefValues.Append(", [2017_GCE_Default_Values_LNH]");
                        if (IsSmartPowerPlus)
                        {
                            selectDefValues.Append(" ,[Adept]");
                        }
                        else if (isFuelSystem)
                        {
                            selectDefValues.Append(@" ,[2017_PS_LNH_Performance]");
                        }
                        else if (isBalanceSystem)
                        {
                            selectDefValues.Append(@" ,[2017_PS_LNH_Balance]");
                        }
                    }
                    else
                    {
                        // All other gearing classes
                        selectDefValues.Append(", [2017_X12_GCE_Default]");
                        // Gearing classes other than VOC and LNH never get a gauge column; only
                        // the feature selector can add [Adept].
                        if (IsSmartPowerPlus)
                        {
                            selectDefValues.Append(" ,[Adept]");
                        }
                    }
                }

                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// isFor2013 is not read; the columns carry no year prefix.
            /// </summary>
            private string GetDefaultValueQueryForISBG(string tableName, EngineProfile profile, bool isFor2013)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [Template], [GCE_Default_Values]");
                // The application check and the gauge check are separate statements, so an
                // Emergency profile with the Balanced gauge selects both Emergency and
                // [PS_Balance].
                if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                {
                    selectDefValues.Append(" , RV");
                }
                else if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.Emergency.ToString()))
                {
                    selectDefValues.Append(" , Emergency");
                }
                if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    selectDefValues.Append(" ,[PS_Fuel]");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                {
                    selectDefValues.Append(" ,[PS_Balance]");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Unlike the year-based overload, this one uses unprefixed columns. Its single else-if
            /// chain means an RV or Emergency profile gets no PS column.
            /// </summary>
            private string GetDefaultValueQueryForISBOrISL(string tableName, EngineProfile profile)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [Template], [GCE_Default_Values]");
                if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                {
                    selectDefValues.Append(" , RV");
                }
                else if (profile.FullProfileList[QuestionId.ApplicationSelector].EnglishLabel == ProfileManager.ResourceManager.GetString(ApplicationType.Emergency.ToString()))
                {
                    selectDefValues.Append(" , Emergency");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    selectDefValues.Append(" ,[PS_Fuel]");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                {
                    selectDefValues.Append(" ,[PS_Balance]");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the ISM SELECT from the ProductType label: "Euro" is checked first, then
            /// "2007". When neither matches, only SystemName, [Template] and [GCE_Default_Values]
            /// are selected. isFor2013 is not read.
            /// </summary>
            private string GetDefaultValueQueryForISM(string tableName, EngineProfile profile, bool isFor2013)
            {
                StringBuilder selectDefValues = new StringBuilder();
                if (profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Contains("Euro"))
                {
                    selectDefValues.Append("Select SystemName, [Template], [GCE_Default_Values]");
                    // Inside the Euro branch only the Standard and Balanced gauges add a column;
                    // any other gauge leaves the three base columns.
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[Euro_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[Euro_Balance]");
                    }
                }
                else if (profile.FullProfileList[QuestionId.ProductType].EnglishLabel.Contains("2007"))
                {
                    selectDefValues.Append("Select SystemName, [2007_Template], [2007_GCE_Default_Values]");
                    // The 2007 branch uses the same gauge rule, with 2007-prefixed columns.
                    if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                    {
                        selectDefValues.Append(" ,[2007_PS_Fuel]");
                    }
                    else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                    {
                        selectDefValues.Append(" ,[2007_PS_Balance]");
                    }
                }
                else
                {
                    selectDefValues.Append("Select SystemName, [Template], [GCE_Default_Values]");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// isFor2013 is not read, so this query always uses the 2010 columns, whatever the year
            /// flag is.
            /// </summary>
            private string GetDefaultValueQueryForISC(string tableName, EngineProfile profile, bool isFor2013)
            {
                StringBuilder selectDefValues = new StringBuilder();
                selectDefValues.Append("Select SystemName, [2010_Template], [2010_GCE_Default_Values]");
                if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    selectDefValues.Append(" ,[2010_PS_Fuel]");
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                {
                    selectDefValues.Append(" ,[2010_PS_Balance]");
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

            /// <summary>
            /// Builds the ISX12 query: when isFor2013 is false it selects the 2010 columns; when
            /// true it selects the 2013 columns, split between VOC and LNH by gearing class.
            /// </summary>
            private string GetDeaultValueQueryForISX12(string tableName, EngineProfile profile, bool isFor2013, bool defaultValuesNotNeeded)
            {
                bool isFuelSystem = false;
                bool isBalanceSystem = false;
                StringBuilder selectDefValues = new StringBuilder();
                // Lnh stays the gearing class unless the lookup below runs, so every 2013 query
                // that skips the lookup selects the LNH columns.
                var engineGearingClass = GearingCategory.Lnh;
                // The gearing class is looked up only for 2013, when the EngineSelector value is
                // not 30 and defaults are needed. Example: defaultValuesNotNeeded = true with
                // isFor2013 = true keeps Lnh and selects [2013_GCE_Default_Values_LNH].
                if (isFor2013 && profile.FullProfileList[QuestionId.EngineSelector].EnglishValue != 30 && !defaultValuesNotNeeded)
                {
                    engineGearingClass = EngineProfile.GetGearingClass(profile.Profile);
                }
                // The gauge is resolved once into flags that both the 2013 and 2010 paths use; any
                // gauge other than Standard or Balanced leaves both flags false, so no PS column
                // is added.
                if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Standard.ToString()))
                {
                    isFuelSystem = true;
                }
                else if (profile.FullProfileList[QuestionId.FuelSystem].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.Balanced.ToString()))
                {
                    isBalanceSystem = true;
                }
                selectDefValues.Append("Select SystemName ");
                // The base starts with SystemName alone, and each year branch adds its own
                // template column, so the year flag decides every column that follows.
                if (isFor2013)
                {
                    selectDefValues.Append(", [2013_Template]");
                    // Voc and Vocpd select the VOC defaults and VOC PS columns; every other class,
                    // including the default Lnh, falls through to the LNH columns.
                    if (engineGearingClass == GearingCategory.Voc || engineGearingClass == GearingCategory.Vocpd)
                    {
                        selectDefValues.Append(", [2013_GCE_Default_Values_VOC]");
                        if (isFuelSystem)
                        {
                            selectDefValues.Append(@" ,[2013_PS_VOC_Fuel]");
                        }
                        else if (isBalanceSystem)
                        {
                            selectDefValues.Append(@" ,[2013_PS_VOC_Balance]");
                        }
                    }
                    else
                    {
                        // In this 2013 LNH branch the Standard gauge maps to [2013_PS_LNH_Fuel],
                        // while the 2017 X12 builder maps it to a Performance column.
                        selectDefValues.Append(", [2013_GCE_Default_Values_LNH]");
                        if (isFuelSystem)
                        {
                            selectDefValues.Append(@" ,[2013_PS_LNH_Fuel]");
                        }
                        else if (isBalanceSystem)
                        {
                            selectDefValues.Append(@" ,[2013_PS_LNH_Balance]");
                        }
                    }
                }
                else
                {
                    // The 2010 path does not use the gearing class, which was never looked up when
                    // isFor2013 is false.
                    selectDefValues.Append(", [2010_Template], [2010_GCE_Default_Values]");
                    if (isFuelSystem)
                    {
                        selectDefValues.Append(@" ,[2010_PS_Fuel]");
                    }
                    else if (isBalanceSystem)
                    {
                        selectDefValues.Append(@" ,[2010_PS_Balance]");
                    }
                }
                selectDefValues.Append(" From " + tableName);
                return selectDefValues.ToString();
            }

        #endregion ############################### Methods (private) #############################
    }
}
