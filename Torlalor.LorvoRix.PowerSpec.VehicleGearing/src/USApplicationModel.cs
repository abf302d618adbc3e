/*
 * Derives the aerodynamic inputs for a chosen vehicle application: a frontal area and a drag
 * coefficient, both read from tables that MakeAreaList and MakeCdList fill with fixed numbers. Six
 * haul types (bulk hauler, flatbed, heavy hauler, less-than-truckload, line-haul truckload and
 * regional haul) are looked up by a key joined from the cab, sleeper and trailer types. The other
 * thirteen US types each use a row named after the type itself. NeedVehicleConfigData tells
 * callers when the cab, sleeper and trailer choices are needed, and USApplicationCategory groups
 * the US types. Setters raise change notices through the inherited OnPropertyChanged so that bound
 * views re-read Area and DragCoefficient.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{   
    #region USApplicationModel
    public class USApplicationModel : BaseModel
    {
        /// <summary>
        /// Both tables are built here so that CDList and AreaList return filled dictionaries even
        /// before Area or DragCoefficient has been read.
        /// </summary>
        public USApplicationModel()
        {
            MakeAreaList();
            MakeCdList();
        }


        /// <summary>
        /// The getter overwrites this field on every read, so a value written through the setter
        /// only lasts until the next get.
        /// </summary>
        private bool m_NeedVehicleConfigData = true;

        private Dictionary<string, double> m_CDList;
        private Dictionary<string, double> m_AreaList;

        /// <summary>
        /// The tables are rebuilt from constants on every read of DragCoefficient or Area, so they
        /// are excluded from XML serialization. These properties return whichever dictionary was
        /// built most recently.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, double> CDList
        {
            get { return m_CDList; }
        }

        [XmlIgnore]
        public Dictionary<string, double> AreaList
        {
            get { return m_AreaList; }
        }


        /// <summary>
        /// Sorts all nineteen US_ types into four groups: LNH (six types, including US_MotorCoach),
        /// HVH (three), VOC (five) and RH (five). The grouping does not match the lookup split used
        /// by Area; for example, US_MotorCoach is LNH here but has its own table rows, and
        /// US_HeavyHauler is HVH here but uses the cab-sleeper-trailer key.
        /// </summary>
        [XmlIgnore]
        public USApplicationCategory USApplicationCategory
        {
            get
            {
                if (mApplication != null)
                {
                    switch (mApplication.Type)
                    {
                        case USApplication.USApplicationType.US_BulkHauler:
                        case USApplication.USApplicationType.US_Flatbed:
                        case USApplication.USApplicationType.US_LessThanTruckload:
                        case USApplication.USApplicationType.US_LineHaulTruckload:
                        case USApplication.USApplicationType.US_MotorCoach:
                        case USApplication.USApplicationType.US_RegionalHaul:
                            return USApplicationCategory.LNH;
                        case USApplication.USApplicationType.US_BTrainDouble:
                        case USApplication.USApplicationType.US_HeavyHauler:
                        case USApplication.USApplicationType.US_Logger:
                            return USApplicationCategory.HVH;
                        case USApplication.USApplicationType.US_Dump:
                        case USApplication.USApplicationType.US_FireTruck:
                        case USApplication.USApplicationType.US_Mixer:
                        case USApplication.USApplicationType.US_RecreationalVehicle:
                        case USApplication.USApplicationType.US_Refuse:
                            return USApplicationCategory.VOC;
                        case USApplication.USApplicationType.US_PickupAndDelivery:
                        case USApplication.USApplicationType.US_SchoolBus:
                        case USApplication.USApplicationType.US_ShuttleBus:
                        case USApplication.USApplicationType.US_StepVan:
                        case USApplication.USApplicationType.US_TransitBus:
                            return USApplicationCategory.RH;
                    }
                }
                // This is reached when Application is null or its type is one of the unprefixed
                // names, none of which has a case above.
                return USApplicationCategory.None;
            }
        }

        /// <summary>
        /// The result depends only on Application. It is false for exactly the thirteen types that
        /// have their own rows in both tables. It is true for a null Application, for the six types
        /// whose Area and DragCoefficient need a cab, sleeper and trailer, and for the unprefixed
        /// names.
        /// </summary>
        public bool NeedVehicleConfigData
        {
            get
            {
                // The field is reset on each read, so a stale false from an earlier application
                // cannot carry over once the type changes.
                m_NeedVehicleConfigData = true;
                if (Application == null)
                    return m_NeedVehicleConfigData;
                // This list must stay in step with the standalone rows in MakeAreaList and
                // MakeCdList. If a type is added here without its own rows, Area would look up a
                // key that is not in the tables.
                if ((Application.Type == USApplication.USApplicationType.US_BTrainDouble) ||
                    (Application.Type == USApplication.USApplicationType.US_Refuse) ||
                    (Application.Type == USApplication.USApplicationType.US_Dump) ||
                    (Application.Type == USApplication.USApplicationType.US_Mixer) ||
                    (Application.Type == USApplication.USApplicationType.US_Logger) ||
                    (Application.Type == USApplication.USApplicationType.US_FireTruck) ||
                    (Application.Type == USApplication.USApplicationType.US_RecreationalVehicle) ||
                    (Application.Type == USApplication.USApplicationType.US_StepVan) ||
                    (Application.Type == USApplication.USApplicationType.US_PickupAndDelivery) ||
                    (Application.Type == USApplication.USApplicationType.US_SchoolBus) ||
                    (Application.Type == USApplication.USApplicationType.US_TransitBus) ||
                    (Application.Type == USApplication.USApplicationType.US_ShuttleBus) ||
                    (Application.Type == USApplication.USApplicationType.US_MotorCoach))
                {
                    m_NeedVehicleConfigData = false;
                }
                return m_NeedVehicleConfigData;
            }
            set
            {
                m_NeedVehicleConfigData = value;
            }
        }

        USApplication mApplication;
        /// <summary>
        /// Assigning an application raises notices for Area, DragCoefficient and RollingFactor as
        /// well, because all of them are derived from the type. USApplicationCategory and
        /// NeedVehicleConfigData get no notice of their own.
        /// </summary>
        public USApplication Application
        {
          get { return mApplication; }
          set
          {
              mApplication = value;
              OnPropertyChanged("Application");
              OnPropertyChanged("Area");
              OnPropertyChanged("DragCoefficient");
              OnPropertyChanged("RollingFactor");
          }
        }

        USCabStyle m_CabStyle;
        /// <summary>
        /// Changing the cab, sleeper or trailer raises its own name along with Area and
        /// DragCoefficient, so bound views showing those values are refreshed by these setters.
        /// </summary>
        public USCabStyle CabStyle
        {
            get { return m_CabStyle; }
            set 
            {
                m_CabStyle = value;
                OnPropertyChanged("CabStyle");
                OnPropertyChanged("Area");
                OnPropertyChanged("DragCoefficient");
            }
        }

        USSleeper m_USSleeper;
        public USSleeper Sleeper
        {
            get { return m_USSleeper; }
            set
            {
                m_USSleeper = value;
                OnPropertyChanged("Sleeper");
                OnPropertyChanged("Area");
                OnPropertyChanged("DragCoefficient");
            }
        }

        USTrailer m_USTrailer;
        public USTrailer Trailer
        {
            get { return m_USTrailer; }
            set
            {
                m_USTrailer = value;
                OnPropertyChanged("Trailer");
                OnPropertyChanged("Area");
                OnPropertyChanged("DragCoefficient");
            }
        }

        /// <summary>
        /// A nullable value, so "not entered" stays distinct from zero. Only its own name is raised
        /// on change.
        /// </summary>
        int? m_AccessoryPowerLost;
        public int? AccessoryPowerLost
        {
          get { return m_AccessoryPowerLost; }
          set
          {
              m_AccessoryPowerLost = value;
              OnPropertyChanged("AccessoryPowerLost");
            }
         }

        /// <summary>
        /// Returns 0 when there is no application. Otherwise the value comes from the area table,
        /// using either the combined cab-sleeper-trailer key or the type name, depending on the
        /// type. Dictionary lookups need an exact key match, so an unmatched combination or type is
        /// not silently replaced by a default.
        /// </summary>
        public double Area
        {
            get
            {
                if (mApplication != null)
                {
                    // The table is rebuilt before each lookup, so the value always reflects the
                    // constants in MakeAreaList.
                    MakeAreaList();

                    switch (mApplication.Type)
                    {
                        case USApplication.USApplicationType.US_BulkHauler:
                        case USApplication.USApplicationType.US_Flatbed:
                        case USApplication.USApplicationType.US_HeavyHauler:
                        case USApplication.USApplicationType.US_LessThanTruckload:
                        case USApplication.USApplicationType.US_LineHaulTruckload:
                        case USApplication.USApplicationType.US_RegionalHaul:
                            {
                                // The key joins the three enum names with hyphens. For example,
                                // ModernFront, MidRoof and FlatBed give
                                // "ModernFront-MidRoof-FlatBed", which is 95.625. CabStyle,
                                // Sleeper and Trailer must all be set, and the sleeper's type name
                                // must be DayCab, MidRoof or RaisedRoof to match a row.
                                return m_AreaList[CabStyle.Type + "-" + Sleeper.Type + "-" + Trailer.Type];
                            }
                        default:
                            {
                                // This uses the full enum name, prefix included. For example,
                                // US_Dump looks up "US_Dump" and returns 127.5.
                                return m_AreaList[mApplication.Type.ToString()];
                            }
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Follows the same key rules as Area, but reads the drag coefficient table instead, and
        /// returns 0 when there is no application.
        /// </summary>
        public double DragCoefficient
        {
            get
            {
                // Unlike in Area, this rebuild runs even when no application is set.
                MakeCdList();

                if (mApplication != null)
                {
                    switch (mApplication.Type)
                    {
                        case USApplication.USApplicationType.US_BulkHauler:
                        case USApplication.USApplicationType.US_Flatbed:
                        case USApplication.USApplicationType.US_HeavyHauler:
                        case USApplication.USApplicationType.US_LessThanTruckload:
                        case USApplication.USApplicationType.US_LineHaulTruckload:
                        case USApplication.USApplicationType.US_RegionalHaul:
                            {
                                // For example, ModernFront, MidRoof and Tanker form
                                // "ModernFront-MidRoof-Tanker", which gives 0.5825, while the same
                                // cab with a FlatBed trailer gives 0.6103.
                                return m_CDList[CabStyle.Type + "-" + Sleeper.Type + "-" + Trailer.Type];
                            }
                        default:
                            {
                                return m_CDList[mApplication.Type.ToString()];
                            }
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        #region Populate m_CDList
        /// <summary>
        /// Replaces the drag table with a new dictionary holding 36 combined keys (3 cab styles × 3
        /// sleeper names × 4 trailers) and 13 type-name keys. Dictionary.Add throws on a duplicate
        /// key, so every key added here must be distinct.
        /// </summary>
        private void MakeCdList()
        {
            m_CDList = new Dictionary<string, double>();

            #region Line-Haul/Regional-Haul CD

            //Classic-DayCab-x
            m_CDList.Add("Classic-DayCab-EnclosedVan", 0.608); 
            m_CDList.Add("Classic-DayCab-CarHauler", 0.760);
            m_CDList.Add("Classic-DayCab-Tanker", 0.6384);
            m_CDList.Add("Classic-DayCab-FlatBed", 0.6688);

            //Classic-MidRoof-x
            m_CDList.Add("Classic-MidRoof-EnclosedVan", 0.6004); 
            m_CDList.Add("Classic-MidRoof-CarHauler", 0.7505);
            m_CDList.Add("Classic-MidRoof-Tanker", 0.6304);
            m_CDList.Add("Classic-MidRoof-FlatBed", 0.6604);

            //Classic-RaisedRoof-x
            m_CDList.Add("Classic-RaisedRoof-EnclosedVan", 0.5928); 
            m_CDList.Add("Classic-RaisedRoof-CarHauler", 0.7410);
            m_CDList.Add("Classic-RaisedRoof-Tanker", 0.6224);
            m_CDList.Add("Classic-RaisedRoof-FlatBed", 0.6521);

            //ModernFront-DayCab-x
            m_CDList.Add("ModernFront-DayCab-EnclosedVan", 0.5624); 
            m_CDList.Add("ModernFront-DayCab-CarHauler", 0.7030);
            m_CDList.Add("ModernFront-DayCab-Tanker", 0.5905);
            m_CDList.Add("ModernFront-DayCab-FlatBed", 0.6186);

            //ModernFront-MidRoof-x
            m_CDList.Add("ModernFront-MidRoof-EnclosedVan", 0.5548); 
            m_CDList.Add("ModernFront-MidRoof-CarHauler", 0.6935); 
            m_CDList.Add("ModernFront-MidRoof-Tanker", 0.5825);
            m_CDList.Add("ModernFront-MidRoof-FlatBed", 0.6103);

            //ModernFront-RaisedRoof-x
            m_CDList.Add("ModernFront-RaisedRoof-EnclosedVan", 0.5472); 
            m_CDList.Add("ModernFront-RaisedRoof-CarHauler", 0.6840);
            m_CDList.Add("ModernFront-RaisedRoof-Tanker", 0.5746);
            m_CDList.Add("ModernFront-RaisedRoof-FlatBed", 0.6019);

            //VeryAeroDynamicFront-DayCab-x
            m_CDList.Add("VeryAeroDynamicFront-DayCab-EnclosedVan", 0.5320); 
            m_CDList.Add("VeryAeroDynamicFront-DayCab-CarHauler", 0.6650); 
            m_CDList.Add("VeryAeroDynamicFront-DayCab-Tanker", 0.5586);
            m_CDList.Add("VeryAeroDynamicFront-DayCab-FlatBed", 0.5852);

            //VeryAeroDynamicFront-MidRoof-x
            m_CDList.Add("VeryAeroDynamicFront-MidRoof-EnclosedVan", 0.5244); 
            m_CDList.Add("VeryAeroDynamicFront-MidRoof-CarHauler", 0.6555);
            m_CDList.Add("VeryAeroDynamicFront-MidRoof-Tanker", 0.5506);
            m_CDList.Add("VeryAeroDynamicFront-MidRoof-FlatBed", 0.5768);

            //VeryAeroDynamicFront-RaisedRoof-x
            m_CDList.Add("VeryAeroDynamicFront-RaisedRoof-EnclosedVan", 0.5168); 
            m_CDList.Add("VeryAeroDynamicFront-RaisedRoof-CarHauler", 0.6460); 
            m_CDList.Add("VeryAeroDynamicFront-RaisedRoof-Tanker", 0.5420);
            m_CDList.Add("VeryAeroDynamicFront-RaisedRoof-FlatBed", 0.5685);

            #endregion

            // These thirteen rows serve the types that Area and DragCoefficient resolve by type
            // name. The keys come from ToString, so they spell the full member name, for example
            // "US_Logger" at 0.6992.
            m_CDList.Add(USApplication.USApplicationType.US_BTrainDouble.ToString(), 0.7022);
            m_CDList.Add(USApplication.USApplicationType.US_Refuse.ToString(), 0.6402);
            m_CDList.Add(USApplication.USApplicationType.US_Dump.ToString(), 0.6384);
            m_CDList.Add(USApplication.USApplicationType.US_Mixer.ToString(), 0.6402);
            m_CDList.Add(USApplication.USApplicationType.US_Logger.ToString(), 0.6992);
            m_CDList.Add(USApplication.USApplicationType.US_FireTruck.ToString(), 0.6688);
            m_CDList.Add(USApplication.USApplicationType.US_RecreationalVehicle.ToString(), 0.4402);
            m_CDList.Add(USApplication.USApplicationType.US_StepVan.ToString(), 0.56);
            m_CDList.Add(USApplication.USApplicationType.US_PickupAndDelivery.ToString(), 0.56);
            m_CDList.Add(USApplication.USApplicationType.US_SchoolBus.ToString(), 0.4402);
            m_CDList.Add(USApplication.USApplicationType.US_TransitBus.ToString(), 0.4402);
            m_CDList.Add(USApplication.USApplicationType.US_MotorCoach.ToString(), 0.4402);
            m_CDList.Add(USApplication.USApplicationType.US_ShuttleBus.ToString(), 0.4402);

        }
        #endregion

        #region Make Area
        /// <summary>
        /// Fills the area table with the same 49 keys as MakeCdList, so every key that
        /// DragCoefficient can find also resolves here. A key added to one table without the other
        /// would let only one of the two properties succeed.
        /// </summary>
        private void MakeAreaList()
        {
            m_AreaList = new Dictionary<string, double>();
            #region Line-Haul/Regional-Haul Area


            //Classic-DayCab-x
            m_AreaList.Add("Classic-DayCab-EnclosedVan", 108.375);
            m_AreaList.Add("Classic-DayCab-CarHauler", 108.375);
            m_AreaList.Add("Classic-DayCab-Tanker", 108.375);
            // Among the combined keys, only a FlatBed trailer changes the area: 78.625 with
            // DayCab, 95.625 with MidRoof and 108.375 with RaisedRoof. Every other trailer gives
            // 108.375.
            m_AreaList.Add("Classic-DayCab-FlatBed", 78.625);

            //Classic-MidRoof-x
            m_AreaList.Add("Classic-MidRoof-EnclosedVan", 108.375);
            m_AreaList.Add("Classic-MidRoof-CarHauler", 108.375);
            m_AreaList.Add("Classic-MidRoof-Tanker", 108.375);
            m_AreaList.Add("Classic-MidRoof-FlatBed", 95.625);

            //Classic-RaisedRoof-x
            m_AreaList.Add("Classic-RaisedRoof-EnclosedVan", 108.375);
            m_AreaList.Add("Classic-RaisedRoof-CarHauler", 108.375);
            m_AreaList.Add("Classic-RaisedRoof-Tanker", 108.375);
            m_AreaList.Add("Classic-RaisedRoof-FlatBed", 108.375);

            //ModernFront-DayCab-x
            m_AreaList.Add("ModernFront-DayCab-EnclosedVan", 108.375);
            m_AreaList.Add("ModernFront-DayCab-CarHauler", 108.375);
            m_AreaList.Add("ModernFront-DayCab-Tanker", 108.375);
            m_AreaList.Add("ModernFront-DayCab-FlatBed", 78.625);

            //ModernFront-MidRoof-x
            m_AreaList.Add("ModernFront-MidRoof-EnclosedVan", 108.375);
            m_AreaList.Add("ModernFront-MidRoof-CarHauler", 108.375);
            m_AreaList.Add("ModernFront-MidRoof-Tanker", 108.375);
            m_AreaList.Add("ModernFront-MidRoof-FlatBed", 95.625);

            //ModernFront-RaisedRoof-x
            m_AreaList.Add("ModernFront-RaisedRoof-EnclosedVan", 108.375);
            m_AreaList.Add("ModernFront-RaisedRoof-CarHauler", 108.375);
            m_AreaList.Add("ModernFront-RaisedRoof-Tanker", 108.375);
            m_AreaList.Add("ModernFront-RaisedRoof-FlatBed", 108.375);

            //VeryAeroDynamicFront-DayCab-x
            m_AreaList.Add("VeryAeroDynamicFront-DayCab-EnclosedVan", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-DayCab-CarHauler", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-DayCab-Tanker", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-DayCab-FlatBed", 78.625);

            //VeryAeroDynamicFront-MidRoof-x
            m_AreaList.Add("VeryAeroDynamicFront-MidRoof-EnclosedVan", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-MidRoof-CarHauler", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-MidRoof-Tanker", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-MidRoof-FlatBed", 95.625);

            //VeryAeroDynamicFront-RaisedRoof-x
            m_AreaList.Add("VeryAeroDynamicFront-RaisedRoof-EnclosedVan", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-RaisedRoof-CarHauler", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-RaisedRoof-Tanker", 108.375);
            m_AreaList.Add("VeryAeroDynamicFront-RaisedRoof-FlatBed", 108.375);

            #endregion

            // These are the standalone areas for the thirteen types outside the combined-key
            // group, for example "US_StepVan" at 70.
            m_AreaList.Add(USApplication.USApplicationType.US_BTrainDouble.ToString(), 108.375);
            m_AreaList.Add(USApplication.USApplicationType.US_Refuse.ToString(), 94.0);
            m_AreaList.Add(USApplication.USApplicationType.US_Dump.ToString(), 127.5);
            m_AreaList.Add(USApplication.USApplicationType.US_Mixer.ToString(), 102.125);
            m_AreaList.Add(USApplication.USApplicationType.US_Logger.ToString(), 78.625); 
            m_AreaList.Add(USApplication.USApplicationType.US_FireTruck.ToString(), 90);
            m_AreaList.Add(USApplication.USApplicationType.US_RecreationalVehicle.ToString(), 90);
            m_AreaList.Add(USApplication.USApplicationType.US_StepVan.ToString(), 70);
            m_AreaList.Add(USApplication.USApplicationType.US_PickupAndDelivery.ToString(), 78.625);
            m_AreaList.Add(USApplication.USApplicationType.US_SchoolBus.ToString(), 74);
            m_AreaList.Add(USApplication.USApplicationType.US_TransitBus.ToString(), 74);
            m_AreaList.Add(USApplication.USApplicationType.US_MotorCoach.ToString(), 80);
            m_AreaList.Add(USApplication.USApplicationType.US_ShuttleBus.ToString(), 74);

        }
        #endregion

    #endregion
    }
}
