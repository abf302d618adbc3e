/*
 * Represents the user's driving preference, fuel economy, balanced or performance, and turns it
 * into grade values. The typed constructor sets fixed grades for target and maximum speed.
 * UpdateRoadData picks one of three terrain grades from the road data, and UpdateGradeForFirstGear
 * picks one of three comma-separated numbers; in both cases the index is 0, 1 or 2 in enum order.
 * The parameterless constructor sets nothing, leaving FuelEconomy and all grades at zero.
 */
using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class UserGauge
    {        
        public UserGaugeType Type { get; set; }

        public enum UserGaugeType
        {
            FuelEconomy,
            Balanced,
            Performance
        }

        public double GradeForMaxSpeed { get; set; }
        public double GradeForTargetSpeed { get; set; }

        public double GradeForFirstGear { get; set; } 

        public string Display
        {
            get
            {
                switch (Type)
                {
                    case UserGaugeType.FuelEconomy:
                        return CommonViewModel.GetLocalizedContent("Profile_MaxFuelEconomy");

                    case UserGaugeType.Balanced:
                        return CommonViewModel.GetLocalizedContent("Profile_Balance");

                    case UserGaugeType.Performance:
                        return CommonViewModel.GetLocalizedContent("Profile_Performance");

                    default:
                        return String.Empty;
                }
            }
        }

        public UserGauge()
        {
        }

        public UserGauge(UserGaugeType _type) 
        {
            Type = _type;

            UpdateGradeData();
        }
        
        /// <summary>
        /// In every case the target-speed grade is 0.5 above the max-speed grade: 1.0 and 0.5, 1.5
        /// and 1.0, 2.0 and 1.5. GradeForFirstGear is left untouched here.
        /// </summary>
        private void UpdateGradeData()
        {
            switch (Type)
            {
                case UserGaugeType.FuelEconomy:
                {
                    GradeForTargetSpeed = 1.0;
                    GradeForMaxSpeed = 0.5;
                }
                break;

                case UserGaugeType.Balanced:
                {
                    GradeForTargetSpeed = 1.5;
                    GradeForMaxSpeed = 1.0;
                }
                break;

                case UserGaugeType.Performance:
                {
                    GradeForTargetSpeed = 2.0;
                    GradeForMaxSpeed = 1.5;
                }
                break;
            }
        }

        public GradeDataStruct UpdateRoadData(GradeDataStruct input)
        {
            GradeDataStruct gds = input;
            // A null input, or road data without a grade list, is returned unchanged;
            // input.RoadTerrainData itself must not be null.
            if (input == null || input.RoadTerrainData.GradeForRoadTerrainList == null)
            {
                return input;
            }

            // Builds a fresh RoadTerrainData that copies the grade list, velocity, tolerance and
            // highway grade and passes 0 for the second and last arguments, so the original
            // terrain object is not altered.
            RoadTerrainData rtd = new RoadTerrainData(input.RoadTerrainData.GradeForRoadTerrainList, 0, input.RoadTerrainData.VelocityForRoadTerrain,
                                                      input.RoadTerrainData.GradeToleranceForRoadTerrain, input.RoadTerrainData.GradeForHighway, 0);
            // Example: with the list {2.5, 2.75, 3.0}, Balanced selects 2.75. The list needs three
            // entries, or Performance throws IndexOutOfRangeException.
            switch (Type)
            {
                case UserGaugeType.FuelEconomy:
                {
                    rtd.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[0];
                }
                break;

                case UserGaugeType.Balanced:
                {
                    rtd.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[1];
                }
                break;

                case UserGaugeType.Performance:
                {
                    rtd.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[2];
                }
                break;
            }

            // The returned value is input with its RoadTerrainData replaced by the new copy.
            gds.RoadTerrainData = rtd;
            return gds;
        }

        public void UpdateGradeForFirstGear(string grades)
        {
            if (grades == null)
            {
                return;
            }
            // Expects at least three comma-separated numbers, such as "1.0,2.5,4.0", from which
            // Performance takes 4.0. Double.Parse uses the current culture and throws on a
            // non-number, and too few entries throw IndexOutOfRangeException. A null string leaves
            // GradeForFirstGear as it was.
            string[] tmp = grades.Split(',');

            switch (Type)
            {
                case UserGaugeType.FuelEconomy:
                {
                    GradeForFirstGear = Double.Parse(tmp[0]);
                }
                break;

                case UserGaugeType.Balanced:
                {
                    GradeForFirstGear = Double.Parse(tmp[1]);
                }
                break;

                case UserGaugeType.Performance:
                {
                    GradeForFirstGear = Double.Parse(tmp[2]);
                }
                break;
            }
        }
    }
}
