/*
 * Produces display-ready trip report values. For one trip parameter it returns a localized name, a
 * value formatted to a fixed number of decimals, and a unit label chosen for English or metric
 * display. Plain parameters are read from a per-trip dictionary. Parameters listed as calculated
 * are built as a space-separated postfix formula and evaluated by ReversePolishNotationCalculator,
 * whose '@id' tokens resolve against the dictionary last handed to GetTripValue.
 * GetTripParameterValueForTripData sums a parameter over several trips and feeds dependency totals
 * to the array overload of GetCalculatedValue. The dictionary and engine flags are instance state
 * written by GetTripValue and read by the other methods, so GetTripValue must run first for the
 * dictionary-based path.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Contains all the logic to calculate the trip parameter in the selected unit.
    /// After calculation the value are returned back to the calling function.
    /// </summary>
    public class TripDataCalculator
    {
        /// <summary>
        /// Contains a list of all the calculated trip parameter names. 
        /// </summary>
        private List<SystemName> m_CalculatedTripLNameist = new List<SystemName>();
        /// <summary>
        /// Trip parameters of the trip being evaluated, keyed by SystemName and set by
        /// GetTripValue. ReversePolishNotationCalculator resolves every '@' token from this field
        /// rather than from an argument, so it must be set before any formula that names parameters
        /// is evaluated.
        /// </summary>
        private Dictionary<SystemName, TripStructure> m_TripDictionary;
        /// <summary>
        /// Gas engine flag. GetTripValue sets it per call and GetTripParameterValueForTripData sets
        /// it per trip. GetCalculatedValue reads it to choose the '_E' fuel fields and the gas
        /// economy and volume labels.
        /// </summary>
        private bool m_IsGasEngine;
        /// <summary>
        /// Core2 flag, assigned per call by GetTripValue and per trip from the ECM id in
        /// GetTripParameterValueForTripData.
        /// </summary>
        private bool m_IsCore2;
        /// <summary>
        /// Read once in the constructor, so every label this instance produces follows the display
        /// setting in force when it was created.
        /// </summary>
        private bool m_IsEnglish;
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Instantiation of TripDataCalculator Object
        /// </summary>
        public TripDataCalculator()
        {
            // Store all the information related to the calculated parameter present in the ECM in the temporary list
            foreach (SystemName sysName in ReportManager.Instance.CalculatedTripParameterList)
            {
                // The names are copied into a list owned by this instance. A parameter added to
                // ReportManager's list afterwards is not treated as calculated by GetTripValue,
                // which checks this copy.
                m_CalculatedTripLNameist.Add(sysName);
            }

            // Check if the User has selected the English Units for Display

            m_IsEnglish = ReportManager.Instance.DisplayEnglishUnits;
            m_ResourceManager = ReportManager.Instance.ResourceFile;
        }

        /// <summary>
        /// Method will check the name of the system parameter and if it is a Normal parameter the value will be returned back
        /// if the requested parameter is a calculated parameter then the flow will be directed to the specific calculator of that parameter
        /// </summary>
        /// <param name="tripDictioanry">Dictionary of the specific trip</param>
        /// <param name="sysName">Name of the Parameter</param>
        /// <param name="tripValue">Calculated and converted Value</param>
        /// <param name="isGas">Gas engine or not</param>
        /// <param name="isCore2">Core2 or not</param>
        /// <returns>Empty string</returns>
        public string GetTripValue(Dictionary<SystemName, TripStructure> tripDictioanry, SystemName sysName,bool isGas,bool isCore2, out TripValue tripValue)
        {
            TripStructure trip;
            string parameter = string.Empty;
            // storing the trip values for converting from metric to English or English to metric 
            tripValue = new TripValue();
            // Stored on the instance because GetCalculatedValue, reached below for calculated
            // parameters, reads these flags instead of taking them as arguments.
            m_IsGasEngine = isGas;
            m_IsCore2 = isCore2;

            // Everything that reads trip data runs inside this try, so a failing lookup or
            // conversion produces a log entry and an empty result instead of an exception for the
            // report code.
            try
            {
                // Must be stored before any evaluation: both the plain branch and
                // GetCalculatedValue build '@id' formulas that ReversePolishNotationCalculator
                // looks up in this field.
                m_TripDictionary = tripDictioanry;
                if (m_IsGasEngine)
                {
                    // On gas engines a name may map to a gas-specific counterpart. When the
                    // mapping has an entry, sysName itself is replaced, so the calculated-list
                    // check, the dictionary lookup, the 'Time' and 'AFT' tests and the
                    // localization key below all use the mapped name.
                    if (ReportManager.Instance.EngineToGasTripParameterMappingList.ContainsKey(sysName))
                    {
                        ReportManager.Instance.EngineToGasTripParameterMappingList.TryGetValue(sysName, out sysName);
                    }
                }
                 
                // Check if the parameter need conversions or not

                if (!m_CalculatedTripLNameist.Contains(sysName))
                {
                    
                    // Check if the parameter needs a convertion from metric to english or english to metric
                    // If conversion is there then will return the value in the selected unit
                    // Else will return the value which was received

                    m_TripDictionary.TryGetValue(sysName, out trip);

                    // A plain value still goes through the calculator as a one-token formula made
                    // of '@' and the enum's integer value. That token resolves to trip.Value and
                    // comes back formatted with the field's precision, so 12.36 with precision 1
                    // becomes '12.4'.
                    parameter = string.Format("@{0}", (int)trip.SystemNameId);

                    // The precision decides only the decimals of the displayed value; the unit
                    // label is chosen separately on the next line.
                    string translatedTripValue = ReversePolishNotationCalculator(parameter, trip.Precision);

                    // The label follows the display setting fixed in the constructor: English
                    // display takes the metric-to-English result, metric display the
                    // English-to-metric one. Only the UnitLabel of the conversion result is kept.
                    string name = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(trip.Units, trip.Precision).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(trip.Units, trip.Precision).UnitLabel;

                    
                    // To handle the Idle time and PTO time and for time calculations
                    if ((sysName.ToString().Contains("Time")))
                    {
                        // Setting the Unit of the Time parameter
                        name = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Hours, 0).UnitLabel;
                        // Any name containing 'Time' is re-rendered from trip.Value by
                        // ConvertDataToTime with ConvertHoursToTime. The unit label becomes
                        // whatever that call returns through name, which replaces the Hours label
                        // set just above.
                        translatedTripValue = UnitConversionManager.Instance.ConvertDataToTime(trip.Value, ConvertTimeType.ConvertHoursToTime,out name);                        
                    }

                    // To handle the OdoMeter and trip Distance
                    if ((sysName == SystemName.DIST_TRIP) || (sysName == SystemName.DIST_VHL))
                    {
                        // Setting the Unit of the OdoMeter parameter
                        name = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Miles, 0).UnitLabel;
                    }
                    // To handle the Accumulated and Trip Fuel
                    if ((sysName == SystemName.RW_FUEL || (sysName == SystemName.RW_FUEL_LATCHED)))
                    {
                        // Setting the Unit of Fuel parameter
                        name = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel;
                    }

                    // Uses the isGas argument directly. On gas engines any name containing 'AFT'
                    // or 'TI_DR' shows the text 'na' in place of a number, while keeping the unit
                    // label already chosen.
                    if (isGas)
                    {
                        if (sysName.ToString().Contains("AFT") || (sysName.ToString().Contains("TI_DR")))
                        {
                            translatedTripValue = "na";
                        }
                    }
                    
                        // returning the tip value
                        tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                    , translatedTripValue, name);
                    
                }
                else
                {
                   // Redirecting to calculate the parameter in the trip list as this is a calculated parameter 
                    GetCalculatedValue(sysName, out tripValue);
                }
            }
            catch (Exception excep)
            {
                // The message text is logged and flushed to file. The out value keeps its last
                // assignment, which is the empty TripValue unless the failure came after a result
                // was stored, and the method still returns an empty string.
                LoggingManager.Logger.Log(LoggingLevels.FAILURE, "From QueryReportData.cs: FetchReportExtractiondates caught an exception:" + excep.Message + excep.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }

            // The string return carries no data on any path; callers read the result from
            // tripValue.
            return string.Empty;
        }

        /// <summary>
        /// Method calculates the value of the params and return the value
        /// </summary>
        /// <param name="param">the parameters needed to do the calcultion(multiple parameters seperated by a space)</param>
        /// <param name="precesion">the precesion of the value that needs to be returned</param>
        /// <returns></returns>
        public string ReversePolishNotationCalculator(string param, int precesion)
        {
            // Only these four characters are operators, and a token counts as an operator only
            // when it is exactly one character long. A token such as '-5' is therefore read as a
            // number.
            char[] delimiterSigns = new char[] { '+', '-', '*', '/' };
            //split the params string into indivuals
            string[] values = param.Split(' ');

            // Holds operands and intermediate results as boxed values. The (double) unboxing casts
            // below require every pushed item to be a boxed double, including the trip values
            // pushed for '@' tokens.
            Stack<object> returnValues = new Stack<object>();
            TripStructure trip;
            // Also holds the final value. A formula made of a single operand never reaches the
            // operator code and is popped directly at the end.
            double result = 0;

            foreach (string value in values)
            {
                //Check if the its a SystemName (i.e to find ECM param)
                if (value.Contains("@"))
                {
                    // An '@' token names a trip parameter by the integer value of its SystemName.
                    // For example '@42' pushes the Value stored under the enum member whose value
                    // is 42 in m_TripDictionary. Only leading '@' characters are trimmed before
                    // the conversion.
                    SystemName name = (SystemName)Convert.ToInt32(value.TrimStart(new char[] { '@' }));
                    m_TripDictionary.TryGetValue(name, out trip);
                    returnValues.Push(trip.Value);
                    continue;
                }
                //check if the expresion (+,-,*,/) index === -1, then the val can be store as number
                if ((value.Length != 1 || value.IndexOfAny(delimiterSigns) == -1))
                {
                    // Every token that is not a single operator character is parsed as a number
                    // using the current culture.
                    returnValues.Push(Convert.ToDouble(value));
                    continue;
                }
                else
                {
                    //a valid operation should have more than two operation to complete
                    if (returnValues.Count < 2)
                    {
                        // A binary operator needs two operands on the stack. For example '100 /'
                        // fails here with a FormatException.
                        throw new FormatException();
                    }
                }
                double val2, val1;
                //Checking if the Divide operation is with O.
                val2 = (double)returnValues.Pop();
                val1 = (double)returnValues.Pop();
                if (value.Equals("+"))
                {
                    result = (val1 + val2);
                }
                else if (value.Equals("-"))
                {
                    result = (val1 - val2);
                }
                else if (value.Equals("*"))
                {
                    result = (val1 * val2);
                }
                else if (value.Equals("/"))
                {
                    // Division by zero yields 0 rather than infinity or NaN. A ratio with an empty
                    // denominator, such as a percentage of a zero trip distance, is therefore
                    // reported as 0, and in nested formulas that 0 flows on into the next
                    // operator.
                    if (val2 == 0)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (val1 / val2);
                    }

                }

                // The result replaces the two popped operands, so each operator shrinks the stack
                // by exactly one item.
                returnValues.Push(result);
            }
            // A well-formed formula leaves exactly one value on the stack. Leftover operands, as
            // in '1 2', throw a FormatException.
            if (returnValues.Count == 1)
            {
                result = (double)returnValues.Pop();
            }
            else
            {
                throw new FormatException();
            }
            

            // Fixed-point format with the requested number of decimals. For example 25 with
            // precision 1 renders as '25.0', and precision 0 rounds to a whole number. The decimal
            // separator follows the current culture.
            string sformat = string.Format("F{0}", precesion);
            return result.ToString(sformat);
        }

        /// <summary>
        /// For the Calculated Parameters the values will be calculated and returned back to the calling function
        /// </summary>
        /// <param name="sysName">Name of the Parameter</param>
        /// <param name="tripValue">Calculated Value</param>
        /// <returns>Empty string</returns>
        public string GetCalculatedValue(SystemName sysName, out TripValue tripValue)
        {
            
            string formula;
            string calculatedUnit = string.Empty;
            string calculatedValue;
            // storing the trip values for converting from metric to English or English to metric 
            string unitLabel = string.Empty;
            // Stays an empty TripValue when sysName matches none of the groups below.
            tripValue = new TripValue();

            // The groups below are separate switches and ifs rather than one chain. Each name
            // appears in at most one group, so only one of them assigns tripValue.
            switch (sysName)
            {
                case SystemName.T_PCT_DIST_CRUISE:
                case SystemName.T_PCT_DIST_RSG:
                case SystemName.T_PCT_DIST_OVERSPEED:
                case SystemName.T_PCT_DIST_GEAR_DOWN:
                case SystemName.T_PCT_DIST_TOP_GEAR:
                case SystemName.T_PCT_DIST_DRIVE:
                case SystemName.T_PCT_DIST_COAST:
                case SystemName.T_PCT_DIST_ECO:
                    {
                        //Percentage
                        unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;

                        // Distance percentages share one shape: 100 times the part distance over
                        // L_DIST_TRIP, written in postfix as '100 @part @trip / *' and shown with
                        // one decimal. With 30 in the part field and 120 in the trip field: 30/120
                        // = 0.25, then 100*0.25 = 25, shown as '25.0'.
                        switch (sysName)
                        {
                            case SystemName.T_PCT_DIST_CRUISE:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_CRUISE, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_RSG:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_RSG, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_OVERSPEED:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_OVERSPEED, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_GEAR_DOWN:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_GEAR_DOWN, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_TOP_GEAR:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_TOP_GEAR, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_DRIVE:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_DRIVE, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_COAST:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_COAST, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_DIST_ECO:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_DIST_ECO, (int)SystemName.L_DIST_TRIP);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                        }

                        break;
                    }
            }

            // This switch runs even when the distance switch above already matched; it then finds
            // no case and changes nothing.
            switch (sysName)
            {
                case SystemName.T_PCT_TIME_OVER_RPM:
                case SystemName.T_PCT_TIME_IDLE:
                case SystemName.T_PCT_TIME_GEAR_DOWN:
                case SystemName.T_PCT_TIME_TOP_GEAR:
                case SystemName.T_PCT_TIME_PTO:
                case SystemName.T_PCT_TIME_COAST:
                case SystemName.T_PCT_TIME_ECO:
                case SystemName.T_PCT_TIME_RPM_BAND_1:
                case SystemName.T_PCT_TIME_RPM_BAND_2:
                    {
                        //Percentage
                        unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;

                        // Time percentages divide by L_TIME_ENG_RUN, except the gear-down and
                        // top-gear cases, which divide by L_TIME_DRIVE. They use the same postfix
                        // shape and one decimal as the distance group.
                        switch (sysName)
                        {
                            case SystemName.T_PCT_TIME_OVER_RPM:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_OVER_RPM, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_IDLE:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_IDLE, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_GEAR_DOWN:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_GEAR_DOWN, (int)SystemName.L_TIME_DRIVE);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_TOP_GEAR:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_TOP_GEAR, (int)SystemName.L_TIME_DRIVE);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_PTO:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_PTO, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_COAST:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_COAST, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_ECO:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_ECO, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_RPM_BAND_1:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_RPM_BAND_1, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                            case SystemName.T_PCT_TIME_RPM_BAND_2:
                                formula = string.Format("100 @{0} @{1} / *", (int)SystemName.L_TIME_RPM_BAND_2, (int)SystemName.L_TIME_ENG_RUN);
                                calculatedValue = ReversePolishNotationCalculator(formula, 1);
                                tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                                break;
                        }

                        break;
                    }
            }

            // Power and speed summary parameters.
            if (sysName == SystemName.T_ENG_HP_AVG || sysName == SystemName.T_SPD_AVG || sysName == SystemName.T_SPD_AVG_NON_PTO || sysName == SystemName.T_SPD_AVG_DRIVE)
            {
                // The speed label is set for the whole group and then replaced with the
                // lower-cased localized horsepower text for T_ENG_HP_AVG only.
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel :
                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;

                switch (sysName)
                {
                    case SystemName.T_ENG_HP_AVG:
                        {
                            unitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_HorsePower").ToLower();
                            // Average power is divided by 0.746 and shown with no decimals. For
                            // example 149.2 gives 200.
                            formula = string.Format("@{0} 0.746 /", (int)SystemName.L_ENG_POWER_AVG);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG:
                        {
                            // Average speed is the stored field itself, formatted with no
                            // decimals.
                            formula = string.Format("@{0}", (int)SystemName.L_SPD_AVG);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG_NON_PTO:
                        {
                            // The placeholders reorder the arguments so drive time comes first. '1
                            // time trip pto - / /' evaluates to 1 / (time / (trip - pto)), which
                            // equals (trip - pto) / time. With trip 500, pto 100 and time 8:
                            // 500-100 = 400, 8/400 = 0.02, 1/0.02 = 50. A zero time, or trip equal
                            // to pto, ends in a division by zero and gives 0.
                            formula = string.Format("1 @{2} @{0} @{1} - / /", (int)SystemName.L_DIST_TRIP, (int)SystemName.L_DIST_PTO, (int)SystemName.L_TIME_DRIVE);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG_DRIVE:
                        {
                            // Drive speed is drive distance over drive time, shown with no
                            // decimals; a zero drive time gives 0.
                            formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_DRIVE, (int)SystemName.L_TIME_DRIVE);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                }
            }

            // Fuel economy and fuel rate parameters.
            if (sysName == SystemName.T_MPG_CRUISE || sysName == SystemName.T_MPG_TRIP || sysName == SystemName.T_MPG_RSG || sysName == SystemName.T_FUEL_RATE_IDLE ||
                sysName == SystemName.T_FUEL_RATE_PTO || sysName == SystemName.T_MPG_TOTAL || sysName == SystemName.T_MPG_DRIVE || sysName == SystemName.T_MPG_GEAR_DOWN ||
                sysName == SystemName.T_MPG_TOP_GEAR)
            {
                // The economy label is the default for the group. Gas engines switch to the gas
                // economy label, and the two fuel-rate cases below replace it again with a
                // volume-per-hour label.
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel :
                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;

                if (m_IsGasEngine)
                {
                    unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;
                }

                switch (sysName)
                {
                    case SystemName.T_MPG_CRUISE:
                        {
                            // Each economy ratio is distance over fuel, using the '_E' fuel field
                            // on gas engines, and keeps two decimals. A zero fuel value gives 0.
                            if (m_IsGasEngine)
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_CRUISE, (int)SystemName.L_FUEL_CRUISE_E);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_CRUISE, (int)SystemName.L_FUEL_CRUISE);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_TRIP:
                        {
                            // Trip economy is read from a stored economy field instead of being
                            // computed from distance and fuel.
                            if (m_IsGasEngine)
                            {
                                formula = string.Format("@{0}", (int)SystemName.L_FUEL_ECON_TRIP_E);
                            }
                            else
                            {
                                formula = string.Format("@{0}", (int)SystemName.L_FUEL_ECON_TRIP);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_RSG:
                        {
                            if (m_IsGasEngine)
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_RSG, (int)SystemName.L_FUEL_RSG_E);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_RSG, (int)SystemName.L_FUEL_RSG);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_FUEL_RATE_IDLE:
                        {
                            // The fuel-rate label is the volume unit, a slash and the localized
                            // hour text. Gas engines use the m3 unit and the '_E' idle fuel field.
                            // The rate is idle fuel over idle time with two decimals.
                            unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");

                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");

                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_FUEL_IDLE_E, (int)SystemName.L_TIME_IDLE);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_FUEL_IDLE, (int)SystemName.L_TIME_IDLE);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_FUEL_RATE_PTO:
                        {
                            // Built the same way as the idle rate, but from PTO fuel over PTO
                            // time.
                            unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");

                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");

                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_FUEL_PTO_E, (int)SystemName.L_TIME_PTO);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_FUEL_PTO, (int)SystemName.L_TIME_PTO);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    // Total economy, like trip economy, is a stored field read directly, with the
                    // gas variant on gas engines.
                    case SystemName.T_MPG_TOTAL:
                        {
                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;

                                formula = string.Format("@{0}", (int)SystemName.L_FUEL_ECON_TOTAL_E);
                            }
                            else
                            {
                                formula = string.Format("@{0}", (int)SystemName.L_FUEL_ECON_TOTAL);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_DRIVE:
                        {
                            if (m_IsGasEngine)
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_DRIVE, (int)SystemName.L_FUEL_DRIVE_E);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_DRIVE, (int)SystemName.L_FUEL_DRIVE);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_GEAR_DOWN:
                        {
                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;

                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_GEAR_DOWN, (int)SystemName.L_FUEL_GEAR_DOWN_E);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_GEAR_DOWN, (int)SystemName.L_FUEL_GEAR_DOWN);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_TOP_GEAR:
                        {
                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;

                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_TOP_GEAR, (int)SystemName.L_FUEL_TOP_GEAR_E);
                            }
                            else
                            {
                                formula = string.Format("@{0} @{1} /", (int)SystemName.L_DIST_TOP_GEAR, (int)SystemName.L_FUEL_TOP_GEAR);
                            }

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                }
            }

            // Braking counters are reported per distance. The postfix 'count dist 1000 / /' is
            // count / (dist / 1000). With 12 events over a distance of 6000: 6000/1000 = 6, then
            // 12/6 = 2. A zero distance gives 0 through the division guard.
            if (sysName == SystemName.L_CTR_BRAKING_PTO || sysName == SystemName.L_CTR_BRAKING)
            {
                calculatedUnit = "";
                // Add unit for event parameters
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel
                                : unitLabel + UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;

                switch (sysName)
                {
                    case SystemName.L_CTR_BRAKING_PTO:
                        {

                            formula = string.Format("@{0} @{1} 1000 / /", (int)SystemName.L_CTR_BRAKING_PTO, (int)SystemName.L_DIST_TRIP);

                            // The unit text is appended to the localized parameter name, which
                            // becomes the TripValue's name, while calculatedUnit leaves the unit
                            // slot empty.
                            unitLabel = CommonViewModel.GetLocalizedContent("SystemName_" + SystemName.L_CTR_BRAKING_PTO.ToString()) + unitLabel;

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);

                            tripValue = new TripValue(unitLabel
                                                    , calculatedValue, calculatedUnit);

                            break;
                        }
                    case SystemName.L_CTR_BRAKING:
                        {

                            formula = string.Format("@{0} @{1} 1000 / /", (int)SystemName.L_CTR_BRAKING, (int)SystemName.L_DIST_TRIP);

                            unitLabel = CommonViewModel.GetLocalizedContent("SystemName_" + SystemName.L_CTR_BRAKING.ToString()) + unitLabel;

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);

                            tripValue = new TripValue(unitLabel
                                                    , calculatedValue, calculatedUnit);

                            break;
                        }
                }
            }

            // As in GetTripValue, the returned string is always empty and the result travels
            // through tripValue.
            return string.Empty;
        }
         
        /// <summary>
        /// For the Calculated Parameters the values will be calculated and returned back to the calling function
        /// </summary>
        /// <param name="sysName">Name of the Parameter</param>
        /// <param name="calculatedParametersValues">Values of the parameters the calculation depends on</param>
        /// <param name="tripValue">Calculated Value</param>
        /// <returns>Empty string</returns>
        public string GetCalculatedValue(SystemName sysName, double[] calculatedParametersValues, out TripValue tripValue)
        {
            string formula;
            string calculatedUnit = string.Empty;
            string calculatedValue;
            // storing the trip values for converting from metric to English or English to metric 
            string unitLabel = string.Empty;
            // Mirrors the dictionary overload but takes already-summed dependency values instead
            // of '@' tokens. Each index is a position in the dependency list the caller used, so
            // the order of calculatedParametersValues must match the order each formula expects.
            // Too few values cause an index exception.
            tripValue = new TripValue();

            switch (sysName)
            {
                case SystemName.T_PCT_DIST_CRUISE:
                case SystemName.T_PCT_DIST_RSG:
                case SystemName.T_PCT_DIST_OVERSPEED:
                case SystemName.T_PCT_DIST_GEAR_DOWN:
                case SystemName.T_PCT_DIST_TOP_GEAR:
                case SystemName.T_PCT_DIST_DRIVE:
                case SystemName.T_PCT_DIST_COAST:
                case SystemName.T_PCT_DIST_ECO:
                    {
                        //Percentage
                        unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;


                        formula = string.Format("100 {0} {1} / *", calculatedParametersValues[0], calculatedParametersValues[1]);

                        calculatedValue = ReversePolishNotationCalculator(formula, 1);
                        tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                , calculatedValue, unitLabel);
                        
                        break;
                    }

            }

            switch (sysName)
            {
                case SystemName.T_PCT_TIME_OVER_RPM:
                    {
                        //Percentage
                        unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;

                        // Over-RPM time is measured against the second value multiplied by 3600:
                        // 100 * v0 / (v1 * 3600). For v0 = 1800 and v1 = 1: 1*3600 = 3600,
                        // 1800/3600 = 0.5, times 100 = 50, shown as '50.0'.
                        formula = string.Format("100 {0} {1} 3600 * / *", calculatedParametersValues[0], calculatedParametersValues[1]);

                        calculatedValue = ReversePolishNotationCalculator(formula, 1);
                        tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                , calculatedValue, unitLabel);

                        break;
                    }
                case SystemName.T_PCT_TIME_IDLE:
                case SystemName.T_PCT_TIME_GEAR_DOWN:
                case SystemName.T_PCT_TIME_TOP_GEAR:
                case SystemName.T_PCT_TIME_PTO:
                case SystemName.T_PCT_TIME_COAST:
                case SystemName.T_PCT_TIME_ECO:
                case SystemName.T_PCT_TIME_RPM_BAND_1:
                case SystemName.T_PCT_TIME_RPM_BAND_2:
                    {
                        //Percentage
                        unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;

                        // The other time percentages are plain 100 * v0 / v1 with one decimal,
                        // with no 3600 factor.
                        formula = string.Format("100 {0} {1} / *", calculatedParametersValues[0], calculatedParametersValues[1]);


                        calculatedValue = ReversePolishNotationCalculator(formula, 1);

                        tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                , calculatedValue, unitLabel);

                        break;
                    }

            }

            // Power and speed summary parameters.
            if (sysName == SystemName.T_ENG_HP_AVG || sysName == SystemName.T_SPD_AVG || sysName == SystemName.T_SPD_AVG_NON_PTO || sysName == SystemName.T_SPD_AVG_DRIVE)
            {
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel :
                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;

                switch (sysName)
                {
                    case SystemName.T_ENG_HP_AVG:
                        {
                            unitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_HorsePower").ToLower();
                            // Only the first value is used. It is divided by 0.746 and shown as a
                            // whole number.
                            formula = string.Format("{0} 0.746 /", calculatedParametersValues[0]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG:
                        {
                            // Here average speed is computed as v0 / v1 instead of being read from
                            // a stored field.
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG_NON_PTO:
                        {
                            // Placeholder {2} puts the third value first: '1 v2 v0 v1 - / /'
                            // equals (v0 - v1) / v2. A zero v2, or v0 equal to v1, ends in a
                            // guarded division and gives 0.
                            formula = string.Format("1 {2} {0} {1} - / /", calculatedParametersValues[0], calculatedParametersValues[1], calculatedParametersValues[2]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_SPD_AVG_DRIVE:
                        {
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                }
            }

            // Fuel economy and fuel rate parameters.
            if (sysName == SystemName.T_MPG_CRUISE || sysName == SystemName.T_MPG_TRIP || sysName == SystemName.T_MPG_RSG || sysName == SystemName.T_FUEL_RATE_IDLE ||
                sysName == SystemName.T_FUEL_RATE_PTO || sysName == SystemName.T_MPG_ALL || sysName == SystemName.T_MPG_TOTAL || sysName == SystemName.T_MPG_DRIVE ||
                sysName == SystemName.T_MPG_GEAR_DOWN || sysName == SystemName.T_MPG_TOP_GEAR)
            {
                // Same label selection as the dictionary overload: economy label by default, the
                // gas economy label on gas engines, and volume per hour for the fuel-rate cases.
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel :
                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;

                if (m_IsGasEngine)
                {
                    unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;
                }

                switch (sysName)
                {
                    case SystemName.T_MPG_CRUISE:
                        {
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_TRIP:
                        {
                            // Trip economy here is a ratio of two summed values, v0 / v1, rather
                            // than a stored economy field.
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_RSG:
                        {
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_FUEL_RATE_IDLE:
                    case SystemName.T_FUEL_RATE_PTO:
                        {
                            // Idle and PTO fuel rates share one formula, v0 / v1, and the
                            // volume-per-hour label, using m3 on gas engines.
                            unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                        UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Volume, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");

                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr") :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.m3, 0).UnitLabel + "/" + CommonViewModel.GetLocalizedContent("UnitConversion_hr");
                            }

                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_ALL:
                        {
                            // T_MPG_ALL is handled only in this overload and uses the label chosen
                            // for the whole group.
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_TOTAL:
                    case SystemName.T_MPG_GEAR_DOWN:
                    case SystemName.T_MPG_TOP_GEAR:
                        {
                            if (m_IsGasEngine)
                            {
                                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.FuelEconomyGas, 0).UnitLabel :
                                            UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.FuelEconomyGas, 0).UnitLabel;
                            }

                            // Total, gear-down and top-gear economy all divide the first value by
                            // the second, keeping two decimals.
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                    case SystemName.T_MPG_DRIVE:
                        {
                            formula = string.Format("{0} {1} /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            calculatedValue = ReversePolishNotationCalculator(formula, 2);
                            tripValue = new TripValue(CommonViewModel.GetLocalizedContent("SystemName_" + sysName.ToString())
                                                        , calculatedValue, unitLabel);
                            break;
                        }
                }
            }


            if (sysName == SystemName.L_CTR_BRAKING_PTO || sysName == SystemName.L_CTR_BRAKING)
            {
                calculatedUnit = "";
                // Add unit for event parameters
                unitLabel = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel
                                : unitLabel + UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;

                switch (sysName)
                {
                    case SystemName.L_CTR_BRAKING_PTO:
                        {

                            // Events per distance, computed as v0 / (v1 / 1000) with no decimals.
                            // The unit text is folded into the name as in the dictionary overload.
                            formula = string.Format("{0} {1} 1000 / /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            unitLabel = CommonViewModel.GetLocalizedContent("SystemName_" + SystemName.L_CTR_BRAKING_PTO.ToString()) + unitLabel;

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);

                            tripValue = new TripValue( unitLabel
                                                    , calculatedValue, calculatedUnit);
                            
                            break;
                        }
                    case SystemName.L_CTR_BRAKING:
                        {

                            formula = string.Format("{0} {1} 1000 / /", calculatedParametersValues[0], calculatedParametersValues[1]);

                            unitLabel = CommonViewModel.GetLocalizedContent("SystemName_" + SystemName.L_CTR_BRAKING.ToString()) + unitLabel;

                            calculatedValue = ReversePolishNotationCalculator(formula, 0);

                            tripValue = new TripValue(unitLabel
                                                    , calculatedValue, calculatedUnit);
                           
                            break;
                        }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Totals one parameter over every trip in tripDataList and returns it as text. For a
        /// calculated parameter, each dependency is summed across the trips and the totals go to
        /// the array overload of GetCalculatedValue. Otherwise the parameter's own per-trip values
        /// are summed. An exception leaves returnValue as the Value of the last TripValue produced.
        /// </summary>
        public void GetTripParameterValueForTripData(SystemName systemName, List<Trip> tripDataList, out string returnValue)
        {
            double value = 0;
            TripValue tripValue = new TripValue();
            Dictionary<SystemName, TripStructure> currentTripDictionary;
            // A second calculator does the per-trip work. Its gas flag, which the final
            // GetCalculatedValue reads, is the one left by its most recent GetTripValue call.
            TripDataCalculator tripCalculator = new TripDataCalculator();
            try
            {
                // Checks ReportManager's list directly, not the copy held in
                // m_CalculatedTripLNameist.
                if (ReportManager.Instance.CalculatedTripParameterList.Contains(systemName))
                {
                    // Check the type of Engine - BCW/BAG/BIX/BIY/BCM/BIZ
                    m_IsGasEngine = false;
                    // The first trip's product id decides which dependency map is used. A
                    // case-insensitive match with any of these six codes counts as a gas engine.
                    // An empty list throws here and is handled by the catch below.
                    if (tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) ||
                                           tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                                           tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BCM", StringComparison.OrdinalIgnoreCase) ||
                                           tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIX", StringComparison.OrdinalIgnoreCase) ||
                                           tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIY", StringComparison.OrdinalIgnoreCase) ||
                                           tripDataList[0].BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", StringComparison.OrdinalIgnoreCase))
                    {
                        m_IsGasEngine = true;
                    }

                    SystemName[] relatedParameters;
                    if (m_IsGasEngine)
                    {
                        // Get the calculated parameter dependencies for gas engine types.
                        ReportManager.Instance.CalculatedTripParameterWithActualParametersUsedForGasEngines.TryGetValue(systemName,
                                                                                    out relatedParameters);
                    }
                    else
                    {
                        // The map gives the parameters the calculated value is built from, in the
                        // order the array overload's formulas index them.
                        ReportManager.Instance.CalculatedTripParameterWithActualParametersUsed.TryGetValue(systemName,
                                                                                    out relatedParameters);
                    }

                    // One slot per dependency, filled in the same order as relatedParameters, so
                    // slot i feeds index i of the formula.
                    double[] parentValues = new double[relatedParameters.Length];

                    int i = 0;
                    // The outer loop is over dependencies and the inner loop over trips, so each
                    // trip's dictionary is rebuilt once for every dependency.
                    foreach (SystemName childTripParameter in relatedParameters)
                    {
                        SystemName actualParameter = childTripParameter;
                        value = 0;

                        foreach (Trip trip in tripDataList)
                        {
                            actualParameter = childTripParameter;
                            // Core2 and gas flags are recomputed for each trip from its own device
                            // information, so a list mixing engine types maps names trip by trip.
                            m_IsCore2 = (22616 == trip.BinaryTripData.DeviceInformation.EcmId);
                            m_IsGasEngine = false;

                            if (trip.BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) ||
                                            trip.BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                                            trip.BinaryTripData.DeviceInformation.ProductId.Equals("BCM", System.StringComparison.OrdinalIgnoreCase) ||
                                            trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIX", System.StringComparison.OrdinalIgnoreCase) ||
                                            trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIY", System.StringComparison.OrdinalIgnoreCase) ||
                                            trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", System.StringComparison.OrdinalIgnoreCase))
                            {
                                m_IsGasEngine = true;
                            }

                            if (m_IsGasEngine)
                            {
                                // actualParameter is reset for every trip, so only gas trips
                                // look up the mapped name.
                                if (ReportManager.Instance.EngineToGasTripParameterMappingList.ContainsKey(actualParameter))
                                {
                                    ReportManager.Instance.EngineToGasTripParameterMappingList.TryGetValue(actualParameter,
                                                                                      out actualParameter);
                                }
                            }

                            // A fresh dictionary per trip, with values already converted for the
                            // current display units by CreateTripDictaionary.
                            currentTripDictionary = CreateTripDictaionary(trip);

                            if (actualParameter.ToString().Contains("Time"))
                            {
                                currentTripDictionary.TryGetValue(actualParameter, out TripStructure sysName);
                                // Time fields bypass GetTripValue and its ConvertDataToTime
                                // rendering. The converted number is passed as a one-token
                                // formula, so it is only rounded to the field's precision: 3.14159
                                // with precision 2 adds 3.14. Because the token has no '@', this
                                // call does not need tripCalculator's dictionary.
                                string timeEnglishValue = tripCalculator.ReversePolishNotationCalculator(sysName.Value.ToString(), sysName.Precision);

                                value += Convert.ToDouble(timeEnglishValue);
                            }
                            else
                            {
                                tripCalculator.GetTripValue(currentTripDictionary, actualParameter,m_IsGasEngine, m_IsCore2,out tripValue);
                                value += Convert.ToDouble(tripValue.Value);
                            }
                        }
                        // Total for this dependency across all trips. For example, 120 and 80 from
                        // two trips store 200.
                        parentValues[i] = value;
                        i++;
                    }

                    // The ratio is taken only after every trip is summed, so it describes the
                    // whole set rather than averaging per-trip results. With totals [40, 200], a
                    // distance percentage gives 100*40/200 = '20.0'.
                    tripCalculator.GetCalculatedValue(systemName, parentValues, out tripValue);
                    returnValue = tripValue.Value;
                }
                else
                {
                    // Non-calculated parameters are a plain sum of each trip's formatted value.
                    value = 0;
                    foreach (Trip trip in tripDataList)
                    {
                        // Flags are recomputed for each trip, as in the calculated branch.
                        m_IsCore2 = (22616 == trip.BinaryTripData.DeviceInformation.EcmId);
                        m_IsGasEngine = false;

                        if (trip.BinaryTripData.DeviceInformation.ProductId.Equals("BCW", StringComparison.OrdinalIgnoreCase) ||
                                        trip.BinaryTripData.DeviceInformation.ProductId.Equals("BAG", StringComparison.OrdinalIgnoreCase) ||
                                        trip.BinaryTripData.DeviceInformation.ProductId.Equals("BCM", System.StringComparison.OrdinalIgnoreCase) ||
                                        trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIX", System.StringComparison.OrdinalIgnoreCase) ||
                                        trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIY", System.StringComparison.OrdinalIgnoreCase) ||
                                        trip.BinaryTripData.DeviceInformation.ProductId.Equals("BIZ", System.StringComparison.OrdinalIgnoreCase))
                        {
                            m_IsGasEngine = true;
                        }

                        if (m_IsGasEngine)
                        {
                            if (ReportManager.Instance.EngineToGasTripParameterMappingList.ContainsKey(systemName))
                            {
                                ReportManager.Instance.EngineToGasTripParameterMappingList.TryGetValue(systemName,
                                                                                  out systemName);
                            }
                        }

                        // Each trip's parameters are converted into a new dictionary before its
                        // value is read.
                        currentTripDictionary = CreateTripDictaionary(trip);

                        // As in the calculated branch, time fields are rounded to their precision
                        // and added as numbers instead of going through GetTripValue.
                        if (systemName.ToString().Contains("Time"))
                        {
                            currentTripDictionary.TryGetValue(systemName, out TripStructure sysName);
                            string timeEnglishValue = tripCalculator.ReversePolishNotationCalculator(sysName.Value.ToString(), sysName.Precision);
                            value += Convert.ToDouble(timeEnglishValue);
                        }
                        else
                        {
                            tripCalculator.GetTripValue(currentTripDictionary, systemName, m_IsGasEngine,m_IsCore2, out tripValue);
                            value += Convert.ToDouble(tripValue.Value);
                        }
                    }

                    // The total uses default double formatting, not the field's precision, so 1.5
                    // plus 2.25 returns '3.75'.
                    returnValue = value.ToString();
                }
            }
            catch
            {
                // returnValue falls back to the Value of tripValue as last assigned. This is the
                // empty TripValue from the start unless GetTripValue or GetCalculatedValue had
                // already produced one.
                returnValue = tripValue.Value;
            }
        }

        /// <summary>
        /// To get all the trip paramers as a dictionary form
        /// </summary>
        /// <param name="trip">trip which needs to be converted</param>
        /// <returns></returns>
        private Dictionary<SystemName, TripStructure> CreateTripDictaionary(Trip trip)
        {
            // A per-trip lookup built from the trip's raw parameter list, with values converted
            // for display before they are stored.
            Dictionary<SystemName, TripStructure> tripStructureDictionary = new Dictionary<SystemName, TripStructure>();
            // Core2 is decided by the trip's EcmId equalling 22616. It selects the direction of
            // conversion below: metric-to-English for Core2 trips, English-to-metric for the rest.
            bool isCore2 = (22616 == trip.BinaryTripData.DeviceInformation.EcmId);
            TripStructure tripParameter;
            try
            {
                foreach (TripStructure tripStructure in trip.BinaryTripData.TripParameters)
                {
                    tripParameter = tripStructure;
                    // A Core2 trip is converted only when English display is on; any other trip
                    // only when metric display is on. Hour fields are converted in every case.
                    if (isCore2)
                    {
                        // Only the Value of the conversion result is stored, replacing the raw
                        // value on tripParameter.
                        if (ReportManager.Instance.DisplayEnglishUnits || tripStructure.Units == Unit.Hours)
                        {
                            tripParameter.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripStructure.Units, tripStructure.Value).Value;

                            if (tripStructure.Units == Unit.Hours)
                            {
                                // After conversion an hour value's unit is set to Unit.None, so
                                // later unit lookups do not treat it as hours again.
                                tripParameter.Units = Unit.None;
                            }
                        }
                    }
                    else
                    {
                        // Mirror of the Core2 branch: the conversion runs for metric display, or
                        // for hour fields regardless of the display setting.
                        if (!ReportManager.Instance.DisplayEnglishUnits || tripStructure.Units == Unit.Hours)
                        {
                            tripParameter.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripStructure.Units, tripStructure.Value).Value;

                            if (tripStructure.Units == Unit.Hours)
                            {
                                // As in the Core2 branch, a converted hour field is marked
                                // Unit.None.
                                tripParameter.Units = Unit.None;
                            }
                        }
                    }

                    // Keyed by the parameter's own SystemNameId. Dictionary.Add throws on a
                    // duplicate id, and the catch below then returns only the parameters added
                    // before it.
                    tripStructureDictionary.Add(tripStructure.SystemNameId, tripParameter);
                }
            }
            catch (Exception excep)
            {
                // Failures are logged and flushed rather than rethrown, so callers always get a
                // dictionary back, possibly partial or empty.
                LoggingManager.Logger.Log(LoggingLevels.FAILURE, "From FormatCompareReport.cs: CreateTripDictaionary caught an exception:" + excep.Message + excep.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return tripStructureDictionary;
        }
    }
}
