/*
 * Models one road surface (highway, national road, off-road or city) and derives requirement data
 * for it. There are two separate paths. The type-only constructor fills a speed table keyed by
 * consecutive integers from 1. The constructor taking a topography and a user gauge builds one
 * RoadTerrainData from fixed grade values and a velocity looked up in a surface × topography ×
 * gauge table. Each constructor fills only its own result and leaves the other property null, and
 * the parameterless one leaves both null for XML deserialization.
 */
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
  public class BrazilRoadSurface
  {
    /// <summary>
    /// Filled only by GenerateSpeedRequirements, which only the single-argument constructor runs.
    /// </summary>
    private Dictionary<int, float> mSpeedRequirements;
    private RoadTerrainData mRoadRequirement;
    /// <summary>
    /// Jagged table indexed [surface][topography][gauge]; its four outer slots stay null until
    /// SetVelocity fills them.
    /// </summary>
    private int[][][] mVelocity = new int[4][][];

    public BrazilRoadSurface.SurfaceType Type { get; set; }

    public string Display
    {
      get
      {
        switch (this.Type)
        {
          case BrazilRoadSurface.SurfaceType.Highway:
            return CommonViewModel.GetLocalizedContent("Gearing_Highway");
          case BrazilRoadSurface.SurfaceType.NationalRoad:
            return CommonViewModel.GetLocalizedContent("Gearing_NationalRoad");
          case BrazilRoadSurface.SurfaceType.OffRoad:
            return CommonViewModel.GetLocalizedContent("Gearing_OffRoad");
          case BrazilRoadSurface.SurfaceType.City:
            return CommonViewModel.GetLocalizedContent("Gearing_City");
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Excluded from XML, so an instance deserialized through the parameterless constructor has
    /// this as null.
    /// </summary>
    [XmlIgnore]
    public Dictionary<int, float> SpeedRequirements
    {
      get
      {
        return this.mSpeedRequirements;
      }
    }

    [XmlIgnore]
    public RoadTerrainData RoadRequirement
    {
      get
      {
        return this.mRoadRequirement;
      }
    }

    /// <summary>
    /// Populates SpeedRequirements only; RoadRequirement stays null.
    /// </summary>
    public BrazilRoadSurface(BrazilRoadSurface.SurfaceType _type)
    {
      this.Type = _type;
      this.mSpeedRequirements = new Dictionary<int, float>();
      this.GenerateSpeedRequirements();
    }

    /// <summary>
    /// Populates RoadRequirement only; SpeedRequirements stays null.
    /// </summary>
    public BrazilRoadSurface(BrazilRoadSurface.SurfaceType _type, BrazilTopography _TopoType, BrazilUserGauge _gauge)
    {
      this.Type = _type;
      this.GenerateRoadRequirement(_TopoType, _gauge);
    }

    public BrazilRoadSurface()
    {
    }

    /// <summary>
    /// Rebuilds the velocity table first, so this works on any instance whose Type is set,
    /// including one made by the parameterless constructor; both arguments are dereferenced and
    /// must be non-null. The outer switch picks the surface row, the inner switch the topography
    /// column, and gaugeIndex the entry. A Type or topography outside the enums leaves
    /// mRoadRequirement unchanged. The argument order matches the one
    /// BrazilUserGauge.UpdateRoadData uses when it rebuilds this object. Example: Highway on Hill
    /// with a Balanced gauge reads mVelocity[0][1][1] = 32.
    /// </summary>
    public void GenerateRoadRequirement(BrazilTopography _Topo, BrazilUserGauge _gauge)
    {
      this.SetVelocity();
      int gaugeIndex = this.GetGaugeIndex(_gauge);
      switch (this.Type)
      {
        case BrazilRoadSurface.SurfaceType.Highway:
        switch (_Topo.Type)
        {
          case BrazilTopography.TopographyType.Plain:
            // All three grade-list entries are equal in every case here, so the gauge-based pick
            // in BrazilUserGauge.UpdateRoadData yields the same grade whichever gauge is chosen.
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 3.0, 3.0, 3.0}, 0.0, this.mVelocity[0][0][gaugeIndex], 0.5, 0.5, 2.5);
            break;
          case BrazilTopography.TopographyType.Hill:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 4.0, 4.0, 4.0 }, 0.0, this.mVelocity[0][1][gaugeIndex], 0.5, 0.75, 2.5);
            break;
          case BrazilTopography.TopographyType.Mountain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 5.0, 5.0, 5.0 }, 0.0, this.mVelocity[0][2][gaugeIndex], 1.0, 1.0, 2.5);
            break;
        }
        break;
      case BrazilRoadSurface.SurfaceType.NationalRoad:
        switch (_Topo.Type)
        {
          case BrazilTopography.TopographyType.Plain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 3.0, 3.0, 3.0 }, 0.0, this.mVelocity[1][0][gaugeIndex], 0.25, 0.5, 2.5);
            break;
          case BrazilTopography.TopographyType.Hill:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 5.0, 5.0, 5.0 }, 0.0, this.mVelocity[1][1][gaugeIndex], 0.5, 0.75, 2.5);
            break;
          case BrazilTopography.TopographyType.Mountain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 7.0, 7.0, 7.0 }, 0.0, this.mVelocity[1][2][gaugeIndex], 1.0, 1.0, 2.5);
            break;
        }
        break;
      case BrazilRoadSurface.SurfaceType.OffRoad:
        switch (_Topo.Type)
        {
          case BrazilTopography.TopographyType.Plain:
            // Off-road and city rows pass 4.0 as the last argument, while highway and
            // national-road rows pass 2.5.
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 5.0, 5.0, 5.0 }, 0.0, this.mVelocity[2][0][gaugeIndex], 0.0, 0.5, 4.0);
            break;
          case BrazilTopography.TopographyType.Hill:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 7.0, 7.0, 7.0 }, 0.0, this.mVelocity[2][1][gaugeIndex], 1.0, 0.75, 4.0);
            break;
          case BrazilTopography.TopographyType.Mountain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 15.0, 15.0, 15.0 }, 0.0, this.mVelocity[2][2][gaugeIndex], 2.0, 1.0, 4.0);
            break;
        }
        break;
      case BrazilRoadSurface.SurfaceType.City:
        switch (_Topo.Type)
        {
          case BrazilTopography.TopographyType.Plain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 5.0, 5.0, 5.0 }, 0.0, this.mVelocity[3][0][gaugeIndex], 0.0, 0.5, 4.0);
            break;
          case BrazilTopography.TopographyType.Hill:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 15.0, 15.0, 15.0 }, 0.0, this.mVelocity[3][1][gaugeIndex], 0.0, 0.75, 4.0);
            break;
          case BrazilTopography.TopographyType.Mountain:
            this.mRoadRequirement = new RoadTerrainData(new double[3]{ 25.0, 25.0, 25.0 }, 0.0, this.mVelocity[3][2][gaugeIndex], 0.5, 1.0, 4.0);
            break;
        }
        break;
      }
    }

    /// <summary>
    /// Maps FuelEconomy to 0, Balanced to 1 and Performance to 2; any other value falls back to 0,
    /// which keeps the lookup inside each three-entry row.
    /// </summary>
    private int GetGaugeIndex(BrazilUserGauge gauge)
    {
      if (gauge.Type == BrazilUserGauge.UserGaugeType.FuelEconomy)
        return 0;
      if (gauge.Type == BrazilUserGauge.UserGaugeType.Balanced)
        return 1;
      return gauge.Type == BrazilUserGauge.UserGaugeType.Performance ? 2 : 0;
    }

    /// <summary>
    /// Allocates fresh arrays on each call. Rows 0–3 are highway, national road, off-road and city,
    /// and columns 0–2 are plain, hill and mountain, as GenerateRoadRequirement indexes them.
    /// Within every row the values rise from the fuel-economy entry to the performance entry.
    /// </summary>
    private void SetVelocity()
    {
      int[] numArray1 = new int[3] { 34, 40, 43 };
      int[] numArray2 = new int[3] { 27, 32, 34 };
      int[] numArray3 = new int[3] { 22, 26, 28 };
      this.mVelocity[0] = new int[3][];
      this.mVelocity[0][0] = numArray1;
      this.mVelocity[0][1] = numArray2;
      this.mVelocity[0][2] = numArray3;
      int[] numArray4 = new int[3] { 34, 40, 43 };
      int[] numArray5 = new int[3] { 22, 26, 28 };
      int[] numArray6 = new int[3] { 16, 19, 21 };
      this.mVelocity[1] = new int[3][];
      this.mVelocity[1][0] = numArray4;
      this.mVelocity[1][1] = numArray5;
      this.mVelocity[1][2] = numArray6;
      int[] numArray7 = new int[3] { 22, 26, 28 };
      int[] numArray8 = new int[3] { 16, 19, 21 };
      int[] numArray9 = new int[3] { 8, 9, 10 };
      this.mVelocity[2] = new int[3][];
      this.mVelocity[2][0] = numArray7;
      this.mVelocity[2][1] = numArray8;
      this.mVelocity[2][2] = numArray9;
      int[] numArray10 = new int[3] { 22, 26, 28 };
      int[] numArray11 = new int[3] { 8, 9, 10 };
      int[] numArray12 = new int[3] { 5, 6, 7 };
      this.mVelocity[3] = new int[3][];
      this.mVelocity[3][0] = numArray10;
      this.mVelocity[3][1] = numArray11;
      this.mVelocity[3][2] = numArray12;
    }

    /// <summary>
    /// Each branch clears before adding, so the table holds only this type's entries and Add meets
    /// no duplicate keys. An unknown Type leaves it empty. The tables have 4 entries for highway, 5
    /// for national road, 15 for off-road and 4 for city, and in each one the values fall as the
    /// key grows.
    /// </summary>
    private void GenerateSpeedRequirements()
    {
      switch (this.Type)
      {
        case BrazilRoadSurface.SurfaceType.Highway:
          this.mSpeedRequirements.Clear();
          this.mSpeedRequirements.Add(1, 60f);
          this.mSpeedRequirements.Add(2, 30f);
          this.mSpeedRequirements.Add(3, 27.5f);
          this.mSpeedRequirements.Add(4, 25f);
          break;
        case BrazilRoadSurface.SurfaceType.NationalRoad:
          this.mSpeedRequirements.Clear();
          this.mSpeedRequirements.Add(1, 60f);
          this.mSpeedRequirements.Add(2, 45f);
          this.mSpeedRequirements.Add(3, 30f);
          this.mSpeedRequirements.Add(4, 25f);
          this.mSpeedRequirements.Add(5, 20f);
          break;
        case BrazilRoadSurface.SurfaceType.OffRoad:
          this.mSpeedRequirements.Clear();
          this.mSpeedRequirements.Add(1, 30f);
          this.mSpeedRequirements.Add(2, 20f);
          this.mSpeedRequirements.Add(3, 18.7f);
          this.mSpeedRequirements.Add(4, 17.3f);
          this.mSpeedRequirements.Add(5, 16f);
          this.mSpeedRequirements.Add(6, 14.7f);
          this.mSpeedRequirements.Add(7, 13.4f);
          this.mSpeedRequirements.Add(8, 12f);
          this.mSpeedRequirements.Add(9, 11.5f);
          this.mSpeedRequirements.Add(10, 10.9f);
          this.mSpeedRequirements.Add(11, 10.3f);
          this.mSpeedRequirements.Add(12, 9.7f);
          this.mSpeedRequirements.Add(13, 9.2f);
          this.mSpeedRequirements.Add(14, 8.6f);
          this.mSpeedRequirements.Add(15, 8f);
          break;
        case BrazilRoadSurface.SurfaceType.City:
          this.mSpeedRequirements.Clear();
          this.mSpeedRequirements.Add(1, 45f);
          this.mSpeedRequirements.Add(2, 30f);
          this.mSpeedRequirements.Add(3, 25f);
          this.mSpeedRequirements.Add(4, 20f);
          break;
      }
    }

    public enum SurfaceType
    {
      Highway,
      NationalRoad,
      OffRoad,
      City,
    }
  }
}
