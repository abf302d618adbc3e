/*
 * Part of EngineSpecManager: it narrows the torque-control options offered for a spec, reads
 * lookup data from the program-data SQL Server Compact database, and builds a name-to-number
 * dictionary of engine default values. SetTorqueSelections reads the product group, horsepower and
 * smart-torque answers from a profile dictionary, together with the emission type and the
 * m_DEESpec field, to decide whether the Dynamic Power and SmartTorque2 entries are dropped.
 * GetEngineDefaultValues maps the engine type, market and emission label to a table name, passes
 * that name to GetDefaultValueQuery, and turns each returned row into one dictionary entry. Every
 * query runs on SpecManager.Instance.DatabaseConnection_Program_Data. Failures in the product-id
 * lookup and the default-value read are logged, flushed to the log file and returned as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using System.Data;
using System.Data.SqlTypes;
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the pipe-split entries that survive filtering. profileDic must hold
        /// Productgroup_Name and Horsepowerrating, or the indexer throws. The branches that test
        /// SmartTorque also need that key.
        /// </summary>
        SelectionFormat[] SetTorqueSelections(TemplateStructure t, Dictionary<QuestionId, Profile> profileDic, bool exludeDynamicPower, EmissionType emissionType, string[] pipeSplit, char[] delimiter)
        {
            // Kept entries are gathered here; only this list becomes the return value.
            List<SelectionFormat> selectionf = new List<SelectionFormat>();
            // By default Dynamic Power stays visible and SmartTorque2 stays offered. The rules
            // below can only switch each flag off.
            bool hideDynamicPower = false;
            bool enabledSmartTorque = true;
            string Horspow;
            int powerValue = 0;
            // Horsepower is parsed only for Productivity groups. For every other group powerValue
            // stays 0, and the "powerValue <= 500" tests are only paired with Productivity anyway.
            if (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Productivity"))
            {
                Horspow = profileDic[QuestionId.Horsepowerrating].EnglishLabel;
                // Only the first three characters are kept, e.g. "450 HP" gives "450", and "1200"
                // gives "120".
                if (Horspow.Length > 3)
                {
                    Horspow = Horspow.Substring(0, 3);
                }

                // A prefix that is not a number makes Convert.ToInt16 throw, and nothing in this
                // method catches it.
                powerValue = Convert.ToInt16(Horspow);
            }

            // For China IV, Dynamic Power is hidden only when the caller asks to exclude it.
            if ((emissionType == EmissionType.CHINAIV) && (exludeDynamicPower == true))
            {
                hideDynamicPower = true;
            }

            // For Tier3 the caller's flag is ignored. Dynamic Power shows only when the horsepower
            // or product group label contains "EX", and is hidden otherwise.
            if (emissionType == EmissionType.Tier3)
            {
                if ((profileDic[QuestionId.Horsepowerrating].EnglishLabel.Contains("EX")) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("EX")))
                {
                    hideDynamicPower = false;
                }
                else
                {
                    hideDynamicPower = true;
                }
            }

            // DEE specs test only the rules for their own emission type. The non-DEE branch tests
            // the union of both rule sets in one condition.
            if (m_DEESpec)
            {
                if (emissionType == EmissionType.CHINAIV)
                {
                    // The calibration flag is read from the singleton. With it set, SmartTorque2
                    // is removed for China IV even when Dynamic Power is not excluded.
                    bool SmartTorqueCal = SpecManager.Instance.IsSmartTorqueCal;
                    // For China IV, SmartTorque2 is removed for Efficiency groups, X12 groups and
                    // Productivity groups at 500 or less, when Dynamic Power is not excluded or
                    // the calibration flag is set. The SmartTorque answer is not read here.
                    if ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Efficiency") && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Productivity") && (powerValue <= 500) && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X12") && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)))
                    {
                        enabledSmartTorque = false;
                    }
                }
                else
                {
                    // For other emission types, Efficiency, X12 and Productivity (500 or less)
                    // lose SmartTorque2 under Tier3 or StageV when the SmartTorque answer contains
                    // "Yes". The SmartAdvantage groups always lose it. Plain ISX15 loses it under
                    // EURO2010 with "Yes".
                    if ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Efficiency") && ((emissionType == EmissionType.Tier3) || (emissionType == EmissionType.StageV)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Productivity")) && (powerValue <= 500) && ((emissionType == EmissionType.Tier3) || (emissionType == EmissionType.StageV)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X12")) && ((emissionType == EmissionType.StageV) || (emissionType == EmissionType.Tier3)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X15 SmartAdvantage")) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX12 SmartAdvantage")) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX15 SmartAdvantage")) || ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX15")) && (!(profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("SmartAdvantage"))) && (emissionType == EmissionType.EURO2010) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))))
                    {
                        enabledSmartTorque = false;
                    }
                }
            }
            else
            {
                bool SmartTorqueCal = SpecManager.Instance.IsSmartTorqueCal;
                // The same clauses as both DEE branches joined by OR. For example, a
                // "Productivity" group rated 450 under StageV with SmartTorque "Yes" drops
                // SmartTorque2 here too.
                if ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Efficiency") && ((emissionType == EmissionType.Tier3) || (emissionType == EmissionType.StageV)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Efficiency") && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Productivity") && (powerValue <= 500) && ((emissionType == EmissionType.Tier3) || (emissionType == EmissionType.StageV)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("Productivity") && (powerValue <= 500) && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X12") && (emissionType == EmissionType.CHINAIV) && ((exludeDynamicPower == false) || SmartTorqueCal == true)) || ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X12")) && ((emissionType == EmissionType.StageV) || (emissionType == EmissionType.Tier3)) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("X15 SmartAdvantage")) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX12 SmartAdvantage")) || (profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX15 SmartAdvantage")) || ((profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("ISX15")) && (!(profileDic[QuestionId.Productgroup_Name].EnglishLabel.Contains("SmartAdvantage"))) && (emissionType == EmissionType.EURO2010) && (profileDic[QuestionId.SmartTorque].EnglishLabel.Contains("Yes"))))
                {
                    enabledSmartTorque = false;
                }
            }

            // t.Selections is replaced by an unfilled array with one slot fewer than pipeSplit. An
            // empty pipeSplit gives a size of -1, which throws OverflowException.
            t.Selections = new SelectionFormat[(pipeSplit.Length - 1)];
            foreach (var split in pipeSplit)
            {
                // Empty pieces are skipped, such as the one left after a trailing pipe.
                if (string.IsNullOrEmpty(split) == false)
                {
                    // Each entry must split into at least two fields, because field 1 is read
                    // without a bounds check.
                    var s = split.Split(delimiter);
                    // Field 1 is compared with localized labels, so the match depends on the
                    // current UI language. A matching entry is dropped by leaving the branch
                    // empty.
                    if ((hideDynamicPower == true) && (s[1] == CommonViewModel.GetLocalizedContent("UISpec_TorqueControlDynamicPower")))
                    {
                    }
                    else if ((enabledSmartTorque == false) && s[1] == CommonViewModel.GetLocalizedContent("UISpec_TorqueControlSmartTorque2"))
                    {
                    }
                    else
                    {
                        // The whole unsplit entry is handed to SelectionFormat, not the split
                        // fields.
                        selectionf.Add(new SelectionFormat(split));
                    }
                }
            }

            return selectionf.ToArray();
        }
        /// <summary>
        /// Returns the System_Name_Id of every template row whose UI_Type is Presentation_Feature,
        /// in the order the reader yields them. The list is empty when no row matches.
        /// </summary>
        public List<int> GetPresentationFetaurelist()
        {
            List<int> featurelist = new List<int>();
            SqlCeResultSet rs = null;
            rs = new SqlCeCommand("SELECT System_Name_Id FROM EngineSpecTemplates Where UI_Type='Presentation_Feature'", SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);

            while (rs.Read())
            {
                // The column must hold an int, or the unboxing cast throws.
                featurelist.Add((int)rs["System_Name_Id"]);
            }

            return featurelist;
        }

        /// <summary>
        /// Looks up the engine class mapped to a product id and delegates to GetSpecTemplate. It
        /// returns null on any failure.
        /// </summary>
        public string GetSpecTemplateFromProductId(string productId)
        {
            try
            {
                SqlCeCommand command = new SqlCeCommand("SELECT Engine_Class FROM ProductIdEngineClassMap Where ProductID=@productId", SpecManager.Instance.DatabaseConnection_Program_Data);
                // A null product id is bound as DBNull. "ProductID = NULL" matches no row in SQL,
                // so this lookup ends in the catch below.
                command.Parameters.AddWithValue("@productId", (object)productId ?? DBNull.Value);
                System.Data.Common.DbDataReader reader = (System.Data.Common.DbDataReader)command.ExecuteResultSet(ResultSetOptions.None);
                // The result of Read is not checked. With no matching row, GetString throws, and
                // the method returns null through the catch.
                reader.Read();
                string engineClass = reader.GetString(0);
                engineClass = engineClass.ToLower();
                // Parsing ignores case, so the text must name an EngineClass member or Enum.Parse
                // throws ArgumentException. Only the first matching row is used.
                EngineClass engineClassName = (EngineClass)Enum.Parse(typeof(EngineClass), engineClass, true);
                return GetSpecTemplate(engineClassName, productId);
            }
            catch (Exception ex)
            {
                // Missing rows, unknown class names and failures inside GetSpecTemplate all end
                // here as a logged warning and a null result.
                LoggingManager.Logger.Log(LoggingLevels.Warning, "From GetSpecTemplateFromProductId(): getting template from product id encountered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
        }

        /// <summary>
        /// Builds a dictionary from default-value names to numbers for the table chosen by engine
        /// type. Any failure outside the per-row loop returns null instead of a partial dictionary.
        /// </summary>
        internal Dictionary<string, double> GetEngineDefaultValues(FeatureSpec featureSpec, EngineType engineType, bool isDirectEngineEdit)
        {
            // The suffix is always present. Engine types with no case, and cases whose conditions
            // all fail, query the bare "_Default_Values" name.
            string SpecTablename = "_Default_Values";
            Dictionary<QuestionId, Profile> mDict = new Dictionary<QuestionId, Profile>();
            string value = string.Empty;
            try
            {
                // Profiles are keyed by QuestionId. A duplicate id makes Add throw, and the outer
                // catch returns null.
                foreach (var item in featureSpec.Profile)
                {
                    mDict.Add((QuestionId)item.QuestionId, item);
                }

                switch (engineType)
                {
                    case EngineType.ISL89Euro5:
                        SpecTablename = "ISL89_Euro5" + SpecTablename;
                        break;
                    case EngineType.ChinaISL:
                        SpecTablename = "China_ISL" + SpecTablename;
                        break;
                    case EngineType.ChinaISC:
                        SpecTablename = "China_ISC83" + SpecTablename;
                        break;
                    case EngineType.ChinaISD:
                    case EngineType.ChinaISDe:
                        SpecTablename = "China_ISD" + SpecTablename;
                        break;
                    case EngineType.ChinaISBIV_V:
                    case EngineType.ChinaISBe4:
                    case EngineType.ChinaISBe5:
                        SpecTablename = "China_ISB" + SpecTablename;
                        break;
                    case EngineType.ChinaISF:
                    case EngineType.BrazilISF:
                        SpecTablename = "China_ISF" + SpecTablename;
                        break;
                    case EngineType.ChinaISG:
                        SpecTablename = "China_ISG" + SpecTablename;
                        break;
                    case EngineType.ChinaISGe4:
                    case EngineType.BrazilISG:
                        // The same engine types use the Brazil table only in the South_America
                        // market, and the China ISG table otherwise.
                        if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America)
                        {
                            SpecTablename = "Brazil_ISG" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "China_ISG" + SpecTablename;
                        }
                        break;
                    case EngineType.ISM:
                        // Every emission-label test first checks that the key exists and the label
                        // is not null. For example, ISM with a label containing "Euro" gives
                        // "ISM_Euro_Default_Values".
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro"))
                        {
                            SpecTablename = "ISM_Euro" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "ISM" + SpecTablename;
                        }
                        break;
                    case EngineType.ISX15IVand2010:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name))
                        {
                            // The Mexico market takes the Euro 6 table when the label contains
                            // "Euro" or equals the EPA2010 enum name. Other labels fall through to
                            // the year checks.
                            if (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && ((mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro") || mDict[QuestionId.Emissiontype_Name].EnglishLabel == EmissionType.EPA2010.ToString()) && SpecManager.Instance.MarketSetting == MarketingSetting.Mexico))
                            {
                                SpecTablename = "X15_Euro6_2017" + SpecTablename;
                            }
                            else
                            {
                                // Only labels containing "2020" or "2021" get a prefix here. Any
                                // other label, or a missing key, leaves the bare suffix.
                                if (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2020"))
                                {
                                    SpecTablename = "X15_2020_Productivity" + SpecTablename;
                                }
                                else if (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                                {
                                    SpecTablename = "X15_2021" + SpecTablename;
                                }
                            }
                        }

                        break;
                    case EngineType.ISX15SmartTorque:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name))
                        {
                            // As above, only labels containing "2017" or "2021" select a table.
                            // Any other label leaves the bare suffix.
                            if (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2017"))
                            {
                                SpecTablename = "X15_2017_Performance" + SpecTablename;
                            }
                            else if (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                            {
                                SpecTablename = "X15_2021_Performance" + SpecTablename;
                            }
                        }
                        break;
                    case EngineType.ISX15Fuel06_2010:
                    case EngineType.ISX15_2017_EX:
                    case EngineType.ChinaISGe6:
                    case EngineType.China_SmartAdvantage:
                        // These four types share one rule chain. Mexico with Euro or EPA2010 comes
                        // first, then "2020" and "2021", and any remaining case uses the 2017
                        // efficiency table.
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && ((mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro") || mDict[QuestionId.Emissiontype_Name].EnglishLabel == EmissionType.EPA2010.ToString()) && SpecManager.Instance.MarketSetting == MarketingSetting.Mexico))
                        {
                            SpecTablename = "X15_Euro6_2017" + SpecTablename;
                        }
                        else
                        {
                            if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2020"))
                            {
                                SpecTablename = "X15_2020_Eff" + SpecTablename;
                            }
                            else if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                            {
                                SpecTablename = "X15_2021" + SpecTablename;
                            }
                            else
                            {
                                SpecTablename = "X15_2017_Eff" + SpecTablename;
                            }
                        }

                        break;
                    case EngineType.ChinaISGIV_V:
                    case EngineType.ISX15IV_2017_MCR:
                    case EngineType.ISX15:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro"))
                        {
                            SpecTablename = "ISX15_Euro" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "ISX15" + SpecTablename;
                        }
                        break;
                    case EngineType.ISX12:
                        SpecTablename = "ISX12" + SpecTablename;
                        break;
                    case EngineType.ISX_CPL_2052:
                    case EngineType.ISX12_2017_CPL:
                        SpecTablename = "ISX12" + SpecTablename;
                        break;
                    case EngineType.CHINAIV:
                    case EngineType.ChinaISBe5_4:
                    case EngineType.ISB07_4:
                        // Order matters here. Mexico with a Euro label wins over the market check,
                        // South_America selects Brazil, and every other case uses ISB.
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && (mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro") && SpecManager.Instance.MarketSetting == MarketingSetting.Mexico))
                        {
                            SpecTablename = "China_ISB" + SpecTablename;
                        }
                        else if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America)
                        {
                            SpecTablename = "Brazil_ISB" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "ISB" + SpecTablename;
                        }
                        break;
                    case EngineType.ISB_CM2880B109:
                        SpecTablename = "ISB67G" + SpecTablename;
                        break;
                    case EngineType.ISF28:
                        SpecTablename = "ISF28_P7" + SpecTablename;
                        break;
                    case EngineType.ISF_CM2880B119:
                        // Decided by market alone: South_America gives Brazil_ISF, Mexico gives
                        // ISF38_P7, and any other market gives ISF.
                        if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America)
                        {
                            SpecTablename = "Brazil_ISF" + SpecTablename;
                        }
                        else if (SpecManager.Instance.MarketSetting == MarketingSetting.Mexico)
                        {
                            SpecTablename = "ISF38_P7" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "ISF" + SpecTablename;
                        }
                        break;
                    case EngineType.ISLIV:
                    case EngineType.ISLV:
                        if ((mDict.ContainsKey(QuestionId.Emissiontype_Name)) && (mDict[QuestionId.Emissiontype_Name].EnglishLabel != null) && (mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("Euro")) && (SpecManager.Instance.MarketSetting == MarketingSetting.Mexico))
                        {
                            SpecTablename = "China_ISL" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "ISL" + SpecTablename;
                        }
                        break;
                    case EngineType.BrazilISL:
                        // Outside South_America no prefix is added, so the bare suffix is queried.
                        if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America)
                        {
                            SpecTablename = "Brazil_ISL" + SpecTablename;
                        }
                        break;
                    case EngineType.ISC:
                    case EngineType.ISC116008lIV:
                        SpecTablename = "ISC" + SpecTablename;
                        break;
                    case EngineType.ISLg48L:
                        SpecTablename = "ISLG" + SpecTablename;
                        break;
                    case EngineType.ISXII:
                        SpecTablename = "ISX12G" + SpecTablename;
                        break;
                    case EngineType.ISV_CM2881B109:
                        SpecTablename = "ISV" + SpecTablename;
                        break;
                    case EngineType.L9_2017:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                        {
                            SpecTablename = "L9_2021" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "L9_2017" + SpecTablename;
                        }
                        break;
                    case EngineType.ISX12IV_V:
                    case EngineType.ISX12N:
                    case EngineType.ISX12CPLEPA2017:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                        {
                            SpecTablename = "X12_2021" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "X12_2017" + SpecTablename;
                        }
                        break;
                    case EngineType.ISB6_7_2017:
                        if (mDict.ContainsKey(QuestionId.Emissiontype_Name) && mDict[QuestionId.Emissiontype_Name].EnglishLabel != null && mDict[QuestionId.Emissiontype_Name].EnglishLabel.Contains("2021"))
                        {
                            SpecTablename = "B67_2021" + SpecTablename;
                        }
                        else
                        {
                            SpecTablename = "B67_2017" + SpecTablename;
                        }
                        break;
                    case EngineType.ISBGasPlus:
                        SpecTablename = "ISBGasPlus" + SpecTablename;
                        break;
                    case EngineType.ISXII_N:
                        SpecTablename = "ISX12N" + SpecTablename;
                        break;
                    case EngineType.L9N:
                        SpecTablename = "L9N" + SpecTablename;
                        break;
                    case EngineType.B67N:
                        SpecTablename = "B67N" + SpecTablename;
                        break;
                    case EngineType.ISDe_E3:
                        SpecTablename = "ISDe_E3" + SpecTablename;
                        break;
                }

                // The current engine profile and the edit mode are passed with the table name to
                // GetDefaultValueQuery, which builds the SQL text.
                EngineProfile spectablename = EngineProfile.GetEngineProfile();
                Dictionary<string, double> searchresults = new Dictionary<string, double>();
                // doubleValue is declared outside the loop. A row whose column 1 is boolean and
                // whose columns 2 and 3 are null stores whatever the previous row left here.
                double doubleValue = 0.0;
                int FieldCount = 0;
                SqlCeResultSet resultSet = new SqlCeCommand(GetDefaultValueQuery(SpecTablename, spectablename, isDirectEngineEdit), SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    // The column count decides whether column 3 can be read as an override.
                    FieldCount = resultSet.FieldCount;
                    while (resultSet.Read())
                    {
                        try
                        {
                            // Rows with a null column 1 are skipped, and only non-null rows reach
                            // the dictionary. Column 0 is the trimmed key.
                            if (!resultSet.IsDBNull(1))
                            {
                                value = resultSet.GetString(0).Trim();
                                try
                                {
                                    // A false flag in column 1 removes the entry. Names containing
                                    // "Presentation" are the exception and are kept with -9999,
                                    // e.g. ("Presentation_A", false) gives -9999.
                                    if (!resultSet.GetBoolean(1))
                                    {
                                        if (value.Contains("Presentation"))
                                        {
                                            searchresults.Add(value, -9999);
                                        }
                                        continue;
                                    }
                                }
                                catch (Exception)
                                {
                                    // When column 1 is not boolean it is read as a number. Zero
                                    // with a "Presentation" name gives -9999. Any other value
                                    // carries on and becomes the fallback result.
                                    doubleValue = resultSet.GetDouble(1);
                                    if ((doubleValue == 0) && (value.Contains("Presentation")))
                                    {
                                        searchresults.Add(value, -9999);
                                        continue;
                                    }
                                }

                                // Enabled names containing "Password" or "Presentation" are stored
                                // as 0, whatever the value columns hold.
                                if (value.Contains("Password") || value.Contains("Presentation"))
                                {
                                    searchresults.Add(value, 0);
                                    continue;
                                }

                                // Column 2 supplies the value when it is not null, e.g. ("Foo",
                                // true, 12.5) gives 12.5.
                                if (!resultSet.IsDBNull(2))
                                {
                                    doubleValue = resultSet.GetDouble(2);
                                }

                                // A non-null column 3 overrides column 2, e.g. ("Bar", true, 10,
                                // 20) gives 20. A failed read is ignored and keeps the earlier
                                // value.
                                if (FieldCount > 3 && !resultSet.IsDBNull(3))
                                    try
                                    {
                                        doubleValue = resultSet.GetDouble(3);
                                    }
                                    catch { }

                                // A repeated name makes Add throw. The catch below logs it, and
                                // the first value for that name stays in the dictionary.
                                searchresults.Add(value, doubleValue);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one row is logged and flushed, and reading continues
                            // with the next row.
                            LoggingManager.Logger.Log(LoggingLevels.Warning, "From GetEngineDefaultValues(): getting defaule values for a given spec encountered an error: " + ex.Message + ex.StackTrace);
                            LoggingManager.Logger.WriteLogToFile();
                        }

                    }

                    // The result set is closed once all rows are read. The dictionary is returned
                    // even when some rows failed.
                    resultSet.Close();
                    resultSet = null;
                }

                return searchresults;
            }
            catch (Exception ex)
            {
                // Failures before or around the query, such as a duplicate QuestionId or a failed
                // command, are logged and turn into a null result.
                LoggingManager.Logger.Log(LoggingLevels.Warning, "From EngineSpecDatabase:GetEngineDefaltValues(): getting defaule values for a given spec encountered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
        }
    }
}
