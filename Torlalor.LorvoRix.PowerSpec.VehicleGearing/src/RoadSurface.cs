/*
 * Describes one kind of road surface and derives two tables from it. One is a map from integer
 * keys to speed values that depends on the surface alone; the other is a RoadTerrainData that
 * depends on surface and topography together. The single-argument constructor fills only the speed
 * map, the two-argument one only the terrain data, and the parameterless one neither, as
 * XmlSerializer requires. Both derived members are excluded from XML, so after deserialization
 * only Type is restored and GenerateRoadRequirement must be called again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class RoadSurface
    {
        public RoadSurface(SurfaceType _type)
        {
            Type = _type;
            // The dictionary must exist before GenerateSpeedRequirements adds to it; the
            // two-argument constructor skips this, leaving SpeedRequirements null.
            mSpeedRequirements = new Dictionary<Int32, Single>();

            GenerateSpeedRequirements();
        }

        public RoadSurface(SurfaceType _type, Topography _TopoType)
        {
            Type = _type;
            // Type has to be set first, because the grade table is picked by surface and
            // topography together.
            GenerateRoadRequirement(_TopoType);
        }
        
        /// <summary>
        /// Leaves Type at Highway, the enum's zero value, and both derived members null.
        /// </summary>
        public RoadSurface()
        {
            
        }

        public enum SurfaceType
        {
            Highway,
            NationalRoad,
            OffRoad,
            City
        }

        public SurfaceType Type { get; set; }

        /// <summary>
        /// Each surface maps to a "Gearing_" resource key; a value cast from outside the enum gives
        /// an empty string.
        /// </summary>
        public string Display 
        {
            get
            {
                switch (Type)
                {
                    case SurfaceType.Highway:
                        return CommonViewModel.GetLocalizedContent("Gearing_Highway");
                    
                    case SurfaceType.NationalRoad:
                        return CommonViewModel.GetLocalizedContent("Gearing_NationalRoad");

                    case SurfaceType.OffRoad:
                        return CommonViewModel.GetLocalizedContent("Gearing_OffRoad");

                    case SurfaceType.City:
                        return CommonViewModel.GetLocalizedContent("Gearing_City");

                    default:
                        return String.Empty;
                }
            }
        }
        
        #region Data Fields
        private Dictionary<Int32, Single> mSpeedRequirements;
        private RoadTerrainData mRoadRequirement;
        #endregion

        #region Public Properties
        /// <summary>
        /// Returned by reference, so a caller that changes the dictionary changes this surface's
        /// table.
        /// </summary>
        [XmlIgnore]
        public Dictionary<Int32, Single> SpeedRequirements
        {
            get { return mSpeedRequirements; }
        }
       
        [XmlIgnore]
        public RoadTerrainData RoadRequirement 
        {
            get { return mRoadRequirement; } 
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A nested switch on surface and topography picks one of twelve fixed tables and replaces
        /// mRoadRequirement. If either type is outside its enum, no case matches and the previous
        /// value, or null, stays. Every grade array has exactly three non-decreasing entries,
        /// because UserGauge.UpdateRoadData chooses among them by index 0, 1 or 2 for fuel economy,
        /// balanced and performance. Example: Highway over Hill gives {1.5, 1.75, 2.0}, and a
        /// Balanced gauge later takes 1.75.
        /// </summary>
        public void GenerateRoadRequirement(Topography _Topo)
        {
            Double[] gradeArray;
            switch (Type)
            {
                case SurfaceType.Highway:
                {
                    // _Topo must not be null, since its Type is read directly.
                    switch (_Topo.Type)
                    {
                        case Topography.TopographyType.Plain:
                        {
                            gradeArray = new Double[] { 0.5, 0.75, 1.0 };
                            // The last argument is 2.5 in every Highway and NationalRoad table and
                            // 4.0 in every OffRoad and City table.
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 60.0, 0.5, 0.5, 2.5);
                        }
                        break;

                        case Topography.TopographyType.Hill:
                        {
                            gradeArray = new Double[] { 1.5, 1.75, 2.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 30.0, 0.5, 0.75, 2.5);
                        }
                        break;

                        case Topography.TopographyType.Mountain:
                        {
							gradeArray = new Double[] { 3.0, 3.5, 4.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 25.0, 1.0, 1.0, 2.5);
                        }
                        break;
                    }
                }
                break;
                
                case SurfaceType.NationalRoad:
                {
                    switch (_Topo.Type)
                    {
                        case Topography.TopographyType.Plain:
                        {
                            gradeArray = new Double[] { 1.75, 1.875, 2.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 45.0, 0.25, 0.5, 2.5);
                        }
                        break;

                        case Topography.TopographyType.Hill:
                        {
                            gradeArray = new Double[] { 2.5, 2.75, 3.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 30.0, 0.5, 0.75, 2.5);
                        }
                        break;

                        case Topography.TopographyType.Mountain:
                        {
                            gradeArray = new Double[] { 4.0, 4.5, 5.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 20.0, 1.0, 1.0, 2.5);
                        }
                        break;
                    }
                }
                break;
                
                case SurfaceType.OffRoad:
                {
                    switch (_Topo.Type)
                    {
                        case Topography.TopographyType.Plain:
                        {
                            // All three grades are 2.0, so every gauge type ends up with the same
                            // grade on plain off-road terrain.
                            gradeArray = new Double[] { 2.0, 2.0, 2.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 20.0, 0.0, 0.5, 4.0);
                        }
                        break;

                        case Topography.TopographyType.Hill:
                        {
							gradeArray = new Double[] { 7.0, 7.5, 8.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 12.0, 1.0, 0.75, 4.0);
                        }
                        break;

                        case Topography.TopographyType.Mountain:
                        {
							gradeArray = new Double[] { 13.0, 14.0, 15.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 8.0, 2.0, 1.0, 4.0);
                        }
                        break;
                    }
                }
                break;
                
                case SurfaceType.City:
                {
                    switch (_Topo.Type)
                    {
                        case Topography.TopographyType.Plain:
                        {
                            // City plain and hill tables also repeat one grade, so the gauge type
                            // makes no difference there.
                            gradeArray = new Double[] { 1.0, 1.0, 1.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 45.0, 0.0, 0.5, 4.0);
                        }
                        break;

                        case Topography.TopographyType.Hill:
                        {
                            gradeArray = new Double[] { 2.0, 2.0, 2.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 30.0, 0.0, 0.75, 4.0);
                        }
                        break;

                        case Topography.TopographyType.Mountain:
                        {
							gradeArray = new Double[] { 3.5, 3.75, 4.0 };
                            mRoadRequirement = new RoadTerrainData(gradeArray, 0, 20.0, 0.5, 1.0, 4.0);
                        }
                        break;
                    }
                }
                break;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the map with keys from 1 upward and no gaps, and values never rise as the key
        /// grows. It has 4 entries for Highway, 5 for NationalRoad, 15 for OffRoad and 4 for City.
        /// Each case clears first so that a repeated call does not throw on a duplicate key in Add.
        /// mSpeedRequirements must already exist.
        /// </summary>
        private void GenerateSpeedRequirements()
        {
            switch (Type)
            {
                case SurfaceType.Highway:
                {
                    mSpeedRequirements.Clear();
                    mSpeedRequirements.Add(1, 60.0f);
                    mSpeedRequirements.Add(2, 30.0f);
                    mSpeedRequirements.Add(3, 27.5f);
                    mSpeedRequirements.Add(4, 25.0f);
                }
                break;

                case SurfaceType.NationalRoad:
                {
                    mSpeedRequirements.Clear();
                    mSpeedRequirements.Add(1, 60.0f);
                    mSpeedRequirements.Add(2, 45.0f);
                    mSpeedRequirements.Add(3, 30.0f);
                    mSpeedRequirements.Add(4, 25.0f);
                    mSpeedRequirements.Add(5, 20.0f);
                }
                break;

                case SurfaceType.OffRoad:
                {
                    mSpeedRequirements.Clear();
                    mSpeedRequirements.Add(1, 30.0f);
                    // From key 2 the values fall in steps of about 1.33 down to 12.0 at key 8,
                    // then in steps of about 0.57 down to 8.0 at key 15.
                    mSpeedRequirements.Add(2, 20.0f);
                    mSpeedRequirements.Add(3, 18.7f);
                    mSpeedRequirements.Add(4, 17.3f);
                    mSpeedRequirements.Add(5, 16.0f);
                    mSpeedRequirements.Add(6, 14.7f);
                    mSpeedRequirements.Add(7, 13.4f);
                    mSpeedRequirements.Add(8, 12.0f);
                    mSpeedRequirements.Add(9, 11.5f);
                    mSpeedRequirements.Add(10, 10.9f);
                    mSpeedRequirements.Add(11, 10.3f);
                    mSpeedRequirements.Add(12, 9.7f);
                    mSpeedRequirements.Add(13, 9.2f);
                    mSpeedRequirements.Add(14, 8.6f);
                    mSpeedRequirements.Add(15, 8.0f);
                }
                break;

                case SurfaceType.City:
                {
                    mSpeedRequirements.Clear();
                    mSpeedRequirements.Add(1, 45.0f);
                    mSpeedRequirements.Add(2, 30.0f);
                    mSpeedRequirements.Add(3, 25.0f);
                    mSpeedRequirements.Add(4, 20.0f);
                }
                break;
            }
        }
        #endregion
    }
}
