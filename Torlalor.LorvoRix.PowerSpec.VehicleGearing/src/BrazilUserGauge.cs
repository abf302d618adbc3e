/*
 * Turns the user's driving preference (fuel economy, balanced or performance) into grades: fixed
 * target and max-speed grades, one grade picked from a road's three-entry list, and a first-gear
 * grade parsed from comma-separated text. In every case the type selects index 0, 1 or 2 in that
 * order. The grade properties are XML-ignored, and the parameterless constructor skips
 * UpdateGradeData, so a deserialized gauge reads them as 0.
 */
using MultilingualFramework.ViewModels;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
  public class BrazilUserGauge
  {
    public BrazilUserGauge.UserGaugeType Type { get; set; }

    [XmlIgnore]
    public double GradeForMaxSpeed { get; set; }

    [XmlIgnore]
    public double GradeForTargetSpeed { get; set; }

    [XmlIgnore]
    public double GradeForFirstGear { get; set; }

    public string Display
    {
      get
      {
        switch (this.Type)
        {
          case BrazilUserGauge.UserGaugeType.FuelEconomy:
            return CommonViewModel.GetLocalizedContent("Profile_MaxFuelEconomy");
          case BrazilUserGauge.UserGaugeType.Balanced:
            return CommonViewModel.GetLocalizedContent("Profile_Balance");
          case BrazilUserGauge.UserGaugeType.Performance:
            return CommonViewModel.GetLocalizedContent("Profile_Performance");
          default:
            return string.Empty;
        }
      }
    }

    public BrazilUserGauge(BrazilUserGauge.UserGaugeType _type)
    {
      this.Type = _type;
      this.UpdateGradeData();
    }

    public BrazilUserGauge()
    {
    }

    /// <summary>
    /// An unknown Type leaves both at 0; Balanced, for example, sets target 1.5 and max 1.0.
    /// </summary>
    private void UpdateGradeData()
    {
      switch (this.Type)
      {
        case BrazilUserGauge.UserGaugeType.FuelEconomy:
          this.GradeForTargetSpeed = 1.0;
          this.GradeForMaxSpeed = 0.5;
          break;
        case BrazilUserGauge.UserGaugeType.Balanced:
          this.GradeForTargetSpeed = 1.5;
          this.GradeForMaxSpeed = 1.0;
          break;
        case BrazilUserGauge.UserGaugeType.Performance:
          this.GradeForTargetSpeed = 2.0;
          this.GradeForMaxSpeed = 1.5;
          break;
      }
    }

    /// <summary>
    /// Returns the same object it received, changed in place to hold a new RoadTerrainData, so the
    /// caller's instance changes too. It needs a non-null input.RoadTerrainData and a list of at
    /// least three entries; for example, Performance with {3, 4, 5} sets 5.
    /// </summary>
    public GradeDataStruct UpdateRoadData(GradeDataStruct input)
    {
      GradeDataStruct gradeDataStruct = input;
      if (input == null || input.RoadTerrainData.GradeForRoadTerrainList == null)
        return input;
      RoadTerrainData roadTerrainData = new RoadTerrainData(input.RoadTerrainData.GradeForRoadTerrainList, 0.0, input.RoadTerrainData.VelocityForRoadTerrain, input.RoadTerrainData.GradeToleranceForRoadTerrain, input.RoadTerrainData.GradeForHighway, input.RoadTerrainData.GradeForCity);
      switch (this.Type)
      {
        case BrazilUserGauge.UserGaugeType.FuelEconomy:
          roadTerrainData.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[0];
          break;
        case BrazilUserGauge.UserGaugeType.Balanced:
          roadTerrainData.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[1];
          break;
        case BrazilUserGauge.UserGaugeType.Performance:
          roadTerrainData.GradeForRoadTerrain = input.RoadTerrainData.GradeForRoadTerrainList[2];
          break;
      }
      gradeDataStruct.RoadTerrainData = roadTerrainData;
      return gradeDataStruct;
    }

    /// <summary>
    /// Parses with the invariant culture, so "." is the decimal mark; "1.5,2,2.5" with Balanced
    /// sets 2.0. Null input changes nothing, while too few fields or non-numeric text throws.
    /// </summary>
    public void UpdateGradeForFirstGear(string grades)
    {
      if (grades == null)
        return;
      string[] strArray = grades.Split(',');
      switch (this.Type)
      {
        case BrazilUserGauge.UserGaugeType.FuelEconomy:
          this.GradeForFirstGear = double.Parse(strArray[0], CultureInfo.InvariantCulture);
          break;
        case BrazilUserGauge.UserGaugeType.Balanced:
          this.GradeForFirstGear = double.Parse(strArray[1], CultureInfo.InvariantCulture);
          break;
        case BrazilUserGauge.UserGaugeType.Performance:
          this.GradeForFirstGear = double.Parse(strArray[2], CultureInfo.InvariantCulture);
          break;
      }
    }

    public enum UserGaugeType
    {
      FuelEconomy,
      Balanced,
      Performance,
    }
  }
}
