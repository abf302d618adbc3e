/*
 * Wraps one of three terrain kinds (plain, hill or mountain) and supplies its localized label;
 * BrazilRoadSurface.GenerateRoadRequirement reads Type to pick the velocity column and grade
 * values.
 */
using MultilingualFramework.ViewModels;
using System;
using System.Data.SqlClient;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
  public class BrazilTopography
  {
    public BrazilTopography.TopographyType Type { get; set; }

    public string Display
    {
      get
      {
        switch (this.Type)
        {
          case BrazilTopography.TopographyType.Hill:
            return CommonViewModel.GetLocalizedContent("Gearing_Hill");
          case BrazilTopography.TopographyType.Mountain:
            return CommonViewModel.GetLocalizedContent("Gearing_Mountain");
          case BrazilTopography.TopographyType.Plain:
            return CommonViewModel.GetLocalizedContent("Gearing_Plain");
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Leaves Type at its default, Plain, the first enum member.
    /// </summary>
    public BrazilTopography()
    {
    }

    public BrazilTopography(BrazilTopography.TopographyType _type)
    {
      this.Type = _type;
    }

    public enum TopographyType
    {
      Plain,
      Hill,
      Mountain,
    }
  }
}
