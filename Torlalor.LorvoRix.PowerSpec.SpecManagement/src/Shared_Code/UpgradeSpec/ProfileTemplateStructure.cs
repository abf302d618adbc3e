/*
 * Describes one spec parameter: its category, feature, parent and own names, flag bits, value in
 * both unit systems, selection choices and password. FeatureSpec.SetSpecValueStructure turns each
 * one into a SpecValueStructure, taking Password for password features and Value otherwise, with
 * Flags as text.
 */
using System;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Feature spec profile template structure 
    /// Change the name from TemplateStructure to ProfileTemplateStructure because TemplateStructure already used by ECMTransfer
    /// </summary>
    public class ProfileTemplateStructure
    {
        /// <summary>
        /// Each flag sits in its own hex digit, so flags combine with bitwise OR; for example
        /// FEATURE | READONLY gives 0x1001.
        /// </summary>
        public const long FEATURE = 0x1L;
        public const long TRIM = 0x10L;
        public const long SELECTION = 0x100L;
        public const long READONLY = 0x1000L;

        public Category CategoryID;

        public Feature FeatureID;

        public APMName ParentID;

        public APMName APMNameID;

        public SystemName SystemNameID;		

        /// <summary>
        /// Holds a combination of the flag constants above and is exported as decimal text, so
        /// 0x1001 is written as 4097.
        /// </summary>
        public long Flags;

        public double Value;

        public bool Suggested;

        public Selection[] Selections;		

        public Unit UnitID; 

        public string Password;

        public MetricUnit MetricLabel;
        public double MetricValue;
        public int Precision;
        /// <summary>
        /// The parameterless constructor leaves Password null, while the full constructor sets it
        /// to an empty string.
        /// </summary>
        public ProfileTemplateStructure()
        { }
        public ProfileTemplateStructure(Category categoryID, Feature featureID, APMName parentID, APMName apmNameID, SystemName systemNameID,
            long flags, double val, bool suggested, Selection[] selections, Unit unitID, MetricUnit metricUnit, double metricValue, int prec)
        {
            this.CategoryID = categoryID;
            this.FeatureID = featureID;
            this.ParentID = parentID;
            this.APMNameID = apmNameID;
            this.SystemNameID = systemNameID;
            this.Flags = flags;
            this.Value = val;
            this.Suggested = suggested;
            this.Selections = selections;
            this.UnitID = unitID;
            this.Password = String.Empty;

            //metric
            this.MetricLabel = metricUnit;
            this.MetricValue = metricValue;
            this.Precision = prec;
        }				
    }
}
