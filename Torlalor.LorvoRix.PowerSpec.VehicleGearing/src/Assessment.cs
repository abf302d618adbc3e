/*
 * Builds and holds the gearing assessment shown to the user. PerformCalculations looks up the
 * engine rating for the current profile, runs a BrazilGearingCalculator with it and passes the
 * report data to the list view model. It then copies each check's calculated value, required text
 * and pass flag into bindable properties. The pass flags are read live from the check list that
 * Calculate returns, so their setters only announce changes for the flag and its pass/fail image
 * path. AssesMentText combines four of those flags into one of sixteen localized verdicts and sets
 * AssesmentBrush as it does so. PerformCalculations must run before any flag, image or the verdict
 * is read, because the check list is only created there.
 */
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Bindable result model for one gearing assessment; every property that notifies does so
    /// through OnPropertyChanged from BrazilBaseModel, using the property name as a literal string,
    /// so renaming a property means renaming its string too.
    /// </summary>
    public class BrazilAssesment : BrazilBaseModel
    {
        /// <summary>
        /// Source of the gearing profile, the engine rating lookup and the report data sink; every
        /// calculation and several getters reach through it to GeraingProfilevm.GearingProfile.
        /// </summary>
        public BrazilListViewModel m_Viewlist;
        /// <summary>
        /// Filled by the calculator in PerformCalculations; the result flags, CheckPointAtRoad and
        /// the verdict dereference it, so they throw until a calculation has run.
        /// </summary>
        BrazilCheckResultList m_CheckList;
        /// <summary>
        /// Replaced with a new calculator on each PerformCalculations call; null before the first
        /// call.
        /// </summary>
        BrazilGearingCalculator m_Calculator;

        /// <summary>
        /// Backing store for AssesmentBrush, written as a side effect of reading AssesMentText.
        /// </summary>
        private BrazilAssesmentColors m_AssesMentBrush;


        /// <summary>
        /// Relative image paths returned by the *Image properties; m_Pass when the matching flag is
        /// true, m_Fail otherwise.
        /// </summary>
        const string m_Pass = "..\\Images\\pass.jpg";
        const string m_Fail = "..\\Images\\failed.png";

        /// <summary>
        /// Holds the last verdict; if no branch below matches, the previous text is returned again.
        /// </summary>
        string m_Assesment = string.Empty;
        public string AssesMentText
        {
            // Reading this property recomputes the verdict and also sets AssesmentBrush, which
            // raises its own change notice, so the brush is only current after the text has been
            // read. The order of the checks gives key number 1 + 8 when road terrain fails + 4
            // when bGrade1 fails + 2 when bGrade2 fails + 1 when the cruise grade fails; for
            // example road terrain passing, bGrade1 passing, bGrade2 failing and cruise passing
            // gives 1 + 2 = 3, key 03.
            get
            {
                // Yellow is the default for every mixed outcome; only the branches below that set
                // Green or Red change it.
                AssesmentBrush = BrazilAssesmentColors.Yellow;
                // bGrade1 is true only when both the start check and the first-gear grade check
                // pass.
                var bGrade1 = false;
                if (StartResult && GradeForFirstGearResult)
                {
                    bGrade1 = true;
                }
                // bGrade2 takes the cruise RPM check when the application uses cruise speed,
                // otherwise the nominal RPM check.
                bool bGrade2 = false;
                if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.UseCruiseSpeed)
                {
                    bGrade2 = RPMAtCruiseResult;
                }
                else
                {
                    bGrade2 = RPMAtNominalResult;
                }
               
                // With cruise speed all sixteen combinations of the four flags are covered;
                // without it the cruise grade flag is ignored and only the odd keys 01 to 15 are
                // used.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.UseCruiseSpeed)
                {
                    // All four checks pass: key 01, shown in green.
                    if ((GradeForRoadTerrainResult) && (bGrade1) && (bGrade2) && (GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_01");
                        AssesmentBrush = BrazilAssesmentColors.Green;
                    }
                    else if ((GradeForRoadTerrainResult) && (bGrade1) && (bGrade2) && (!GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_02");
                    }
                    else if ((GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2) && (GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_03");
                    }
                    else if ((GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2) && (!GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_04");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2) && (GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_05");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2) && (!GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_06");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2) && (GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_07");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2) && (!GradeForCruiseResult))
                    {
                        // Road terrain passes but the other three fail: key 08 is red, the only
                        // red case where road terrain passes.
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_08");
                        AssesmentBrush = BrazilAssesmentColors.Red;
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (bGrade2) && (GradeForCruiseResult))
                    {
                        // Road terrain fails while the other three pass: key 09 stays yellow;
                        // every other road-terrain failure with cruise speed is red.
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_09");
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (bGrade2) && (!GradeForCruiseResult))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_10");
                        AssesmentBrush = BrazilAssesmentColors.Red;
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2) && (GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_11");
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2) && (!GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_12");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2) && (GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_13");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2) && (!GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_14");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2) && (GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_15");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2) && (!GradeForCruiseResult))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_16");
                    }
                }
                else
                {
                    // Three-flag table: the same keys as the cruise table with the cruise grade
                    // treated as passing, so all pass gives 01 in green.
                    if ((GradeForRoadTerrainResult) && (bGrade1) && (bGrade2))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_01");
                        AssesmentBrush = BrazilAssesmentColors.Green;
                    }
                    else if ((GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_03");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2))
                    {
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_05");
                    }
                    else if ((GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2))
                    {
                        // Road terrain passes but both other groups fail: key 07 stays yellow
                        // here, unlike key 08 in the cruise table.
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_07");
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (bGrade2))
                    {
                        // Only road terrain fails: key 09, yellow; the remaining road-terrain
                        // failures below are red.
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_09");
                    }
                    else if ((!GradeForRoadTerrainResult) && (bGrade1) && (!bGrade2))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_11");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (bGrade2))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_13");
                    }
                    else if ((!GradeForRoadTerrainResult) && (!bGrade1) && (!bGrade2))
                    {
                        AssesmentBrush = BrazilAssesmentColors.Red;
                        m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_15");
                    }
                }
                // Returned text is whatever CommonViewModel.GetLocalizedContent yields for the
                // chosen key.
                return m_Assesment;
            }
            // Assignments are accepted and discarded; the value is always recomputed in the
            // getter.
            set
            { }
        }

        /// <summary>
        /// Exposes the road-terrain check point from the current check list; throws before
        /// PerformCalculations has run.
        /// </summary>
        public BrazilCheckPoint CheckPointAtRoad
        {
            get
            {
                return m_CheckList.mGradeRoadTerrain.CheckPoint;
            }
        }
        public BrazilGearingCalculator Calculator
        {
            get
            {
                return m_Calculator;
            }
        }

        /// <summary>
        /// Colour of the verdict; set by the AssesMentText getter, and each set raises a notice for
        /// the brush.
        /// </summary>
        public BrazilAssesmentColors AssesmentBrush
        {
            get
            {
                return m_AssesMentBrush;
            }
            set
            {
                m_AssesMentBrush = value;
                OnPropertyChanged("AssesmentBrush");
            }
        }
        /// <summary>
        /// Only stores the view list; the calculator and check list stay null until
        /// PerformCalculations.
        /// </summary>
        public BrazilAssesment(BrazilListViewModel viewlist)
        {
            m_Viewlist = viewlist;
        }

        bool m_GradeAtBasicPerformanceResult;
        /// <summary>
        /// Plain flag with no change notice, so bindings do not see later writes.
        /// </summary>
        public bool GradeAtBasicPerformanceResult
        {
            get
            {
                return m_GradeAtBasicPerformanceResult;
            }
            set
            {
                m_GradeAtBasicPerformanceResult = value;
            }
        }

        /// <summary>
        /// Each of the four performance slots pairs a flag with an image; its setter notifies both
        /// the flag and PerformanceImage_n so the pass/fail picture refreshes together with the
        /// flag.
        /// </summary>
        bool m_GradeAtPerformanceResult_1;
        public bool GradeAtPerformanceResult_1
        {
            get
            {
                return m_GradeAtPerformanceResult_1;
            }
            set
            {
                m_GradeAtPerformanceResult_1 = value;
                OnPropertyChanged("GradeAtPerformanceResult_1");
                OnPropertyChanged("PerformanceImage_1");
            }
        }

        bool m_GradeAtPerformanceResult_2;
        public bool GradeAtPerformanceResult_2
        {
            get
            {
                return m_GradeAtPerformanceResult_2;
            }
            set
            {
                m_GradeAtPerformanceResult_2 = value;
                OnPropertyChanged("GradeAtPerformanceResult_2");
                OnPropertyChanged("PerformanceImage_2");

            }
        }

        bool m_GradeAtPerformanceResult_3;
        public bool GradeAtPerformanceResult_3
        {
            get
            {
                return m_GradeAtPerformanceResult_3;
            }
            set
            {
                m_GradeAtPerformanceResult_3 = value;
                OnPropertyChanged("GradeAtPerformanceResult_3");
                OnPropertyChanged("PerformanceImage_3");

            }
        }

        bool m_GradeAtPerformanceResult_4;
        public bool GradeAtPerformanceResult_4
        {
            get
            {
                return m_GradeAtPerformanceResult_4;
            }
            set
            {
                m_GradeAtPerformanceResult_4 = value;
                OnPropertyChanged("GradeAtPerformanceResult_4");
                OnPropertyChanged("PerformanceImage_4");

            }
        }

        /// <summary>
        /// The value comes from the check list's cruise RPM check; the setter ignores its argument
        /// and only raises notices for the flag and RPMImage.
        /// </summary>
        public bool RPMAtCruiseResult
        {
            get
            {
                return m_CheckList.mRPM.Result;
            }
            set
            {
                OnPropertyChanged("RPMAtCruiseResult");
                OnPropertyChanged("RPMImage");
            }
        }
        /// <summary>
        /// Reads the nominal RPM check; like the other live flags, assigning to it only refreshes
        /// the flag and RPMNominalImage bindings.
        /// </summary>
        public bool RPMAtNominalResult
        {
            get
            {
                return m_CheckList.mRPMNominal.Result;
            }
            set
            {
                OnPropertyChanged("RPMAtNominalResult");
                OnPropertyChanged("RPMNominalImage");
            }
        }

        public bool StartResult
        {
            get
            {
                return m_CheckList.mStart.Result;
            }
            set
            {
                OnPropertyChanged("StartResult");
                OnPropertyChanged("StartImage");
            }
        }

        /// <summary>
        /// Reads the top-gear grade check, not mGradeCruise; the performance slots use mGradeCruise
        /// instead.
        /// </summary>
        public bool GradeForCruiseResult
        {
            get
            {
                return m_CheckList.mGradeTopGear.Result;
            }
            set
            {
                OnPropertyChanged("GradeForCruiseResult");
                OnPropertyChanged("GradeForCruiseImage");
            }
        }

        public bool GradeForFirstGearResult
        {
            get
            {
                return m_CheckList.mGradeFirstGear.Result;
            }
            set
            {
                OnPropertyChanged("GradeForFirstGearResult");
                OnPropertyChanged("GradeForFirstGearImage");

            }
        }

        public bool GradeForRoadTerrainResult
        {
            get
            {
                return m_CheckList.mGradeRoadTerrain.Result;
            }
            set
            {
                OnPropertyChanged("GradeForRoadTerrainResult");
                OnPropertyChanged("GradeForRoadTerrainImage");

            }
        }

        /// <summary>
        /// Calculated figures are nullable so that ResetResult can clear them to null between runs.
        /// </summary>
        double? m_GradeAtPerformanceCalculated_1;
        public double? GradeAtPerformanceCalculated_1
        {
            get
            {
                return m_GradeAtPerformanceCalculated_1;
            }
            set
            {
                m_GradeAtPerformanceCalculated_1 = value;
                OnPropertyChanged("GradeAtPerformanceCalculated_1");
            }
        }
        double? m_GradeAtPerformanceCalculated_2;
        public double? GradeAtPerformanceCalculated_2
        {
            get
            {
                return m_GradeAtPerformanceCalculated_2;
            }
            set
            {
                m_GradeAtPerformanceCalculated_2 = value;
                OnPropertyChanged("GradeAtPerformanceCalculated_2");
               
            }
        }
        double? m_GradeAtPerformanceCalculated_3;
        public double? GradeAtPerformanceCalculated_3
        {
            get
            {
                return m_GradeAtPerformanceCalculated_3;
            }
            set
            {
                m_GradeAtPerformanceCalculated_3 = value;
                OnPropertyChanged("GradeAtPerformanceCalculated_3");
            }
        }
        double? m_GradeAtPerformanceCalculated_4;
        public double? GradeAtPerformanceCalculated_4
        {
            get
            {
                return m_GradeAtPerformanceCalculated_4;
            }
            set
            {
                m_GradeAtPerformanceCalculated_4 = value;
                OnPropertyChanged("GradeAtPerformanceCalculated_4");
            }
        }
        double? m_RPMCalculated;
        public double? RPMCalculated
        {
            get
            {
                return m_RPMCalculated;
            }
            set
            {
                m_RPMCalculated = value;
                OnPropertyChanged("RPMCalculated");
            }
        }

        double? m_RPMNominalCalculated;
        public double? RPMNominalCalculated
        {
            get
            {
                return m_RPMNominalCalculated;
            }
            set
            {
                m_RPMNominalCalculated = value;
                OnPropertyChanged("RPMNominalCalculated");
            }
        }
        double? m_StartabilityCalculated;
        public double? StartabilityCalculated
        {
            get
            {
                return m_StartabilityCalculated;
            }
            set
            {
                m_StartabilityCalculated = value;
                OnPropertyChanged("StartabilityCalculated");
            }
        }
        double? m_GradeForCruiseCalculated;
        public double? GradeForCruiseCalculated
        {
            get
            {
                return m_GradeForCruiseCalculated;
            }
            set
            {
                m_GradeForCruiseCalculated = value;
                OnPropertyChanged("GradeForCruiseCalculated");
            }
        }
        double? m_GradeForTopGearCalculated;
        public double? GradeForTopGearCalculated
        {
            get
            {
                return m_GradeForTopGearCalculated;
            }
            set
            {
                m_GradeForTopGearCalculated = value;
                OnPropertyChanged("GradeForTopGearCalculated");
            }
        }
        double? m_GradeForGearDownCalculated;
        public double? GradeForGearDownCalculated
        {
            get
            {
                return m_GradeForGearDownCalculated;
            }
            set
            {
                m_GradeForGearDownCalculated = value;
                OnPropertyChanged("GradeForGearDownCalculated");
            }
        }
        double? m_GradeForFirstGearCalculated;
        public double? GradeForFirstGearCalculated
        {
            get
            {
                return m_GradeForFirstGearCalculated;
            }
            set
            {
                m_GradeForFirstGearCalculated = value;
                OnPropertyChanged("GradeForFirstGearCalculated");
            }
        }
        double? m_GradeForRoadTerrainCalculated;
        public double? GradeForRoadTerrainCalculated
        {
            get
            {
                return m_GradeForRoadTerrainCalculated;
            }
            set
            {
                m_GradeForRoadTerrainCalculated = value;
                OnPropertyChanged("GradeForRoadTerrainCalculated");
            }
        }

        /// <summary>
        /// The public fields and the properties hold the same value, but writing a field directly
        /// raises no change notice.
        /// </summary>
        public string m_GradeAtPerformanceRequired_1;
        public string GradeAtPerformanceRequired_1
        {
            get
            {
                return m_GradeAtPerformanceRequired_1;
            }
            set
            {
                m_GradeAtPerformanceRequired_1 = value;
                OnPropertyChanged("GradeAtPerformanceRequired_1");
            }
        }
        public string m_GradeAtPerformanceRequired_2;
        public string GradeAtPerformanceRequired_2
        {
            get
            {
                return m_GradeAtPerformanceRequired_2;
            }
            set
            {
                m_GradeAtPerformanceRequired_2 = value;
                OnPropertyChanged("GradeAtPerformanceRequired_2");
            }
        }
        public string m_GradeAtPerformanceRequired_3;
        public string GradeAtPerformanceRequired_3
        {
            get
            {
                return m_GradeAtPerformanceRequired_3;
            }
            set
            {
                m_GradeAtPerformanceRequired_3 = value;
                OnPropertyChanged("GradeAtPerformanceRequired_3");
            }
        }
        public string m_GradeAtPerformanceRequired_4;
        public string GradeAtPerformanceRequired_4
        {
            get
            {
                return m_GradeAtPerformanceRequired_4;
            }
            set
            {
                m_GradeAtPerformanceRequired_4 = value;
                OnPropertyChanged("GradeAtPerformanceRequired_4");
            }
        }

        /// <summary>
        /// Engine speed range text from the calculator with " rpm" appended.
        /// </summary>
        string m_EngineRPMRange;
        public string EngineRPMRange
        {
            get
            {
                return m_EngineRPMRange;
            }
            set
            {
                m_EngineRPMRange = value;
                OnPropertyChanged("EngineRPMRange");
            }
        }

        string m_StartabilityRequired;
        public string StartabilityRequired
        {
            get
            {
                return m_StartabilityRequired;
            }
            set
            {
                m_StartabilityRequired = value;
                OnPropertyChanged("StartabilityRequired");
            }
        }

        string m_GradeForCruiseRequired;
        public string GradeForCruiseRequired
        {
            get
            {
                return m_GradeForCruiseRequired;
            }
            set
            {
                m_GradeForCruiseRequired = value;
                OnPropertyChanged("GradeForCruiseRequired");
            }
        }

        public string m_GradeForFirstGearRequired;
        public string GradeForFirstGearRequired
        {
            get
            {
                return m_GradeForFirstGearRequired;
            }
            set
            {
                m_GradeForFirstGearRequired = value;
                OnPropertyChanged("GradeForFirstGearRequired");
            }
        }

        public string m_GradeForRoadTerrainRequired;
        public string GradeForRoadTerrainRequired
        {
            get
            {
                return m_GradeForRoadTerrainRequired;
            }
            set
            {
                m_GradeForRoadTerrainRequired = value;
                OnPropertyChanged("GradeForRoadTerrainRequired");
            }
        }

        /// <summary>
        /// Plain notifying flag; nothing in this class sets it, so its value comes from outside.
        /// </summary>
        bool m_ResultVisible = false;
        public bool ResultVisible
        {
            get
            {
                return m_ResultVisible;
            }
            set
            {
                m_ResultVisible = value;
                OnPropertyChanged("ResultVisible");
            }
        }

        /// <summary>
        /// Runs one assessment for the current gearing profile. It selects the engine, looks up its
        /// rating, builds a new calculator and runs it, then publishes each check's figures and
        /// flags. Finally it fills the performance slots according to the road surface type and
        /// announces AssesMentText so bound views reread the verdict. Slots not written for the
        /// current surface keep their values from an earlier run.
        /// </summary>
        public void PerformCalculations()
        {
            // The engine chosen in the profile becomes SelectedEngine before the rating lookup and
            // the calculator use the profile.
            m_Viewlist.GeraingProfilevm.GearingProfile.SelectedEngine = m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Value;




            Dictionary<double, double> rating;

            // Profile torque is divided by 1.35, passed through a string round trip and rounded to
            // a whole number; for example a torque of 1350 gives 1000.
            double torque = double.Parse((m_Viewlist.GeraingProfilevm.GearingProfile.Torque / 1.35).ToString());
            torque = Math.Round(torque, 0);
            // HP and the rounded torque are passed as strings, and the matching rating table comes
            // back through the out parameter.
            m_Viewlist.FindEngineRating(m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Value, m_Viewlist.GeraingProfilevm.GearingProfile.HP.ToString(), torque.ToString(), out rating);


            // The calculator is built from the whole gearing profile view model and the rating
            // found above.
            m_Calculator = new BrazilGearingCalculator(m_Viewlist.GeraingProfilevm, rating);
            // Written to the field, so no change notice is raised here; the slot-1 setters below
            // raise it when their branch runs.
            m_GradeAtPerformanceResult_1 = false;

            // Calculate assigns m_CheckList through its out parameter, so the list created here is
            // replaced by the calculator's.
            m_CheckList = new BrazilCheckResultList();

            Dictionary<double, List<CalculationData>> reportData;


            m_Calculator.Calculate(out reportData, out m_CheckList);
            // The per-speed report rows go to the list view model before any summary property is
            // updated.
            m_Viewlist.SetResultData(reportData);

            // RPM figures come first; the nominal figures and range text are then written again
            // below, with the same values.
            RPMCalculated = m_CheckList.mRPM.Calculated;


            RPMNominalCalculated = m_CheckList.mRPMNominal.Calculated;
            EngineRPMRange = m_Calculator.EngineRPMRange + " rpm";
            // The flag is already current in m_CheckList; this assignment only raises notices for
            // RPMAtCruiseResult and RPMImage.
            RPMAtCruiseResult = m_CheckList.mRPM.Result;
            // The speed unit is appended to every two-part required text below, after Required2.
            string speedUnit = m_Viewlist.GeraingProfilevm.GearingProfile.SpeedUnit;

            RPMNominalCalculated = m_CheckList.mRPMNominal.Calculated;
            EngineRPMRange = m_Calculator.EngineRPMRange + " rpm";
            RPMAtNominalResult = m_CheckList.mRPMNominal.Result;
            speedUnit = m_Viewlist.GeraingProfilevm.GearingProfile.SpeedUnit;


            StartabilityCalculated = m_CheckList.mStart.Calculated;
            // Required text is Required1 formatted with ToString plus a percent sign; for example
            // 12 gives "12%".
            StartabilityRequired = m_CheckList.mStart.Required1.ToString() + "%";
            StartResult = m_CheckList.mStart.Result;

            // The cruise grade figures and the top-gear figure below both come from mGradeTopGear.
            GradeForCruiseCalculated = m_CheckList.mGradeTopGear.Calculated;
            GradeForCruiseRequired = m_CheckList.mGradeTopGear.Required1.ToString() + "%";
            GradeForCruiseResult = m_CheckList.mGradeTopGear.Result;

            GradeForTopGearCalculated = m_CheckList.mGradeTopGear.Calculated;
            // Gear-down value is published as a figure only; it has no required text or flag here.
            GradeForGearDownCalculated = m_CheckList.mGradeGearDown.Calculated;

            GradeForFirstGearCalculated = m_CheckList.mGradeFirstGear.Calculated;
            GradeForFirstGearRequired = m_CheckList.mGradeFirstGear.Required1.ToString() + "%";
            GradeForFirstGearResult = m_CheckList.mGradeFirstGear.Result;

            GradeForRoadTerrainCalculated = m_CheckList.mGradeRoadTerrain.Calculated;
            GradeForRoadTerrainRequired = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%";
            GradeForRoadTerrainResult = m_CheckList.mGradeRoadTerrain.Result;

            // Performance slots depend on the road surface type; at most one of the City, OffRoad
            // and Highway/NationalRoad blocks runs for a given type.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == BrazilRoadSurface.SurfaceType.City)
            {
                // PercentCityHw bands: below 20 fills slot 1 only, 20 up to but not including 50
                // fills slots 1 to 3, and 50 or more fills slots 1 and 2; for example 35 fills
                // three slots and 50 fills two.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw < 20)
                {

                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    // Two-part required text, e.g. Required1 8 and Required2 40 give "8%, 40 "
                    // followed by the speed unit.
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;
                }
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw >= 20 && m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw < 50)
                {

                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;


                    GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                    GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;

                    // Slot 3 is filled only in the middle band and reads the mGradeAtPerformance_1
                    // check.
                    GradeAtPerformanceCalculated_3 = m_CheckList.mGradeAtPerformance_1.Calculated;
                    GradeAtPerformanceRequired_3 = m_CheckList.mGradeAtPerformance_1.Required1.ToString() + "%, " + m_CheckList.mGradeAtPerformance_1.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_3 = m_CheckList.mGradeAtPerformance_1.Result;
                }
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw >= 50)
                {

                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;


                    GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                    GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedUnit;
                    GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
                }
               
            }


            // Off-road slot 1 shows the cruise grade figure and flag with an empty required text;
            // slot 2 shows the road-terrain check.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == BrazilRoadSurface.SurfaceType.OffRoad)
            {
                GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                GradeAtPerformanceRequired_1 = "";
                GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;


                GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedUnit;
                GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
            }
            // Highway and national road fill the slots in the same way as off-road.
            if ((m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == BrazilRoadSurface.SurfaceType.Highway) || (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == BrazilRoadSurface.SurfaceType.NationalRoad))
            {
                GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                GradeAtPerformanceRequired_1 = "";
                GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;


                GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedUnit;
                GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
            }
            // Raising this last lets the verdict getter read the flags published above; reading it
            // also updates AssesmentBrush.
            OnPropertyChanged("AssesMentText");
           
        }

        /// <summary>
        /// Clears the calculated figures listed here to null; required texts, pass flags, the check
        /// list and the verdict keep their current values.
        /// </summary>
        public void ResetResult()
        {
            RPMCalculated = null;

            StartabilityCalculated = null;

            GradeForCruiseCalculated = null;

            GradeForTopGearCalculated = null;
            GradeForGearDownCalculated = null;

            GradeForFirstGearCalculated = null;

            GradeForRoadTerrainCalculated = null;

            GradeAtPerformanceCalculated_1 = null;
            GradeAtPerformanceCalculated_2 = null;
            GradeAtPerformanceCalculated_3 = null;
            GradeAtPerformanceCalculated_4 = null;
        }

        /// <summary>
        /// Each image property maps a result flag to m_Pass or m_Fail; none raises its own change
        /// notice, so refreshes depend on the matching flag's setter naming the image.
        /// </summary>
        public string GradeForCruiseImage
        {
            get
            {
                if (GradeForCruiseResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string GradeForFirstGearImage
        {
            get
            {
                if (GradeForFirstGearResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string GradeForRoadTerrainImage
        {
            get
            {
                if (GradeForRoadTerrainResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string RPMImage
        {
            get
            {
                if (RPMAtCruiseResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        public string RPMNominalImage
        {
            get
            {
                if (RPMAtNominalResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string StartImage
        {
            get
            {
                if (StartResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        /// <summary>
        /// Performance images follow the stored slot flags, not the check list, so they change only
        /// when PerformCalculations writes a slot.
        /// </summary>
        public string PerformanceImage_1
        {
            get
            {
                if (GradeAtPerformanceResult_1)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string PerformanceImage_2
        {
            get
            {
                if (GradeAtPerformanceResult_2)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string PerformanceImage_3
        {
            get
            {
                if (GradeAtPerformanceResult_3)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        public string PerformanceImage_4
        {
            get
            {
                if (GradeAtPerformanceResult_4)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        /// <summary>
        /// True only when PercentCityHw is above 20: for example 20 gives false and 21 gives true.
        /// No change notice is raised for it.
        /// </summary>
        public bool HighwayGradeVisible
        {
            get {
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw > 20)
                    return true;
                else
                    return false;
                    }
        }

    }

    /// <summary>
    /// Plain row of display strings for a result table; none of its members notifies changes.
    /// </summary>
    public class BrazilResultData
    {
        public string Velocity { get; set; }
        public string Tolerance { get; set; }
        public string RPM { get; set; }
        public string Torque { get; set; }
        public string RequiredGrade { get; set; }
        public string CalculatedGrade { get; set; }
        public string ResultWithoutTolerance { get; set; }
        public string ResultWithTolerance { get; set; }

        /// <summary>
        /// Argument order differs from the property order: the with-tolerance result comes before
        /// the without-tolerance one, and the calculated grade is last, so callers must pass them
        /// in that position.
        /// </summary>
        public BrazilResultData(string vel, string tol, string rpm, string torque, string grade, string resWTol, string resNoTol, string calculatedGrade)
        {
            Velocity = vel;
            Tolerance = tol;
            RPM = rpm;
            Torque = torque;
            RequiredGrade = grade;
            ResultWithTolerance = resWTol;
            ResultWithoutTolerance = resNoTol;
            CalculatedGrade = calculatedGrade;
        }
    }
}
