/*
 * Manages trip templates, each a named set of trip parameters, between the database and the
 * editing screen. TripTemplateData reloads the stored templates through
 * ReportManager.Instance.Query on every read. AllTripParametersList builds a fresh, unselected
 * entry with a localized display name for every calculated and regular system name. Saving
 * flattens a template's selected parameters into a comma-separated string of their integer system
 * ids and sends it through ReportManager.Instance.Input as an add or an update. Load failures are
 * logged and rethrown, while save and delete failures are logged and returned as false.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System;
    using System.Collections.ObjectModel;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    using Torlalor.LorvoRix.Common.Logging;
    using MultilingualFramework.ViewModels;
    using System.Windows;

    public class ConfigureTripTemplates 
    {
        #region Properties

        /// <summary>
        /// Shared by the constructor and every read of TripTemplateData. It is passed by ref, so
        /// the query may fill or replace it.
        /// </summary>
        private ObservableCollection<TripTemplate> m_TripTemplateData;

        private ObservableCollection<TripTemplateParameter> m_AllTripParametersList;

        public ObservableCollection<TripTemplate> TripTemplateData 
        {
            // Queries the database on each read, and any load failure propagates out of the
            // getter.
            get
            {
                LoadTripTemplateData();
                return m_TripTemplateData;
            }
            
        }

        public ObservableCollection<TripTemplateParameter> AllTripParametersList
        {
            get
            {
                // Rebuilt on every read, so its entries are new objects with IsSelected false and
                // selections made on an earlier list are not kept.
                m_AllTripParametersList = new ObservableCollection<TripTemplateParameter>();

                TripTemplateParameter tripParameter;

                // Get all system names
                SystemName[] systemNames = ReportManager.Instance.TripParameterList;
                SystemName[] calculatedSystemNames = ReportManager.Instance.CalculatedTripParameterList;
                // Calculated names go first and regular names after. With 2 calculated and 3
                // regular names the array has 5 entries: calculated ones at indexes 0 to 1 and
                // regular ones at 2 to 4.
                SystemName[] allSystemNames = new SystemName[systemNames.Length + calculatedSystemNames.Length];
                Array.Copy(calculatedSystemNames, 0, allSystemNames, 0, calculatedSystemNames.Length);
                Array.Copy(systemNames, 0, allSystemNames, calculatedSystemNames.Length, systemNames.Length);

                foreach (SystemName systemName in allSystemNames)
                {
                    // The display name comes from the localized content keyed by "SystemName_"
                    // plus the enum member's name.
                    tripParameter = new TripTemplateParameter(systemName, CommonViewModel.GetLocalizedContent("SystemName_" + systemName.ToString()));
                    m_AllTripParametersList.Add(tripParameter);
                }

                return m_AllTripParametersList;
            } 
       }

        #endregion

        public ConfigureTripTemplates()
        {
            // Created before the first load so that the query's ref parameter starts with a
            // collection.
            m_TripTemplateData = new ObservableCollection<TripTemplate>();
            LoadTripTemplateData();
        }

        #region Private methods

        /// <summary>
        /// Private method to get template data
        /// </summary>
        private void LoadTripTemplateData()
        {
            try
            {
                ReportManager.Instance.Query.GetTripTemplateData(ref m_TripTemplateData);
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripTemplates->LoadTripTemplateData() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                // Rethrown so that construction fails instead of leaving an unloaded template
                // list.
                throw;
            }
        }

        /// <summary>
        /// This method is used to update Trip Template Data in database
        /// </summary>
        /// <param name="tripTemplate"></param>
        /// <param name="IsNewTemplate"></param>
        /// <returns></returns>
        public bool UpdateTripTemplateData(TripTemplate tripTemplate, bool IsNewTemplate)
        {
            try
            {
                // Built before choosing add or update, so a failure here is caught below and
                // returns false.
                string tripParameterIds = GetTripParameterIds(tripTemplate.TripParametersList);
                // A new template is added by name, while an existing one is updated under its
                // TemplateId.
                if (IsNewTemplate)
                {
                    return ReportManager.Instance.Input.AddTripTemplate(tripTemplate.TripTemplateName, tripParameterIds);
                }
                else
                {
                    return ReportManager.Instance.Input.UpdateTripTemplate(tripTemplate.TemplateId, tripTemplate.TripTemplateName, tripParameterIds);
                }
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripTemplates->UpdateTripTemplateData() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }   
        }

        /// <summary>
        /// This method is used to delete Trip Template Data in database
        /// </summary>
        /// <param name="tripTemplate"></param>
        /// <returns></returns>
        public bool DeleteTripTemplate(TripTemplate tripTemplate)
        {
           try
           {
                // Only the TemplateId of the passed template is used.
                return ReportManager.Instance.Input.DeleteTripTemplate(tripTemplate.TemplateId);
           }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripTemplates->DeleteTripTemplate() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// This method is used to get Trip Parameter Ids
        /// </summary>
        /// <param name="tripTemplateParameter"></param>
        /// <returns></returns>
        private string GetTripParameterIds(ObservableCollection<TripTemplateParameter> tripTemplateParameter)
        {
            string parameterIds = string.Empty;

            try
            {
                foreach (TripTemplateParameter tripParameter in tripTemplateParameter)
                {
                    if (tripParameter.IsSelected)
                    {
                        // Each selected parameter contributes its SystemName cast to int, joined
                        // by commas in list order. A template with nothing selected produces an
                        // empty string.
                        parameterIds = string.IsNullOrEmpty(parameterIds) ? ((int)tripParameter.SystemId).ToString()
                                        : parameterIds + "," + ((int)tripParameter.SystemId).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while walking the list, such as one from a null list, is logged and
                // rethrown to UpdateTripTemplateData, which turns it into false.
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripTemplates->GetTripParameterIds() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

            return parameterIds;
        }

        #endregion
    }
}
