/*
 * Matches a vehicle gearing profile against rule rows in a SQL Server Compact database and turns
 * the matching row into recommendation and assessment text. GetRecommendations first rebuilds the
 * shared CurrentProfile from the user's model through GetProfileElements and GetProfileId.
 * GetProfileId picks an engine class and a table, walks the rows in dbId order and keeps the first
 * row whose weight, road class, torque, horsepower, speed, gauge and optional top gear ratio all
 * pass EvaluateConditions. The chosen row's limit and RPM band columns stay in m_CurrentProfile,
 * where GetAssessment, GetAssessmentMessageKey and GetEquipmentRecommendation read them later, so
 * a recommendation lookup must run before those calls. Message keys become localized text, and the
 * color codes loaded from the database at construction give each message its display color.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;
using System.Globalization;
using System.Text;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Holds per-lookup state in m_CurrentProfile, so one instance serves one profile at a time:
    /// each GetRecommendations or GetProfileId call replaces that state, and the assessment and
    /// equipment methods read whatever the last lookup left there.
    /// </summary>
    public class GearingRuleCheck
    {
        /// <summary>
        /// Database access used for the color-code query at construction and for each rule-table
        /// query in GetProfileId.
        /// </summary>
        private DatabaseLoader m_DatabaseLoader;
        /// <summary>
        /// Text form of the last minimum startability read by GetStartabilityValue; exposed through
        /// MinimumStartability.
        /// </summary>
        private string m_MinimumStart;
        /// <summary>
        /// Profile object fetched at construction; GetAssessmentMessageKey reads its
        /// IsAutomaticTransmission flag through the GearingProfile property.
        /// </summary>
        private ProfileManagement.GearingProfile m_GearingProfile;
        /// <summary>
        /// Null until GetRecommendations or GetProfileId creates it; after that it holds the user's
        /// profile values plus the limits, RPM bands and check point copied from the matched rule
        /// row.
        /// </summary>
        private CurrentProfile m_CurrentProfile;
        /// <summary>
        /// Startability minimum taken from the matched row, set by the int-returning
        /// GetRecommendations overloads and shown in the HVH recommendation text as a percentage.
        /// </summary>
        private int m_startability;
        /// <summary>
        /// Maps each message key to a one-letter color code read from Gearing_Message_ColorCode;
        /// GetAssessmentText looks keys up with the indexer, so a key missing here throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> m_MessageColorDictionary;
        CultureInfo Format = CultureInfo.InvariantCulture;
        /// <summary>
        /// Number from a weight rule of the form '&gt; value' on a row that passed the weight test;
        /// used as a format argument for the A17 general comment.
        /// </summary>
        private int m_DatabaseWeightValue;

        /// <summary>
        /// Returns one entry per message key chosen for the calculated answer, each with localized
        /// text and a color. If key selection reports failure, or any later step throws, the empty
        /// list created at the start is returned, because the result is only assigned once
        /// GetAssessmentText has finished. Requires a prior recommendation lookup so
        /// m_CurrentProfile holds a matched rule row.
        /// </summary>
        public List<AssessmentStructure> GetAssessment(USListViewModel profile, CalculationAnswerStructure calculationAnswer, out string msg)
        {
            string assessmentLocal = string.Empty;
            string msgKey = string.Empty;
            List<AssessmentStructure> returnValues = new List<AssessmentStructure>();
            msg = string.Empty;
            bool needSmartMsg = false;
            try
            {
                // A false result means an exception was already logged inside
                // GetAssessmentMessageKey; a true result with an empty key still goes on to
                // GetAssessmentText.
                if (!GetAssessmentMessageKey(calculationAnswer, out msgKey, out needSmartMsg))
                {     
                    return returnValues;
                }

                // A comma-separated key string from ExtractMessageKeys yields several entries
                // here, one per key.
                returnValues = GetAssessmentText(msgKey, needSmartMsg);
                AssessmentStructure tempString;
                // Metric conversion is applied per entry when English units are off; each element
                // is read into a local, changed and stored back at the same index, so the list
                // holds the converted text whether the element type is a class or a struct.
                for (int i = 0; i < returnValues.Count; i++)
                {
                    tempString = returnValues[i];
                    if (!string.IsNullOrEmpty(returnValues[i].Assessment) && !GearingManager.DisplayEnglishUnits)
                    {
                        tempString.Assessment = ConvertDataInTextToMetric(returnValues[i].Assessment);
                    }

                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        assessmentLocal = ConvertDataInTextToMetric(assessmentLocal);
                    }

                    returnValues[i] = tempString;
                }

                return returnValues;
            }
            catch (Exception exc)
            {
                // Exceptions from key selection or text lookup end here, such as a message key
                // with no row in the color dictionary; the caller then gets the empty list.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->GetAssessment(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return returnValues;
            }
        }

        /// <summary>
        /// Rewrites English-unit text by plain substring replacement, one pair after another, with
        /// no number parsing. Each replacement sees the output of the earlier ones, so order
        /// decides the result: the whole phrases '1650 lb-ft' and '65,000' are replaced before the
        /// bare '65' step, which would otherwise rewrite the digits inside them.
        /// </summary>
        private string ConvertDataInTextToMetric(string textStr)
        {
            string assessmentTextLocal = textStr;
            // Example: '65 mph' becomes '65 km/h' here, passes the '64' step unchanged and becomes
            // '104 km/h' at the '65' step.
            if (assessmentTextLocal.Contains("mph"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("mph", "km/h");
            }

            // Runs before the bare '65' step so the digits inside '1650' are consumed as part of
            // the whole torque phrase first.
            if (assessmentTextLocal.Contains("1650 lb-ft"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("1650 lb-ft", "2282 Nm");
            }

            // Must precede the bare '65' step; after this step '65,000' already reads '29,000' and
            // that step no longer sees it.
            if (assessmentTextLocal.Contains("65,000"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("65,000", "29,000");
            }

            if (assessmentTextLocal.Contains("64"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("64", "102");
            }

            if (assessmentTextLocal.Contains("65"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("65", "104");
            }

            if (assessmentTextLocal.Contains("67"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("67", "107");
            }

            // '1550 lb-ft' contains '55', so it is replaced here, just before the '55' step would
            // rewrite its digits.
            if (assessmentTextLocal.Contains("1550 lb-ft"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("1550 lb-ft", "2143 Nm");
            }

            if (assessmentTextLocal.Contains("55"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("55", "88");
            }

            // Only the unit word changes here; the number before it keeps whatever the other steps
            // make of it, e.g. '80,000 lbs' becomes '80,000 kg' and then '36,000 kg' at the next
            // step.
            if (assessmentTextLocal.Contains("lbs"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("lbs", "kg");
            }

            if (assessmentTextLocal.Contains("80,000"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("80,000", "36,000");
            }

            if (assessmentTextLocal.Contains("50,000"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("50,000", "23,000");
            }

            if (assessmentTextLocal.Contains("66,000"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("66,000", "29,000");
            }

            if (assessmentTextLocal.Contains("600"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("600", "830");
            }

            if (assessmentTextLocal.Contains("50,000"))
            {
                assessmentTextLocal = assessmentTextLocal.Replace("50,000", "29,000");
            }

            return assessmentTextLocal;
        }

        /// <summary>
        /// Maps the one-letter codes stored in Gearing_Message_ColorCode to AssessmentColorCode;
        /// 'c', any other letter, an empty string and null all give None, since a switch on a null
        /// string falls to the default case.
        /// </summary>
        private AssessmentColorCode GetColorByCode(string color)
        {
            AssessmentColorCode clrCode = AssessmentColorCode.None;
            switch (color)
            {
                case "c":
                    clrCode = AssessmentColorCode.None;
                    break;
                case "g":
                    clrCode = AssessmentColorCode.Green;
                    break;
                case "r":
                    clrCode = AssessmentColorCode.Red;
                    break;
                case "w":
                    clrCode = AssessmentColorCode.White;
                    break;
                case "y":
                    clrCode = AssessmentColorCode.Yellow;
                    break;
                case "o":
                    clrCode = AssessmentColorCode.Orange;
                    break;
                default:
                    clrCode = AssessmentColorCode.None;
                    break;
            }

            return clrCode;
        }

        /// <summary>
        /// Turns a message key, or a comma-separated list of keys as built by ExtractMessageKeys,
        /// into one AssessmentStructure per key. Each trimmed key is prefixed with 'US_Gearing_' to
        /// fetch its localized text and looked up in m_MessageColorDictionary for its color letter.
        /// The second constructor argument is always an empty string and the last one is the empty
        /// strangeSmartLocal.
        /// </summary>
        private List<AssessmentStructure> GetAssessmentText(string msgKey, bool needSmartMsg)
        {
            string assessmentText = string.Empty;
            string assessmentLocal = string.Empty;
            string assessmentColor = "c";
            string strangeSmartLocal = "";
            AssessmentColorCode colorCode = AssessmentColorCode.None;
            List<AssessmentStructure> returnValues = new List<AssessmentStructure>();
            if (string.IsNullOrEmpty(msgKey))
            {
                assessmentLocal = CommonViewModel.GetLocalizedContent("UIError_No_Assessment_Msg");
            }
            else if (msgKey.Contains(","))
            {
                // Example: 'A3, B4' splits into 'A3' and ' B4'; both lookups trim each piece to
                // 'A3' and 'B4', while the structure keeps the piece as split.
                var msgList = msgKey.Split(new char[] { ',' });
                foreach (var item in msgList)
                {
                    msgKey = item;
                    assessmentLocal = CommonViewModel.GetLocalizedContent("US_Gearing_" + msgKey.Trim());
                    // The dictionary indexer throws KeyNotFoundException for a key with no color
                    // row; the exception reaches GetAssessment's catch, so none of the entries
                    // built so far are returned.
                    assessmentColor = m_MessageColorDictionary[msgKey.Trim()];
                    colorCode = GetColorByCode(assessmentColor);
                    returnValues.Add(new AssessmentStructure(msgKey, string.Empty, assessmentLocal, colorCode, strangeSmartLocal));
                }
            }
            else
            {
                // A single key goes through the same two lookups without splitting.
                assessmentLocal = CommonViewModel.GetLocalizedContent("US_Gearing_" + msgKey.Trim());
                assessmentColor = m_MessageColorDictionary[msgKey.Trim()];
                colorCode = GetColorByCode(assessmentColor);
                returnValues.Add(new AssessmentStructure(msgKey, string.Empty, assessmentLocal, colorCode, strangeSmartLocal));
            }

            return returnValues;
        }

        /// <summary>
        /// Rule columns store 'first,second,key,key,...': the first field holds a lower bound or an
        /// operator, the second a number, and every field from index 2 on is a message key. Joins
        /// those keys back with commas, e.g. ['1100','1300','A3','B4'] gives 'A3,B4'. An array
        /// shorter than three throws IndexOutOfRangeException, which is why most callers check
        /// Length &gt;= 3 first; in the others the exception ends in GetAssessmentMessageKey's
        /// catch.
        /// </summary>
        private string ExtractMessageKeys(string[] meassagekeyArray)
        {
            string returnKey = meassagekeyArray[2];
            for (int i = 3; i < meassagekeyArray.Length; i++)
            {
                returnKey = returnKey + "," + meassagekeyArray[i];
            }

            return returnKey;
        }

        /// <summary>
        /// Chooses which rule column supplies the assessment keys, using the intended RPM and
        /// startability from the calculation and the limits copied from the matched row. Checks run
        /// in priority order and the first hit sets msg: general comment, low startability, hard
        /// low and high RPM limits, soft low and high limits, the max-fuel keys when startability
        /// is met at a START row, and otherwise the first gauge band holding the RPM. Returns false
        /// only when something throws, such as a non-numeric limit field.
        /// </summary>
        private bool GetAssessmentMessageKey(CalculationAnswerStructure calculationAnswer, out string msg, out bool needSmartMsg)
        {
            int startability = 0;
            int intendedMinimum = 0;
            int intendedRpm = 0;
            msg = string.Empty;
            needSmartMsg = false;
            // A row with a general comment short-circuits every RPM test: the comment text itself
            // becomes the key and no smart message is requested.
            if (m_CurrentProfile.GeneralComments != string.Empty)
            {
                needSmartMsg = false;
                msg = m_CurrentProfile.GeneralComments;
                return true;
            }

            // These guards only copy non-zero values, so a missing startability or RPM is handled
            // as 0; a startability of 0 is below any positive minimum.
            if (calculationAnswer.Startability != 0)
            {
                startability = calculationAnswer.Startability;
            }

            if (calculationAnswer.IntendedRpm != 0)
            {
                intendedRpm = calculationAnswer.IntendedRpm;
            }

            try
            {
                // Minimum comes from index 1 of the Startability column; it is 0 when the column
                // is short or not numeric, and then no 'below minimum' branch can fire for a
                // non-negative startability.
                intendedMinimum = GetStartabilityValue();
                // At a START row low startability fires here for manual transmissions at any road
                // class, and for ISL, ISB and ISL G engines with RoadClassA of 20 or less whatever
                // the transmission. Example: ISB, automatic, RoadClassA 15, startability 12
                // against a minimum of 18 takes this branch; with RoadClassA 40 it falls to the
                // next test, which still fires when the Startability column carries keys.
                if (CurrentProfile.CheckPoint == GearingManager.GearingCheckPoint.Start &&
                    ((!GearingProfile.IsAutomaticTransmission && startability < intendedMinimum) ||
                    ((CurrentProfile.CurrentEngine == "ISL" || CurrentProfile.CurrentEngine == "ISB" || CurrentProfile.CurrentEngine == "ISL G") &&
                    m_CurrentProfile.RoadClassA <= 20 && startability < intendedMinimum)))
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.Startability);
                }
                else if (m_CurrentProfile.Startability.Length >= 3 && startability < intendedMinimum)
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.Startability);
                }
                else if (m_CurrentProfile.HardLowLimit.Length >= 3 && intendedRpm < int.Parse(m_CurrentProfile.HardLowLimit[1].Trim()))
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.HardLowLimit);
                }
                else if (m_CurrentProfile.HardHighLimit.Length >= 3 && intendedRpm > int.Parse(m_CurrentProfile.HardHighLimit[1].Trim()))
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.HardHighLimit);
                }
                else if (m_CurrentProfile.SoftLowLimit.Length >= 3 && intendedRpm < int.Parse(m_CurrentProfile.SoftLowLimit[1].Trim()))
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.SoftLowLimit);
                }
                else if (m_CurrentProfile.SoftHighLimit.Length >= 3 && intendedRpm > int.Parse(m_CurrentProfile.SoftHighLimit[1].Trim()))
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.SoftHighLimit);
                }
                else if (m_CurrentProfile.CheckPoint == GearingManager.GearingCheckPoint.Start && startability >= intendedMinimum)
                {
                    msg = ExtractMessageKeys(m_CurrentProfile.MaxFuel);
                }
                else
                {
                    // Within the RPM bands each test runs only while msg is still empty, so the
                    // first band in the order max fuel, fuel, balance, performance that matches
                    // wins.
                    if (m_CurrentProfile.MaxFuel.Length != 0 && string.IsNullOrEmpty(msg))
                    {
                        // A single-field max-fuel column containing 'K' is itself the key;
                        // returning here skips the smart-message test below.
                        if (m_CurrentProfile.MaxFuel.Length == 1 && m_CurrentProfile.MaxFuel[0].Contains("K"))
                        {
                            msg = m_CurrentProfile.MaxFuel[0];
                            return true;
                        }
                        else if (m_CurrentProfile.MaxFuel.Length >= 3)
                        {
                            // A band matches when its first field carries '<' or '>', which is
                            // accepted without comparing the RPM, or when the RPM lies inside the
                            // inclusive range from field 0 to field 1. Example: '1150,1300,B2'
                            // with RPM 1300 matches and gives 'B2'; with RPM 1301 the next band is
                            // tried.
                            if (m_CurrentProfile.MaxFuel[0].Trim().Contains("<") ||
                                m_CurrentProfile.MaxFuel[0].Trim().Contains(">") ||
                                (intendedRpm >= int.Parse(m_CurrentProfile.MaxFuel[0].Trim()) && intendedRpm <= int.Parse(m_CurrentProfile.MaxFuel[1].Trim())))
                            {
                                msg = ExtractMessageKeys(m_CurrentProfile.MaxFuel);
                            }
                        }
                    }

                    // Same inclusive-range or operator test as the max-fuel band, for the
                    // fuel-economy band.
                    if (m_CurrentProfile.Fuel.Length >= 3 && string.IsNullOrEmpty(msg))
                    {
                        if (m_CurrentProfile.Fuel[0].Trim().Contains("<") || m_CurrentProfile.Fuel[0].Trim().Contains(">") ||
                            (intendedRpm >= int.Parse(m_CurrentProfile.Fuel[0]) && intendedRpm <= int.Parse(m_CurrentProfile.Fuel[1].Trim())))
                        {
                            msg = ExtractMessageKeys(m_CurrentProfile.Fuel);
                        }
                    }

                    if (m_CurrentProfile.Balanace.Length >= 3 && string.IsNullOrEmpty(msg))
                    {
                        if (m_CurrentProfile.Balanace[0].Trim().Contains("<") || m_CurrentProfile.Balanace[0].Trim().Contains(">") ||
                            (intendedRpm >= int.Parse(m_CurrentProfile.Balanace[0]) && intendedRpm <= int.Parse(m_CurrentProfile.Balanace[1].Trim())))
                        {
                            msg = ExtractMessageKeys(m_CurrentProfile.Balanace);
                        }
                    }

                    if (m_CurrentProfile.Performance.Length >= 3 && string.IsNullOrEmpty(msg))
                    {
                        if (m_CurrentProfile.Performance[0].Trim().Contains("<") || m_CurrentProfile.Performance[0].Trim().Contains(">") ||
                            (intendedRpm >= int.Parse(m_CurrentProfile.Performance[0]) && intendedRpm <= int.Parse(m_CurrentProfile.Performance[1].Trim())))
                        {
                            msg = ExtractMessageKeys(m_CurrentProfile.Performance);
                        }
                    }
                }

                // Smart messages are flagged, when the answer asks for the check, for RPMs
                // strictly between the hard-low and soft-low thresholds. Example: thresholds 1100
                // and 1250 with RPM 1200 set the flag; 1100 or 1250 exactly do not. Both columns
                // are indexed at 1 without a length check, so a short column throws and the method
                // returns false.
                if (calculationAnswer.NeedCheckForSmartMessage && intendedRpm > int.Parse(m_CurrentProfile.HardLowLimit[1].Trim()) && intendedRpm < int.Parse(m_CurrentProfile.SoftLowLimit[1].Trim()))
                {
                    needSmartMsg = true;
                }

                return true;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->GetAssessment(): caught an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Filled by GetStartabilityValue with the minimum read from the matched row.
        /// </summary>
        public string MinimumStartability
        {
            get { return m_MinimumStart; }
            set { m_MinimumStart = value; }
        }

        public ProfileManagement.GearingProfile GearingProfile
        {
            get { return m_GearingProfile; }
            set { m_GearingProfile = value; }
        }

        /// <summary>
        /// Write-only; it writes into m_CurrentProfile, so it throws NullReferenceException until
        /// GetRecommendations or GetProfileId has created that object.
        /// </summary>
        public GearingManager.GearingCheckPoint CheckPoint
        {
            set { m_CurrentProfile.CheckPoint = value; }
        }

        /// <summary>
        /// The same object the assessment methods read; each lookup replaces it, so a reference
        /// kept by a caller no longer reflects the next lookup.
        /// </summary>
        public CurrentProfile CurrentProfile
        {
            get { return m_CurrentProfile; }
        }

        /// <summary>
        /// Set by the int-returning GetRecommendations overloads; the HVH recommendation line shows
        /// it with a '%' suffix.
        /// </summary>
        public int Startability
        {
            get { return m_startability; }
            set { m_startability = value; }
        }

        /// <summary>
        /// Builds the loader with its parameterless constructor, then loads the message color
        /// codes; an exception from creating the loader reaches the caller, while query errors are
        /// logged inside GetColorCodeData. The gearing profile is fetched only after both steps.
        /// </summary>
        public GearingRuleCheck()
        {
            try
            {
                m_DatabaseLoader = new DatabaseLoader();
                GetGearingMessageColorCode();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            m_GearingProfile = ProfileManagement.GearingProfile.GetGearingProfile();
        }

        /// <summary>
        /// Same sequence, opening the database at GearingManager.GearingDataPath with the given
        /// password.
        /// </summary>
        public GearingRuleCheck(string password)
        {
            try
            {
                m_DatabaseLoader = new DatabaseLoader(GearingManager.GearingDataPath, password);
                GetGearingMessageColorCode();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            m_GearingProfile = ProfileManagement.GearingProfile.GetGearingProfile();
        }

        /// <summary>
        /// Same sequence with an explicit database path and password.
        /// </summary>
        public GearingRuleCheck(string path, string password)
        {
            try
            {
                m_DatabaseLoader = new DatabaseLoader(path, password);
                GetGearingMessageColorCode();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            m_GearingProfile = ProfileManagement.GearingProfile.GetGearingProfile();
        }
        /// <summary>
        /// The dictionary exists even when the query below fails, so later lookups throw
        /// KeyNotFoundException rather than NullReferenceException.
        /// </summary>
        private void GetGearingMessageColorCode()
        {
            m_MessageColorDictionary = new Dictionary<string, string>();

            GetColorCodeData();
        }
        /// <summary>
        /// Reads every Message and Color_Code pair in dbid order. Dictionary.Add throws on a
        /// repeated Message value; that exception, like any query error, is logged and stops
        /// reading, keeping the rows read so far. A null reader adds nothing. The reader is closed
        /// after the catch, so it is closed whether or not reading failed.
        /// </summary>
        private void GetColorCodeData()
        {
            SqlCeDataReader dr = null;

            try
            {
                dr = m_DatabaseLoader.ExecuteReader("SELECT Message, Color_Code from Gearing_Message_ColorCode Order by dbid");
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        m_MessageColorDictionary.Add(dr[0].ToString(), dr[1].ToString());
                    }
                }
            }
            catch (Exception exc)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->GetGearingMessageColorCode(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }

            if (dr != null)
            {
                dr.Close();
            }
        }

        /// <summary>
        /// Runs a full lookup for the model with no top-gear filter and publishes the matched row
        /// id in GearingManager.DbiDformdatabase. GetProfileId builds its own CurrentProfile, so
        /// the profile built just before it is replaced; the startability minimum is then read from
        /// the matched row. On success the result of the dbid overload is returned as an int.
        /// </summary>
        public int GetRecommendations(ref List<RecommendationTextStruct> outputs, USGearingProfileModel gearingProfile)
        {
            string msg = string.Empty;
            m_CurrentProfile = new CurrentProfile();
            GetProfileElements(gearingProfile);
            int tempID;
            // Success comes back even when no row matched; tempID is then -1 and the dbid overload
            // produces the no-recommendation text.
            GearingManager.GearingErrorCode errorCode = GetProfileId(gearingProfile, -1, -1, out tempID, out msg);
            GearingManager.DbiDformdatabase = tempID;

            m_startability = GetStartabilityValue();
            if (errorCode == GearingManager.GearingErrorCode.Success)
            {
                return (int)GetRecommendations(tempID, gearingProfile, ref outputs, out msg);
            }
            else
            {
                //Log the error for this profile
                StringBuilder errorProfile = new StringBuilder();

                // Display names and numeric values are logged one per line to identify the profile
                // for which no row could be used.
                errorProfile.AppendLine(gearingProfile.ApplicationModel.Application.Display);
                errorProfile.AppendLine(gearingProfile.Engine.Display);
                errorProfile.AppendLine(gearingProfile.Emission.Display);
                errorProfile.AppendLine(gearingProfile.DriveLine.Display);
                errorProfile.AppendLine(gearingProfile.RoadClassA.ToString());
                errorProfile.AppendLine(gearingProfile.RoadClassB.ToString());
                errorProfile.AppendLine(gearingProfile.RoadClassC.ToString());
                errorProfile.AppendLine(gearingProfile.RoadClassD.ToString());
                errorProfile.AppendLine(gearingProfile.MaximumWeight.ToString());
                errorProfile.AppendLine(gearingProfile.HP.ToString());
                errorProfile.AppendLine(gearingProfile.USTorque.ToString());
                errorProfile.AppendLine(gearingProfile.CruiseSpeed.ToString());
                errorProfile.AppendLine(gearingProfile.UserGauge.Display);

                LoggingManager.Logger.Log(LoggingLevels.ERROR, "GetRecommendations(): failed to find recommendation. Profile=: " + errorProfile.ToString());
                LoggingManager.Logger.WriteLogToFile();

                return (int)GearingManager.GearingErrorCode.Error_Cant_Find_Recommendations;

            }
        }

        /// <summary>
        /// Same lookup as the overload above but returns the query error text through msg and logs
        /// nothing on failure.
        /// </summary>
        public int GetRecommendations(ref List<RecommendationTextStruct> outputs, USGearingProfileModel gearingProfile, out string msg)
        {
            m_CurrentProfile = new CurrentProfile();
            GetProfileElements(gearingProfile);
            int tempID;
            msg = string.Empty;
            GearingManager.GearingErrorCode errorCode = GetProfileId(gearingProfile, -1, -1, out tempID, out msg);
            GearingManager.DbiDformdatabase = tempID;

            m_startability = GetStartabilityValue();
            if (errorCode == GearingManager.GearingErrorCode.Success)
            {
                return (int)GetRecommendations(tempID, gearingProfile, ref outputs, out msg);
            }
            else
            {
                return (int)GearingManager.GearingErrorCode.Error_Cant_Find_Recommendations;
            }
        }

        /// <summary>
        /// Builds the recommendation lines for the row found by GetProfileId, reading
        /// m_CurrentProfile. A positive dbid means a row matched: a START row yields at most one
        /// startability line, a row with a general comment yields that single localized comment,
        /// and any other row yields the intended RPM range followed by class- and engine-specific
        /// notes. A dbid of zero or below yields one line with the profile's general comment or the
        /// generic no-recommendation text. Exceptions are logged and reported as
        /// Error_Cant_Find_Recommendations.
        /// </summary>
        public GearingManager.GearingErrorCode GetRecommendations(int dbid, USGearingProfileModel gearingProfile, ref List<RecommendationTextStruct> recommendationList, out string msg)
        {
            // The ref list is replaced rather than appended to, so entries passed in are dropped.
            recommendationList = new List<RecommendationTextStruct>();
            List<AssessmentColorCode> recommendationColorList = new List<AssessmentColorCode>();
            List<AssessmentColorCode> intendedColorList = new List<AssessmentColorCode>();
            List<AssessmentColorCode> maxfuelintendedColor = new List<AssessmentColorCode>();

            RecommendationTextStruct returnValue;
            List<string> recommendationListTemp;
            string startRPM = string.Empty;
            string endRPM = string.Empty;
            string recommendation = string.Empty;
            bool intendedFlag = true;
            msg = string.Empty;
            try
            {
                if (dbid > 0)
                {
                    msg = m_CurrentProfile.GeneralComments;
                    // Three colors for the three values added to the intended-range line below:
                    // gauge name, RPM range and speed unit.
                    intendedColorList.Add(AssessmentColorCode.Black);
                    intendedColorList.Add(AssessmentColorCode.Red);
                    intendedColorList.Add(AssessmentColorCode.Black);

                    maxfuelintendedColor.Add(AssessmentColorCode.BlackBold);
                    maxfuelintendedColor.Add(AssessmentColorCode.Red);
                    maxfuelintendedColor.Add(AssessmentColorCode.Black);
                    // START rows stop here with Success: HVH and RH classes show the stored
                    // startability minimum as a percent, classes containing VOC show two fixed
                    // percentages, and any other class adds no line.
                    if (m_CurrentProfile.CheckPoint == GearingManager.GearingCheckPoint.Start)
                    {
                        if (m_CurrentProfile.GearingClass == "HVH" || m_CurrentProfile.GearingClass == "RH")
                        {
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_HVH");
                            recommendationListTemp = new List<string>();
                            recommendationListTemp.Add(Startability.ToString() + "%");
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                            recommendationList.Add(returnValue);
                        }
                        else if (m_CurrentProfile.GearingClass.Contains("VOC"))
                        {
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_VOC");
                            recommendationListTemp = new List<string>();
                            recommendationListTemp.Add("20%");
                            recommendationListTemp.Add("28%");
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                            recommendationList.Add(returnValue);
                        }

                        return GearingManager.GearingErrorCode.Success;
                    }

                    // The comment is used as a 'US_Gearing_' resource key. Comments containing
                    // 'D4' take the gauge name as the format argument, and those containing 'A17'
                    // take the engine name and the weight value captured from the row's '>' weight
                    // rule. This is the only line in the method built with true as the last
                    // argument.
                    if (m_CurrentProfile.GeneralComments != string.Empty)
                    {
                        recommendation = CommonViewModel.GetLocalizedContent("US_Gearing_" + m_CurrentProfile.GeneralComments.Trim());
                        if (m_CurrentProfile.GeneralComments.Contains("D4"))
                            recommendation = string.Format(CommonViewModel.GetLocalizedContent("US_Gearing_" + m_CurrentProfile.GeneralComments.Trim()), m_CurrentProfile.GaugeString);
                        if (m_CurrentProfile.GeneralComments.Contains("A17"))
                            recommendation = string.Format(CommonViewModel.GetLocalizedContent("US_Gearing_" + m_CurrentProfile.GeneralComments.Trim()), m_CurrentProfile.CurrentEngine, m_DatabaseWeightValue);
                        returnValue = new RecommendationTextStruct(recommendation, null, null, true);
                        recommendationList.Add(returnValue);
                    }
                    else
                    {
                        // Without at least two fields in the chosen gauge column there is no
                        // range, so the intended-range line is left out and only the class and
                        // engine notes follow.
                        if (m_CurrentProfile.Recommendation == null || m_CurrentProfile.Recommendation.Length < 2)
                        {
                            intendedFlag = false;
                        }
                        else if (m_CurrentProfile.Recommendation.Length > 1)     //Data base has 1 value for torque and 1 for startability, so the interchange value is at [1].
                        {
                            startRPM = m_CurrentProfile.Recommendation[0].Trim();
                            endRPM = m_CurrentProfile.Recommendation[1].Trim();
                        }

                        recommendationListTemp = new List<string>();
                        if (intendedFlag) //For PR838809
                        {
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_INT");
                            recommendationListTemp.Add(m_CurrentProfile.GaugeString);
                            // Example: a Recommendation column of '1150,1300,B2' gives the range
                            // text '1150 - 1300'.
                            recommendationListTemp.Add(startRPM + " - " + endRPM);
                            if (!GearingManager.DisplayEnglishUnits)
                            {
                                // The converter turns the bare 'mph' into 'km/h'.
                                recommendationListTemp.Add(ConvertDataInTextToMetric("mph"));
                            }
                            else
                            {
                                recommendationListTemp.Add("mph");
                            }
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, intendedColorList, false);
                            recommendationList.Add(returnValue);
                        }
                        recommendationListTemp = new List<string>();
                        // Unlike the START branch, only 'HVH' gets the startability line here;
                        // 'RH' does not.
                        if (m_CurrentProfile.GearingClass == "HVH")
                        {
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_HVH");
                            recommendationListTemp.Add(Startability.ToString() + "%");
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                            recommendationList.Add(returnValue);
                        }
                        else if (m_CurrentProfile.GearingClass.Contains("VOC"))
                        {
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendationColorList.Add(AssessmentColorCode.Red);
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_VOC");
                            recommendationListTemp.Add("20%");
                            recommendationListTemp.Add("28%");
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                            recommendationList.Add(returnValue);
                        }

                        // ISX15 with an automated single-clutch driveline adds the direct-drive
                        // note only when GetProfileElements chose the EPG class, which for this
                        // engine needs EPA2013 or EPA2017, governed RPM of 1800 or less, and no
                        // direct-drive or torque-converter override.
                        if (gearingProfile.Engine.Type == USEngines.USEnginesType.Isx15 && gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.AutomatedSingleClutch)
                        {
                            if (m_CurrentProfile.GearingEngineClass == ProfileManagement.GearingEngineClass.ISX15_EPA_13_EPG.ToString())
                            {
                                // The temp list is cleared so this line carries no values; the
                                // color list still holds any reds added for HVH or VOC above.
                                recommendationListTemp.Clear();
                                recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_AMTDirectDrive");
                                returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                                recommendationList.Add(returnValue);
                            }
                        }

                        // X15 Efficiency with a manual gearbox and the Performance gauge adds a
                        // max-fuel note with no values and no colors.
                        if (gearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency && gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Manual &&
                            gearingProfile.UserGauge.Type == USUserGauge.USUserGaugeType.Performance)
                        {
                            recommendationListTemp.Clear();
                            recommendationColorList.Clear();
                            recommendation = CommonViewModel.GetLocalizedContent("Gearing_GearingRecommendation_X15_Manual_MaxFuel");
                            returnValue = new RecommendationTextStruct(recommendation, recommendationListTemp, recommendationColorList, false);
                            recommendationList.Add(returnValue);
                        }
                    }

                    return GearingManager.GearingErrorCode.Success;
                }
                else
                {
                    // With no matched row, a general comment already on the profile becomes the
                    // single line; otherwise the generic text is shown and the dbid is logged at
                    // INFO level.
                    if (!string.IsNullOrEmpty(m_CurrentProfile.GeneralComments))
                    {
                        recommendation = CommonViewModel.GetLocalizedContent("US_Gearing_" + m_CurrentProfile.GeneralComments);
                    }
                    else
                    {
                        recommendation = CommonViewModel.GetLocalizedContent("Gearing_NoRecommendationMsg");
                        LoggingManager.Logger.Log(LoggingLevels.INFO, "From GearingRuleCheck->GetRecommendations(): Recommendation not found for dbid: " + dbid);
                        LoggingManager.Logger.WriteLogToFile();
                    }

                    returnValue = new RecommendationTextStruct(recommendation, null, null, false);
                    recommendationList.Add(returnValue);
                    return GearingManager.GearingErrorCode.Success;
                }
            }
            catch (Exception exc)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->GetRecommendations(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return GearingManager.GearingErrorCode.Error_Cant_Find_Recommendations;
            }
        }

        /// <summary>
        /// Copies the user's choices into m_CurrentProfile and derives GearingEngineClass, the
        /// value GetProfileId uses to filter rule rows. Weight, road classes, torque and horsepower
        /// are stored as their text split on spaces, so a multi-word value becomes several tokens
        /// for EvaluateConditions. It also writes the axle ratio, tire, gear ratios and gear count
        /// back onto the model. Requires m_CurrentProfile to exist; any exception is logged and
        /// swallowed, keeping the fields set before it.
        /// </summary>
        public void GetProfileElements(USGearingProfileModel gearingProfile)
        {
            string strE_USEngineNames = string.Empty;
            try
            {
                // Engine and emission are compared as enum member names, so renaming an enum
                // member changes which class a profile gets.
                m_CurrentProfile.CurrentEngine = gearingProfile.Engine.Type.ToString();
                strE_USEngineNames = gearingProfile.Engine.Type.ToString();
                m_CurrentProfile.GearingClass = gearingProfile.GearingClass.ToString();
                m_CurrentProfile.EPA = gearingProfile.Emission.Type.ToString();
                m_CurrentProfile.HorsePower = gearingProfile.HP.ToString().Split(' ');
                // Branch order matters: ISX15 engines are handled first for every emission; after
                // that the EPA2020 and EPA2017 branches take any engine with those emissions, so
                // the engine-name branches further down apply only to other emissions. An engine
                // not named inside the branch it reaches gets no class from this method.
                if (strE_USEngineNames == USEngines.USEnginesType.Isx15.ToString() || strE_USEngineNames == USEngines.USEnginesType.SmartAdvantage_ISX15.ToString())
                {
                    // For EPA2013 and EPA2017 ISX15 the tests run in order and the first hit wins:
                    // integrated driveline, then the LNH, under-80000, Performance and SA
                    // combination, then governed RPM of 1800 or less, then the torque-converter or
                    // base class.
                    if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2013.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2017.ToString())
                    {
                        //klocwork fix
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Integrated)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_Integrator.ToString();
                        }
                        else if (gearingProfile.ApplicationModel.USApplicationCategory == USApplicationCategory.LNH && gearingProfile.SelectedWeight < 80000 && gearingProfile.UserGauge.Type == USUserGauge.USUserGaugeType.Performance && gearingProfile.USHorsePower.HP.Extension == HP.HPExtension.SA && gearingProfile.GearingClass == ProfileManagement.GearingCategory.LNH)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_Integrator.ToString();
                        }
                        else if (gearingProfile.GovernedRPM <= 1800)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_EPG.ToString();
                            if (gearingProfile.IsDirectDriveSpec)   //For PR855657
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_Integrator.ToString();
                            }
                            else if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_TCEPG.ToString();
                            }
                        }
                        else
                        {
                            if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13_TCAMT.ToString();
                            }
                            else
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_13.ToString();
                            }
                        }
                    }
                    else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA04.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.EPA07.ToString())
                    {
                        // Base class first, then replaced when the driveline is a torque-converter
                        // automatic; the same pattern repeats in most branches below.
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_04_07.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_EPA_04_07_TCAMT.ToString();
                        }
                    }
                    else if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro4.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_Euro_04_05.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX15_Euro_04_05_TCAMT.ToString();
                        }
                    }
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2020.ToString())
                {
                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Efficiency.ToString() || strE_USEngineNames == USEngines.USEnginesType.X15_Efficiency_EX.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Efficiency.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Manual)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Efficiency_ManualGearbox.ToString();
                        }
                    }

                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Performace.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Performance.ToString();
                    }
                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Productivity.ToString())
                    {
                        // Productivity engines pick the hardware class from the model name
                        // literal; any other model name leaves the class unset.
                        if (gearingProfile.ModelName == "X15-2020-Prod-Eff")
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Prod_Hardware_Eff.ToString();
                        }
                        else if (gearingProfile.ModelName == "X15-2020-Prod-Perf")
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Prod_Hardware_Perf.ToString();
                        }
                    }
                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Prod_Hardware_Eff.ToString();
                    }
                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Productivity_Performance_Hardware.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2020_Prod_Hardware_Perf.ToString();
                    }
                    if (strE_USEngineNames == USEngines.USEnginesType.X12.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X12_2020.ToString();
                    }
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2017.ToString())
                {
                    if (strE_USEngineNames == USEngines.USEnginesType.X15_Efficiency.ToString())
                    {
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_Efficiency_TCAMT.ToString();
                        }
                        else if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Endurant)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_Efficiency_Endurant.ToString();
                        }
                        else
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_Efficiency.ToString();
                        }
                    }
                    else if (strE_USEngineNames == USEngines.USEnginesType.X15_Performace.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_Performance.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_Performance_TCAMT.ToString();
                        }
                    }
                    else if (strE_USEngineNames == USEngines.USEnginesType.L9.ToString())
                    {
                        // Bus applications switch L9 to the ISL class, and the torque-converter
                        // test then picks the matching automatic variant, so bus plus torque
                        // converter ends as ISL_10_13_TCAMT.
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.L9_2017.ToString();
                        string applicationName = string.Empty;
                        bool isBusFlag = CheckApplication(gearingProfile, out applicationName);
                        if (isBusFlag)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_10_13.ToString();
                        }

                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.L9_TCAMT_2017.ToString();
                            if (isBusFlag)
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_10_13_TCAMT.ToString();
                            }
                        }
                    }
                    else if (strE_USEngineNames == USEngines.USEnginesType.B67.ToString())
                    {
                        // Same bus and torque-converter logic as for L9, mapping B67 onto the ISB
                        // classes.
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.B67_2017.ToString();
                        string applicationName = string.Empty;
                        bool isBusFlag = CheckApplication(gearingProfile, out applicationName);
                        if (isBusFlag)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13.ToString();
                        }

                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.B67_TCAMT_2017.ToString();
                            if (isBusFlag)
                            {
                                m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13_TCAMT.ToString();
                            }
                        }
                    }
                    else if (strE_USEngineNames == USEngines.USEnginesType.X12.ToString() || strE_USEngineNames == USEngines.USEnginesType.X12_SmartAdvantage.ToString())
                    {
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Integrated)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X12_2017_Integrator.ToString();
                        }
                        else if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Endurant)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X12_2017_Endurant.ToString();
                        }
                        else if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X12_2017_TCAMT.ToString();
                        }
                        else
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X12_2017.ToString();
                        }
                    }
                    else if (strE_USEngineNames == USEngines.USEnginesType.X15_SmartAdvantage.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.X15_2017_SmartAdvantage.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Isx12.ToString() || strE_USEngineNames == USEngines.USEnginesType.SmartAdvantage_ISX12.ToString())
                {
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.Integrated)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_EPA_13_Integrator.ToString();
                    }
                    else if (gearingProfile.ApplicationModel.USApplicationCategory == USApplicationCategory.LNH && gearingProfile.SelectedWeight < 80000 && gearingProfile.UserGauge.Type == USUserGauge.USUserGaugeType.Performance && gearingProfile.USHorsePower.HP.Extension == HP.HPExtension.SA && gearingProfile.GearingClass == ProfileManagement.GearingCategory.LNH)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_EPA_13_Integrator.ToString();
                    }
                    else if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_EPA_13_TCAMT.ToString();
                    }
                    else
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_EPA_13.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Isl10_13.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_10_13.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_10_13_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Isb10_13.ToString())
                {
                    // ISB with an emission other than EPA2013, Euro5 or Euro6 gets no class here.
                    if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2013.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13_TCAMT.ToString();
                        }
                    }
                    else if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro6.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_Euro_05_06.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_Euro_05_06_TCAMT.ToString();
                        }
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.IslG.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_G_Gov.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISL_G_Gov_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Isx12G.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_G_Gov.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12_G_Gov_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Isv.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISV5.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISV5_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.Ism.ToString())
                {
                    if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro4.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISM_EuroIV_V.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISM_EuroIV_V_TCAMT.ToString();
                        }
                    }
                    else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA04.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.EPA07.ToString())
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISM_EPA_04_07.ToString();
                        if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                        {
                            m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISM_EPA_04_07_TCAMT.ToString();
                        }
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.IsbG.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_G.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_G_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.ISX12N.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12N.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISX12N_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.L9N.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.L9N.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.L9N_TCAMT.ToString();
                    }
                }
                else if (strE_USEngineNames == USEngines.USEnginesType.B67N.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.B67N.ToString();
                    if (gearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic)
                    {
                        m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.B67N_TCAMT.ToString();
                    }
                }
                // Example: a value whose text is 'Over 80000' becomes ['Over','80000'], the
                // two-token form EvaluateConditions checks against '<' or '>' rules.
                m_CurrentProfile.Weight = gearingProfile.SelectedWeight.ToString().Split(' ');
                m_CurrentProfile.Offroad = gearingProfile.RoadClassD.ToString().Split(' ');
                m_CurrentProfile.OnHighway = gearingProfile.RoadClassA.ToString().Split(' ');
                m_CurrentProfile.Torque = gearingProfile.Torque.ToString().Split(' ');
                // Speed is kept as a value and turned into text only when GetProfileId compares
                // it.
                m_CurrentProfile.Speed = gearingProfile.CruiseSpeed.Value;
                m_CurrentProfile.GaugeString = gearingProfile.UserGauge.Display;
                m_CurrentProfile.RoadClassA = gearingProfile.RoadClassA;
                m_CurrentProfile.RoadClassB = gearingProfile.RoadClassB;
                m_CurrentProfile.RoadClassC = gearingProfile.RoadClassC;
                m_CurrentProfile.RoadClassD = gearingProfile.RoadClassD;

                // These nullable selections are copied onto the model only when present, so a
                // model without them keeps its earlier Selected values.
                if (gearingProfile.AxleRatio.AxleRatio.HasValue)
                {
                    gearingProfile.SelectedAxleRatio = (double)gearingProfile.AxleRatio.AxleRatio.Value;
                }

                if (gearingProfile.Tire.TireSize.HasValue)
                {

                    gearingProfile.SelectedTire = gearingProfile.Tire.TireSize.Value;
                }

                if (gearingProfile.Transmission.TopGearRatio.HasValue)
                {
                    // Gear ratios are rounded to three decimals before being stored on the model.
                    gearingProfile.SelectedTransTopGearRatio = Math.Round((double)gearingProfile.Transmission.TopGearRatio.Value, 3);
                }

                //klocwork fix
                gearingProfile.SelectedTransLowgearRatio = Math.Round(gearingProfile.Transmission.LowGearRatio, 3);
                if (gearingProfile.Transmission.GearDownRatio.HasValue)
                {
                    gearingProfile.SelectedTransGearDownRatio = Math.Round(Convert.ToDouble(gearingProfile.Transmission.GearDownRatio), 3);
                }

                //klocwork fix
                if (gearingProfile.Transmission.NumberOfGears.HasValue)
                {
                    gearingProfile.SelectedNumberOfGears = Convert.ToInt32(gearingProfile.Transmission.NumberOfGears);
                }

                // When HP is null the extension text is left unset.
                if (gearingProfile.USHorsePower.HP != null)
                {
                    m_CurrentProfile.HPExtention = gearingProfile.USHorsePower.HP.Extension.ToString();
                }

                m_CurrentProfile.IsDirectDriveSpec = gearingProfile.IsDirectDriveSpec;
            }
            catch (Exception exc)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->GetProfileElements(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// Tests one rule column (dbData) against one profile value (profileData), both already
        /// split into tokens. A single empty or 'ANY' rule token matches anything; equal token
        /// counts match when every token is equal; three rule tokens against one value form an
        /// operator test with the number at index 1, or an inclusive range 'low - high'; two rule
        /// tokens form an operator and a number tested against one, two or three profile tokens.
        /// After the equal-count test, later tests can only turn the result true, never back to
        /// false.
        /// </summary>
        private bool EvaluateConditions(string[] dbData, string[] profileData)
        {
            bool bReturn = false;
            string[] local_dbData = dbData;
            string[] local_profileData = profileData;

            try
            {
                //trim all whitespace
                for (int nCounter = 0; nCounter < local_dbData.Length; nCounter++)
                {
                    local_dbData[nCounter] = dbData[nCounter].Trim();
                }

                for (int nCounter = 0; nCounter < local_profileData.Length; nCounter++)
                {
                    local_profileData[nCounter] = profileData[nCounter].Trim();
                }

                if (local_dbData.Length == 1)
                {
                    if (local_dbData[0] == string.Empty || local_dbData[0] == "ANY")
                    {
                        return true;
                    }
                }

                // Example: rule ['<','80000'] against ['Under','80000'] has equal length but
                // different first tokens, so this loop gives false; the 'Under' test further down
                // then turns it true.
                if (local_profileData.Length == local_dbData.Length)
                {
                    for (int cntr = 0; cntr < local_profileData.Length; cntr++)
                    {
                        if (local_profileData[cntr] == local_dbData[cntr])
                        {
                            bReturn = true;
                        }
                        else
                        {
                            bReturn = false;
                            break;
                        }
                    }
                }

                if (local_dbData.Length == 3 && local_profileData.Length == 1)
                {
                    if (local_dbData[0] == ">")
                    {
                        if (int.Parse(local_profileData[0]) > int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }
                    else if (local_dbData[0] == ">=")
                    {
                        if (int.Parse(local_profileData[0]) >= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }
                    else if (local_dbData[0] == "<=")
                    {
                        if (int.Parse(local_profileData[0]) <= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }
                    else if (local_dbData[0] == "<")
                    {
                        if (int.Parse(local_profileData[0]) < int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }

                    // Range form: a rule '1200 - 1400' split on spaces gives ['1200','-','1400'];
                    // a value of 1300 matches, and so do 1200 and 1400 since both ends are
                    // inclusive.
                    if (local_dbData[1] == "-")
                    {
                        if (int.Parse(local_profileData[0]) >= int.Parse(local_dbData[0]) && int.Parse(local_profileData[0]) <= int.Parse(local_dbData[2]))
                            bReturn = true;
                    }
                }
                else if (local_dbData.Length == 2)
                {
                    // Three profile tokens match when either the first or the third is past the
                    // bound, e.g. rule ['<','1500'] against ['1200','-','1600'] matches through
                    // 1200.
                    if (local_profileData.Length == 3)
                    {
                        if (local_dbData[0] == "<")
                        {
                            if (int.Parse(local_profileData[0]) < int.Parse(local_dbData[1]) || int.Parse(local_profileData[2]) < int.Parse(local_dbData[1]))
                            {
                                bReturn = true;
                            }
                        }
                        if (local_dbData[0] == ">")
                        {
                            if (int.Parse(local_profileData[0]) > int.Parse(local_dbData[1]) || int.Parse(local_profileData[2]) > int.Parse(local_dbData[1]))
                            {
                                bReturn = true;
                            }
                        }
                    }
                    else if (local_profileData.Length == 2)
                    {
                        // 'Under' and 'Over' words in the profile pair with '<' and '>' rules and
                        // compare inclusively: 'Under 80000' satisfies '< 80000'.
                        if (local_profileData[0] == "Under" && local_dbData[0] == "<" && int.Parse(local_profileData[1]) <= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_profileData[0] == "Over" && local_dbData[0] == ">" && int.Parse(local_profileData[1]) >= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        // Identical operators on both sides also match when the numbers are equal,
                        // or for '>' and '<' when the profile number is on the inclusive side of
                        // the bound.
                        if (local_profileData[0] == local_dbData[0] && int.Parse(local_profileData[1]) == int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_profileData[0] == local_dbData[0] && local_dbData[0] == ">" && int.Parse(local_profileData[1]) >= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_profileData[0] == local_dbData[0] && local_dbData[0] == "<" && int.Parse(local_profileData[1]) <= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }
                    else if (local_profileData.Length == 1)
                    {
                        // Single numbers: '<' and '>' are strict, '<=', '>=' and '==' work as in
                        // C#; an operator not listed leaves the result as it was.
                        if (local_dbData[0] == "<" && int.Parse(local_profileData[0]) < int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_dbData[0] == ">" && int.Parse(local_profileData[0]) > int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_dbData[0] == "==" && int.Parse(local_profileData[0]) == int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_dbData[0] == "<=" && int.Parse(local_profileData[0]) <= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }

                        if (local_dbData[0] == ">=" && int.Parse(local_profileData[0]) >= int.Parse(local_dbData[1]))
                        {
                            bReturn = true;
                        }
                    }
                }
                return bReturn;
            }
            catch (Exception exc)
            {
                // A token that int.Parse rejects ends up here; the result is whatever had been
                // decided before the failing parse, which can already be true from the equal-token
                // test.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GearingRuleCheck->EvaluateConditions(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return bReturn;
            }
        }
        /// <summary>
        /// Finds the first rule row, in dbId order, that fits the model, and loads its limits and
        /// RPM bands into a fresh m_CurrentProfile. The table comes from engine and emission, or
        /// the shared SchoolBus_Gearing table for bus applications. A topGearRatio of -1 turns off
        /// the top-gear test. Returns Success with tempId -1 when no row fits,
        /// Error_Failed_Access_Sysstem_Database when the query throws, and Error_Invalid_Profile
        /// when reading a row throws.
        /// </summary>
        public GearingManager.GearingErrorCode GetProfileId(USGearingProfileModel gearingProfile, int topGearRatio, int startability, out int tempId, out string msg)
        {
            msg = string.Empty;
            SqlCeDataReader gearingDataReader;

            GearingManager.GearingErrorCode returnCode = GearingManager.GearingErrorCode.Success;
            bool flagReturn;

            string tableName = string.Empty;
            string tempCheckPoint = string.Empty;
            tempId = -1;

            // Every lookup starts from the model alone; a profile built by the caller beforehand
            // is replaced here.
            m_CurrentProfile = new CurrentProfile();

            GetProfileElements(gearingProfile);

            // An engine and emission pair not listed below leaves tableName empty, so the non-bus
            // query text names no table.
            if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isx15.ToString() || m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.SmartAdvantage_ISX15.ToString())
            {
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2013.ToString())
                {
                    tableName = "ISX15_Gearing";
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2017.ToString())
                {
                    tableName = "ISX15_Gearing"; //MPG Project
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA04.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.EPA07.ToString())
                {
                    tableName = "ISX15_EPA_04_07_Gearing";
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro4.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString())
                {
                    tableName = "ISX15_Euro_04_05_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Efficiency.ToString())
            {
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2020.ToString())
                {
                    tableName = "X15_Eff_2020_Series_Gearing";
                }
                else
                {
                    tableName = "X15_Efficiency_Series_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Efficiency_EX.ToString())
            {
                tableName = "X15_Eff_2020_Series_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Performace.ToString())
            {
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2020.ToString())
                {
                    tableName = "X15_Perf_2020_Series_Gearing";
                }
                else
                {
                    tableName = "X15_Performance_Series_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_SmartAdvantage.ToString())
            {
                tableName = "X15_Efficiency_Series_Gearing"; //SPECMGRVS-187
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isx12.ToString() || m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.SmartAdvantage_ISX12.ToString())
            {
                tableName = "ISX12_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isx12G.ToString())
            {
                tableName = "ISX12G_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isb10_13.ToString())
            {
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2013.ToString())
                {
                    tableName = "ISB_Gearing";
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro6.ToString()) //Sprint - SPECMGRVS-187
                {
                    tableName = "ISB_Euro_5_6_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.IsbG.ToString())
            {
                tableName = "ISBG_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Ism.ToString())
            {
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA04.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.EPA07.ToString())
                {
                    tableName = "ISM_EPA_4_7_Gearing";
                }
                else if (m_CurrentProfile.EPA == USEmission.USEmissionType.Euro4.ToString() || m_CurrentProfile.EPA == USEmission.USEmissionType.Euro5.ToString())
                {
                    tableName = "ISM_Euro_4_5_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.IslG.ToString())
            {
                tableName = "ISLG_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isl10_13.ToString())
            {
                tableName = "ISL_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.Isv.ToString())
            {
                tableName = "ISV5_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.L9.ToString())
            {
                tableName = "L9_2017_Gearing"; //"465004" MPG Project
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.B67.ToString())
            {
                tableName = "B67_2017_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X12.ToString() || m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X12_SmartAdvantage.ToString())
            {
                //SPECMANAGER - 1251: separate table for 2020 X12
                if (m_CurrentProfile.EPA == USEmission.USEmissionType.EPA2020.ToString())
                {
                    tableName = "X12_2020_Gearing";
                }
                else
                {
                    tableName = "X12_2017_Gearing";
                }
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.ISX12N.ToString())
            {
                tableName = "ISX12N_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.L9N.ToString())
            {
                tableName = "L9N_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.B67N.ToString())
            {
                tableName = "B67N_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Productivity.ToString())
            {
                tableName = "X15_Productivity_2020_Series_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware.ToString())
            {
                //SPECMANAGER - 1512: productivity 2020 table
                tableName = "X15_Productivity_2020_Series_Gearing";
            }
            else if (m_CurrentProfile.CurrentEngine == USEngines.USEnginesType.X15_Productivity_Performance_Hardware.ToString())
            {
                //SPECMANAGER - 1512: productivity 2020 table
                tableName = "X15_Productivity_2020_Series_Gearing";
            }

            string[] weightCheckString;
            string[] torqueCheckString;
            string[] hpCheckString;

            try
            {
                bool flagBus = false; //CCN PR432798
                string applicationName = string.Empty;
                // Bus applications ignore the engine table: rows come from SchoolBus_Gearing
                // filtered by engine class, gearing class and application name, without the 'ANY'
                // gearing-class rows of the normal query. CheckApplication also rewrites ISB Euro
                // classes before the class goes into the query.
                flagBus = CheckApplication(gearingProfile, out applicationName);
                try
                {
                    if (flagBus)//CCN PR432798
                    {
                        string _x15HighEfficiencyEngine = string.Empty;
                        // For B67 the query uses the X12_2020 class name, with '_Automatic'
                        // appended when the B67 class name contains 'Automatic'.
                        if (m_CurrentProfile.CurrentEngine == ProfileManagement.EngineType.B67.ToString())
                        {
                            _x15HighEfficiencyEngine = ProfileManagement.GearingEngineClass.X12_2020.ToString();
                            if (m_CurrentProfile.GearingEngineClass.Contains("Automatic"))
                            {
                                _x15HighEfficiencyEngine += "_Automatic";
                            }

                            gearingDataReader = m_DatabaseLoader.ExecuteReader("SELECT * FROM SchoolBus_Gearing  WHERE Gearing_Engine_Class = '" + _x15HighEfficiencyEngine + "' " + "AND Gearing_Class = '" + m_CurrentProfile.GearingClass + "' AND Application_Name = '" + applicationName + "' ORDER BY dbId");
                        }
                        else
                        {
                            gearingDataReader = m_DatabaseLoader.ExecuteReader("SELECT * FROM SchoolBus_Gearing  WHERE Gearing_Engine_Class = '" + m_CurrentProfile.GearingEngineClass + "' " + "AND Gearing_Class = '" + m_CurrentProfile.GearingClass + "' AND Application_Name = '" + applicationName + "' ORDER BY dbId");
                        }
                    }
                    else
                    {
                        // Rows whose Gearing_Class is 'ANY' come back alongside exact matches;
                        // since all are ordered by dbId, whichever comes first and passes every
                        // test wins.
                        gearingDataReader = m_DatabaseLoader.ExecuteReader("SELECT * FROM " + tableName + " WHERE Gearing_Engine_Class = '" + m_CurrentProfile.GearingEngineClass + "' AND ( Gearing_Class = '" + m_CurrentProfile.GearingClass + "' OR Gearing_Class = 'ANY' )  ORDER BY dbId");//CCN PR459668
                    }
                }
                catch (Exception readerEx)
                {
                    msg = readerEx.Message;
                    return GearingManager.GearingErrorCode.Error_Failed_Access_Sysstem_Database;
                }

                if (returnCode != GearingManager.GearingErrorCode.Success)
                {
                    return returnCode;
                }

                // A null reader skips matching, and the method still reports Success with tempId
                // -1.
                if (gearingDataReader != null)
                {
                    // Columns are read by position: 2 weight, 3 off-road (RoadClassD), 4
                    // on-highway (RoadClassA), 5 torque, 6 horsepower, 7 cruise speed, 8 gauge, 9
                    // top gear ratio. Each failed test moves on to the next row with continue.
                    while (gearingDataReader.Read())
                    {
                        tempId = int.Parse(gearingDataReader["dbid"].ToString());
                        tempId = -1;

                        // Weight rules may be comma-separated like '<,80000' or space-separated
                        // like '50000 - 80000', so the delimiter is chosen from the text.
                        if (gearingDataReader.GetString(2).Contains(","))
                        {
                            weightCheckString = gearingDataReader.GetString(2).Split(',');
                        }
                        else
                        {
                            weightCheckString = gearingDataReader.GetString(2).Split(' ');
                        }

                        if (EvaluateConditions(weightCheckString, m_CurrentProfile.Weight))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        // Only a two-token '>' weight rule records its number for the A17 comment.
                        if (weightCheckString.Length == 2 && weightCheckString[0].Contains(">"))
                        {
                            m_DatabaseWeightValue = int.Parse(weightCheckString[1].Trim());
                        }

                        if (EvaluateConditions(gearingDataReader.GetString(3).Split(','),
                                              m_CurrentProfile.Offroad))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        if (EvaluateConditions(gearingDataReader.GetString(4).Split(','),
                                                  m_CurrentProfile.OnHighway))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        if (gearingDataReader.GetString(5).Contains(","))
                        {
                            torqueCheckString = gearingDataReader.GetString(5).Split(',');
                        }
                        else
                        {
                            torqueCheckString = gearingDataReader.GetString(5).Split(' ');
                        }

                        if (EvaluateConditions(torqueCheckString, m_CurrentProfile.Torque))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        // Horsepower rules containing '-' are ranges split on spaces into three
                        // tokens; others are comma-separated operator forms.
                        if (gearingDataReader.GetString(6).Contains("-"))
                        {
                            hpCheckString = gearingDataReader.GetString(6).Split(' ');
                        }
                        else
                        {
                            hpCheckString = gearingDataReader.GetString(6).Split(',');
                        }

                        if (EvaluateConditions(hpCheckString, m_CurrentProfile.HorsePower))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        // Speed and gauge profile values are split on commas, so they normally
                        // stay one token and are matched by equality or by an operator rule.
                        if (EvaluateConditions(gearingDataReader.GetString(7).Split(','),
                                               m_CurrentProfile.Speed.ToString().Split(',')))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        if (EvaluateConditions(gearingDataReader.GetString(8).Split(','),
                                               m_CurrentProfile.GaugeString.ToString().Split(',')))
                        {
                            flagReturn = true;
                        }
                        else
                        {
                            flagReturn = false;
                            continue;
                        }

                        // With -1 the row's top-gear column is stored as it is and not tested;
                        // otherwise the given ratio must satisfy it.
                        if (topGearRatio == -1)
                        {
                            m_CurrentProfile.TopGearRatio = gearingDataReader.GetString(9).Split(',');
                        }
                        else
                        {
                            m_CurrentProfile.TopGearRatio = topGearRatio.ToString().Split(' ');

                            if (EvaluateConditions(gearingDataReader.GetString(9).Split(','), m_CurrentProfile.TopGearRatio))
                            {
                                flagReturn = true;
                            }
                            else
                            {
                                flagReturn = false;
                                continue;
                            }
                        }

                        // The general comment of the matching row is what makes
                        // GetAssessmentMessageKey and the recommendation text produce a single
                        // comment.
                        m_CurrentProfile.GeneralComments = gearingDataReader["General_Comment"].ToString();

                        // Check point text other than 'INT', '65_INT' or 'START' leaves None,
                        // which sends GetRecommendations down the intended-range path and makes
                        // GetEquipmentRecommendation use its fixed speed.
                        tempCheckPoint = gearingDataReader["Check_Point"].ToString().Trim();
                        m_CurrentProfile.CheckPoint = GearingManager.GearingCheckPoint.None;
                        if (tempCheckPoint == "INT")
                        {
                            m_CurrentProfile.CheckPoint = GearingManager.GearingCheckPoint.Intended;
                        }
                        else if (tempCheckPoint == "65_INT")
                        {
                            m_CurrentProfile.CheckPoint = GearingManager.GearingCheckPoint.SixtyFive_Intended;
                        }
                        else if (tempCheckPoint == "START")
                        {
                            m_CurrentProfile.CheckPoint = GearingManager.GearingCheckPoint.Start;
                        }

                        if (flagReturn)
                        {
                            // Each column is split on commas into the layout that
                            // ExtractMessageKeys and the limit tests expect: threshold at index 1,
                            // message keys from index 2 on.
                            tempId = int.Parse(gearingDataReader["dbid"].ToString());
                            m_CurrentProfile.HardLowLimit = gearingDataReader["Hard_Low_Limit"].ToString().Split(',');
                            m_CurrentProfile.HardHighLimit = gearingDataReader["Hard_High_Limit"].ToString().Split(',');
                            m_CurrentProfile.SoftLowLimit = gearingDataReader["Soft_Low_Limit"].ToString().Split(',');
                            m_CurrentProfile.SoftHighLimit = gearingDataReader["Soft_High_Limit"].ToString().Split(',');
                            m_CurrentProfile.SmartAdvantage = gearingDataReader["Max_Fuel_RPM"].ToString().Split(',');
                            m_CurrentProfile.MaxFuel = gearingDataReader["Max_Fuel_RPM"].ToString().Split(',');
                            m_CurrentProfile.Fuel = gearingDataReader["Fuel_RPM"].ToString().Split(',');
                            m_CurrentProfile.Balanace = gearingDataReader["Balance_RPM"].ToString().Split(',');
                            m_CurrentProfile.Performance = gearingDataReader["Performance_RPM"].ToString().Split(',');
                            m_CurrentProfile.Startability = gearingDataReader["Startability"].ToString().Split(','); // smart add 466262

                            // Recommendation takes the column for the check point or gauge:
                            // Startability for START rows, else the band named by the gauge text
                            // from ProfileManager's resources, where Balance and Performance need
                            // at least three fields. The loop ends at the first fully matching row
                            // in every case, and a band with too few fields leaves Recommendation
                            // unset, so the dbid overload skips the intended-range line.
                            if (m_CurrentProfile.CheckPoint == GearingManager.GearingCheckPoint.Start)
                            {
                                m_CurrentProfile.Recommendation = gearingDataReader["Startability"].ToString().Split(',');
                                m_CurrentProfile.MaxFuel = gearingDataReader["Max_Fuel_RPM"].ToString().Split(',');
                                break;
                            }
                            else if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("MaxFuelEconomy"))
                            {
                                if (m_CurrentProfile.MaxFuel.Length == 0)
                                {
                                    break;
                                }

                                m_CurrentProfile.Recommendation = gearingDataReader["Max_Fuel_RPM"].ToString().Split(',');
                                break;
                            }
                            else if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("FuelEconomy"))
                            {
                                if (m_CurrentProfile.Fuel.Length == 0)
                                {
                                    break;
                                }

                                m_CurrentProfile.Recommendation = gearingDataReader["Fuel_RPM"].ToString().Split(',');
                                break;
                            }
                            else if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("Balance"))
                            {
                                if (m_CurrentProfile.Balanace.Length < 3)
                                {
                                    break;
                                }

                                m_CurrentProfile.Recommendation = gearingDataReader["Balance_RPM"].ToString().Split(',');
                                break;
                            }
                            else if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("Performance"))
                            {
                                if (m_CurrentProfile.Performance.Length < 3)
                                {
                                    break;
                                }

                                m_CurrentProfile.Recommendation = gearingDataReader["Performance_RPM"].ToString().Split(',');
                                break;
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "GearingRuleCheck->GetProfileId(): caught an error: " + exc.Message + exc.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return GearingManager.GearingErrorCode.Error_Invalid_Profile;
            }

            if (gearingDataReader != null)
            {
                gearingDataReader.Close();
            }

            return GearingManager.GearingErrorCode.Success;
        }

        /// <summary>
        /// Reports whether the application is a school bus, motor coach, transit or shuttle bus,
        /// and gives the Application_Name used in SchoolBus_Gearing, with 'Transit_ShuttleBus'
        /// covering both transit and shuttle. For those bus types it also moves the ISB Euro 5/6
        /// classes, plain and torque-converter, to the matching ISB_10_13 classes in
        /// m_CurrentProfile. Non-bus applications return false with an empty name.
        /// </summary>
        private bool CheckApplication(USGearingProfileModel gearingProfile, out string appliactionName)
        {
            appliactionName = string.Empty;
            var busApplication = gearingProfile.ApplicationModel.Application;
            bool isBus = false;
            if (busApplication.Type == USApplication.USApplicationType.US_SchoolBus)
            {
                appliactionName = "SchoolBus";
                isBus = true;
            }
            else if (busApplication.Type == USApplication.USApplicationType.US_MotorCoach)
            {
                appliactionName = "MotorCoach";
                isBus = true;
            }
            else if (busApplication.Type == USApplication.USApplicationType.US_TransitBus || busApplication.Type == USApplication.USApplicationType.US_ShuttleBus)
            {
                appliactionName = "Transit_ShuttleBus";
                isBus = true;
            }

            if (busApplication.Type == USApplication.USApplicationType.US_TransitBus || busApplication.Type == USApplication.USApplicationType.US_ShuttleBus || busApplication.Type == USApplication.USApplicationType.US_SchoolBus || busApplication.Type == USApplication.USApplicationType.US_MotorCoach)
            {
                if (m_CurrentProfile.GearingEngineClass == ProfileManagement.GearingEngineClass.ISB_Euro_05_06.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13.ToString();
                }
                else if (m_CurrentProfile.GearingEngineClass == ProfileManagement.GearingEngineClass.ISB_Euro_05_06_TCAMT.ToString())
                {
                    m_CurrentProfile.GearingEngineClass = ProfileManagement.GearingEngineClass.ISB_10_13_TCAMT.ToString();
                }
            }

            return isBus;
        }

        /// <summary>
        /// Computes the optimum range for one piece of equipment (axle, tire or transmission) from
        /// the other two values in the calculation answer, using the RPM band of the user's gauge
        /// from the matched row. Each bound is usMaxFuelRPM times the band RPM divided by speed
        /// times both comparison values, rounded to 3 decimals for axle and transmission and to
        /// whole numbers for tires. Returns false when speed or either comparison value is zero,
        /// and for LNH classes when no range could be built; throws for an unknown equipment type.
        /// </summary>
        public bool GetEquipmentRecommendation(Torlalor.LorvoRix.PowerSpec.ProfileManagement.GearingProfile gearingProfile,
                                               EquipmentType equipmentType, CalculationAnswerStructure calculationAnswer, out OptimumValuesStructure optimumVals, out string msg)
        {
            double comparisonValue1;
            double comparisonValue2;
            double intendedCruiseSpeed = 0;
            short resultMul1 = 0;
            short resultMul2 = 0;
            optimumVals = new OptimumValuesStructure();

            double cruiseSpeed = calculationAnswer.Speed;
            double topGearRatio = calculationAnswer.TopGearRatio;
            double axleRatio = calculationAnswer.AxleRatio;
            double tireSize = calculationAnswer.TireSize;
            short roundOfValue;
            String selectedEquipment = "";
            // Starting torque comes from the engine type through GearingCalculator and is used
            // only in the transmission startability figure.
            int startingTorqueEngine = GearingCalculator.Calculator.GetStartingTorque(((ProfileManagement.EngineProfile)gearingProfile).EngineType);
            // Both constants switch with the display units; maximumFtLbs also stands in for the
            // speed when the check point is not an intended one.
            int maximumFtLbs = GearingManager.DisplayEnglishUnits == true ? 65 : 104;
            int usMaxFuelRPM = GearingManager.DisplayEnglishUnits == true ? 60 : 96;

            // Intended and 65-intended check points use the calculated cruise speed; START and
            // None use maximumFtLbs in its place.
            if (m_CurrentProfile.CheckPoint
                == GearingManager.GearingCheckPoint.SixtyFive_Intended ||
                m_CurrentProfile.CheckPoint ==
                GearingManager.GearingCheckPoint.Intended)
            {
                intendedCruiseSpeed = cruiseSpeed;
            }
            else
            {
                intendedCruiseSpeed = maximumFtLbs;
            }
            roundOfValue = 0;
            msg = "";
            switch (equipmentType)
            {
                // Axle optimum divides by top gear ratio and tire size, tire optimum by top gear
                // and axle ratio, transmission optimum by tire size and axle ratio.
                case EquipmentType.Axle:
                    comparisonValue1 = topGearRatio;
                    comparisonValue2 = tireSize;
                    roundOfValue = 3;
                    selectedEquipment = GearingManager.ResourceManager.GetString("SELECT_AXLE_STRING");
                    break;

                case EquipmentType.Tire:
                    comparisonValue1 = topGearRatio;
                    comparisonValue2 = axleRatio;
                    string enableFlag = GearingManager.ResourceManager.GetString("REVPM");
                    roundOfValue = 0;
                    selectedEquipment = GearingManager.ResourceManager.GetString("SELECT_TIRE_STRING");
                    break;

                case EquipmentType.Trans:
                    comparisonValue1 = tireSize;
                    comparisonValue2 = axleRatio;
                    roundOfValue = 3;
                    selectedEquipment = gearingProfile.GearingClass == PowerSpec.ProfileManagement.GearingCategory.LNH ? GearingManager.ResourceManager.GetString("SELECT_TRANS_LNH") : GearingManager.ResourceManager.GetString("SELECT_TRANS_HVH");
                    break;


                default:
                    throw new Exception("Invalid Equipment Selection");
            }
            if (cruiseSpeed != 0 && comparisonValue1 != 0 && comparisonValue2 != 0)
            {
                // The gauge picks the band: max fuel economy uses MaxFuel, Balance uses the
                // balance band, and any other gauge text uses the Performance band. Fields 0 and 1
                // must both parse as short, or no range is set.
                if (m_CurrentProfile.SoftLowLimit != null)
                {
                    Boolean returnCode;
                    if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("MaxFuelEconomy"))
                    {
                        returnCode = short.TryParse(m_CurrentProfile.MaxFuel[0].Trim(), out resultMul1);
                        if (returnCode)
                        {
                            returnCode = short.TryParse(m_CurrentProfile.MaxFuel[1].Trim(), out resultMul2);
                        }
                    }
                    else if (m_CurrentProfile.GaugeString == ProfileManagement.ProfileManager.ResourceManager.GetString("Balance"))
                    {
                        returnCode = short.TryParse(m_CurrentProfile.Balanace[0].Trim(), out resultMul1);
                        if (returnCode)
                        {
                            returnCode = short.TryParse(m_CurrentProfile.Balanace[1].Trim(), out resultMul2);
                        }
                    }
                    else
                    {
                        returnCode = short.TryParse(m_CurrentProfile.Performance[0].Trim(), out resultMul1);
                        if (returnCode)
                        {
                            returnCode = short.TryParse(m_CurrentProfile.Performance[1].Trim(), out resultMul2);
                        }
                    }

                    if (returnCode)
                    {
                        // Example: English units, intended check point, cruise 62, top gear 1.0,
                        // tire 500 and a band of 1200 to 1400 for an axle: 60 × 1200 / (62 × 1.0 ×
                        // 500) = 72000 / 31000 ≈ 2.3226, rounded to 2.323; the maximum is 84000 /
                        // 31000 ≈ 2.7097, rounded to 2.71, giving '2.323 - 2.71'.
                        optimumVals.OptimumMinimum = Math.Round((usMaxFuelRPM * resultMul1) / (intendedCruiseSpeed * comparisonValue1 * comparisonValue2), roundOfValue);
                        optimumVals.OptimumMaximum = Math.Round((usMaxFuelRPM * resultMul2) / (intendedCruiseSpeed * comparisonValue1 * comparisonValue2), roundOfValue);
                        optimumVals.OptimumRange = optimumVals.OptimumMinimum.ToString() + " - " + optimumVals.OptimumMaximum.ToString();
                    }
                }

                // LNH classes return right after building the range text and skip the startability
                // and extra texts below.
                if (m_CurrentProfile.GearingClass == ProfileManagement.GearingCategory.LNH.ToString())
                {
                    if (!string.IsNullOrEmpty(optimumVals.OptimumRange))
                    {
                        optimumVals.OptimumString = string.Format(GearingManager.ResourceManager.GetString("Optimum_MasterText1"), selectedEquipment, optimumVals.OptimumRange);
                        return true;
                    }

                    optimumVals.OptimumString = "";
                    return false;
                }

                if (equipmentType == EquipmentType.Trans)
                {
                    // Index 1 of Startability is parsed without a guard, so a short or non-numeric
                    // column throws out of this method. Example: weight 40 becomes 40000; with 18
                    // at index 1, multiplier 10.7, starting torque 1500, tire 500 and axle 3.5 the
                    // result is 18 × 10.7 × 40000 / (1500 × 500 × 3.5) = 7704000 / 2625000 ≈
                    // 2.935.
                    double weightInKGs = calculationAnswer.Weight * 1000;
                    short rimPull = (short)int.Parse(m_CurrentProfile.Startability[1]);
                    double multiplyNumber = GearingManager.DisplayEnglishUnits ? 10.7 : 19.873;
                    optimumVals.OptimumStartability = Math.Round((rimPull * multiplyNumber * weightInKGs) / (startingTorqueEngine * comparisonValue1 * comparisonValue2), roundOfValue);
                    optimumVals.OptimumString = GearingManager.ResourceManager.GetString("Optimum_MasterText_Trans");
                    optimumVals.OptimumString = string.Format(optimumVals.OptimumString, selectedEquipment, optimumVals.OptimumStartability, optimumVals.OptimumRange);
                }
                else
                {
                    // Axle and tire results for non-LNH classes join the range text with a second
                    // resource text and return true even when the range is empty.
                    optimumVals.OptimumString = string.Format(GearingManager.ResourceManager.GetString("Optimum_MasterText1"), selectedEquipment, optimumVals.OptimumRange);
                    optimumVals.OptimumString += GearingManager.ResourceManager.GetString("Optimum_MasterText3");
                }

                optimumVals.OptimumMinimum = Math.Round(optimumVals.OptimumMinimum, roundOfValue);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the minimum startability from index 1 of the matched row's Startability column, so
        /// a column whose second field is 18 gives 18, and mirrors it into MinimumStartability. A
        /// null or one-field column returns 0 and leaves MinimumStartability unchanged; a
        /// non-numeric field is logged and also returns 0.
        /// </summary>
        private int GetStartabilityValue()
        {
            int value = 0;
            try
            {
                if (m_CurrentProfile.Startability != null && m_CurrentProfile.Startability.Length > 1)
                {
                    value = int.Parse(m_CurrentProfile.Startability[1].Trim());
                    MinimumStartability = value.ToString();
                }
            }
            catch (Exception exc)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, exc, exc.StackTrace);
            }
            return value;
        }
    }
}
