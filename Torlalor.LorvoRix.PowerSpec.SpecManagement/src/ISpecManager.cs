using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public interface ISpecManager
    {
        ObservableCollection<SpecInformation> SpecCollection
        {
            get;
        }        

        #region Spec Manager Common Functions
        /// <summary>
        /// Abstract the code from TestConsoleApp for GetSpecList
        /// </summary>
        /// <returns></returns>
        ObservableCollection<SpecInformation> GetSpecListFromDatabase();

        /// <summary>
        /// Get the speification loaded from the database
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        FeatureSpec GetSpecFromDatabase(int specId, out string msg);

        /// <summary>
        /// Save the speification to the database
        /// </summary>
        /// <param name="spec"></param>
        /// <returns>returns true if successfully saved otherwise false</returns>
        bool SaveSpecToDatabase(FeatureSpec spec, ref int specId);

        /// <summary>
        /// Deletes a feature spec from the database
        /// </summary>
        /// <param name="specId">Spec unique identifier</param>
        /// <returns>True if the spec is deleted</returns>
        bool DeleteSpecFromDatabase(int specId);

        /// <summary>
        /// Transfer feature spec to ECM
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="returnCode"></param>
        /// <returns></returns>
        string TransferFeatureSpec(FeatureSpec spec, out TransferReturnCode returnCode);

        /// <summary>
        /// Transfer the feature spec to ECM
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="returnCode"></param>        
        string TransferFeatureSpec(int specId, out TransferReturnCode returnCode);

        /// <summary>
        /// Create new Feature Spec Template
        /// </summary>
        /// <returns></returns>
        FeatureSpec CreateNewSpecTemplate();

        /// <summary>
        /// Create new featur spec template based on engine profile and product ID
        /// </summary>
        /// <param name="engineProfile"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        FeatureSpec CreateNewSpecTemplate(EngineProfile engineProfile, string productId);

        /// <summary>
        /// Gets the parameters that should apear in the lookup box and pdf report
        /// </summary>
        /// <param name="template">IsFrom Spec</param>
        /// <param name="fromReadReport">IsRead Trip</param>
        /// <param name="excludeDynamicPower">IsExcludeDynamicPower</param>
        /// <param name="emission">EmissionType</param>
        /// <param name="profileDic">Profile Answers</param>
        /// <param name="isFromDEE">IsFrom DEE</param>
        /// <returns></returns>
        Dictionary<string, TemplateStructure> GetParametersForTemplate(string template, bool fromReadReport, bool excludeDynamicPower, EmissionType emission, Dictionary<QuestionId, Profile> profileDic, bool isFromDEE);

        /// <summary>
        /// Gets the spec template based on the Product Id
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <returns></returns>
        string GetSpecTemplateFromProductId(string productId);

        FeatureSpec ChangeSpecDataToCurrentUOM(FeatureSpec spec, FeatureSpecUOM uomSetting);

        /// <summary>
        /// Evaluate dependency between parameters
        /// </summary>
        /// <param name="featureSpec">Feature spec</param>
        /// <param name="specElement">parameters to evaluate</param>
        /// <param name="newValue">new Value</param>
        /// <returns></returns>
        string EvaluateDependency(ref FeatureSpec featureSpec, TemplateStructure specElement, ref double newValue);

        /// <summary>
        /// Get error message string    
        /// </summary>
        /// <param name="code">Transfer return Code</param>        
        string GetErrorText(TransferReturnCode code);

        /// <summary>
        /// Determines whether the spec file can be transferred
        /// </summary>
        /// <param name="spec">Feature Spec</param>
        /// <param name="pcid">pc id</param>
        /// <param name="isLicensed">IsLicensed</param>
        /// <param name="returnCode">returns the allow transfer</param>
        /// <returns></returns>
        string AllowTransfer(FeatureSpec spec, string pcid, bool isLicensed, out TransferReturnCode returnCode);

        /// <summary>
        /// Determines whether the spec file can be transferred
        /// </summary>
        /// <param name="spec">Spec Information</param>
        /// <param name="pcid">pc id</param>
        /// <param name="isLicensed">IsLicensed</param>
        /// <param name="returnCode">returns the allow transfer</param>
        /// <returns></returns>
        string AllowTransfer(SpecInformation spec, string pcid, bool isLicensed, out TransferReturnCode returnCode);

        /// <summary>
        /// Checks the master password
        /// </summary>
        /// <param name="specInfo">Spec Information</param>
        /// <param name="persistentMasterPassword">Persistent Master Password</param>
        /// <returns></returns>
        TransferReturnCode CheckPassword(SpecInformation specInfo, string persistentMasterPassword);

        /// <summary>
        /// Gets the child parameter dependency with the parent parameter
        /// </summary>
        /// <param name="featureDictionary">Featue Dictionary</param>
        /// <param name="child">TemplateStructure</param>
        /// <returns></returns>
        bool IsParentEnabled(Dictionary<int, TemplateStructure> featureDictionary, TemplateStructure child);

        /// <summary>
        /// Gets the list of Spec Titles present in the Spec Directory and underlying.
        /// </summary>
        Dictionary<string, int> GetExistingSpecTitles();

        /// <summary>
        /// To Get Presentation Feature List to Hide those parameters to attribute presentation
        /// </summary>
        /// <returns></returns>
        List<int> GetPresentationFetaurelist();

        /// <summary>
        /// Check if the engine in ECM is supported by PowerSpec to transfer specs to.
        /// </summary>
        TransferReturnCode CheckSupportedEngine();


        //Update the converted profile answers into the Feature spec after converting from Spec <2.1
        void ConvertOldSpec(ref List<Profile> profile, ref FeatureSpec featureSpec);

        //Render X15 Engine options dependin on the series. Render X15 in all profile questions responses for Series 1 and 2
        List<Profile> ConvertX15EngineBasedOnSeries(List<Profile> profile, ref FeatureSpec fSpec);

        //To determine FeatureSpec dependency ID Based on system name id. Used 
        int GetDependancyIdForTemplateParameter(int systemNameId);

        #endregion Spec Manager Common Functions

        #region Profile Answer Functions
        /// <summary>
        /// Retrieves the specTemplate based from the Database based on the Engine Class. For Example If the Engine Class = 3 then the specTemplate returned will be "ISX"
        /// </summary>
        /// <param name="engineClass">Retrieves the SpecTemplate</param>       
        /// <param name="productId">ECM Product Id</param>
        string GetSpecTemplate(EngineClass engineclass, string productId);

        /// <summary>
        /// Identify whether application is for smart engine
        /// </summary>
        /// <param name="profile">Profile Answers</param>
        /// <returns></returns>
        bool IsApplicationForSmartEngine(List<Profile> profile);
        #endregion

        #region Database

        /// <summary>
        /// Updates the Spec Information in the database
        /// </summary>
        /// <param name="specInformation">Spec Fil Info</param>
        /// <returns></returns>
        bool UpdateSpecInfoToDatabase(SpecInformation specInformation);

        /// <summary>
        /// Updates the Spec Information in the database
        /// </summary>
        /// <param name="profileList">Spec Profile answers</param>
        /// <param name="specId">Spec Id</param>
        /// <returns></returns>
        bool UpdateProfileDataToDatabase(List<Profile> profileList, int specId);

        /// <summary>
        /// Updates the Spec File Version to the database
        /// </summary>
        /// <param name="specVersion">Spec Version</param>
        /// <param name="specId">Spec Id</param>
        /// <returns></returns>
        bool UpdateSpecVersionToDatabase(string specVersion, int specId);

        /// <summary>
        /// Update the database with the Spec in NEM format
        /// </summary>
        /// <param name="specId"></param>        
        /// <returns></returns>
        bool UpdateFeatureSpecFromDatabase(int specId);

        #endregion

        #region Spec Manager Report Functions

        /// <summary>
        /// Get the spec template for the report
        /// </summary>
        /// <param name="engineProfile">Engine Profile</param>
        /// <param name="productId">Product ID</param>
        /// <returns></returns>
        FeatureSpec GetSpecTemplateForReport(EngineProfile engineProfile, string productId);

        /// <summary>
        /// Get Adept Matrix Data from the csv file
        /// </summary>
        /// <returns></returns>
        Dictionary<SystemName, AdeptMatrix> GetAdeptMatrixData();

        /// <summary>
        /// Returns the feature description
        /// </summary>
        /// <param name="featureName">Parameter ID</param>
        /// <param name="language">Language</param>
        /// <param name="readMore">Read More</param>
        /// <param name="noInternet">No Internet Access</param>
        /// <param name="shortDesc">Parameter Description</param>
        /// <returns></returns>
        string GetShortDescription(string featureName, string language, out string readMore, out string noInternet, out FeatureDescription shortDesc);

        #endregion

        #region GDP Logic

        /// <summary>
        /// Gets the torque peak rpm list for the given engine and emission
        /// </summary>
        /// <param name="engineKey"></param>
        /// <param name="emissionKey"></param>
        /// <returns></returns>
        List<RPMStruct> GetTorquePeakRPM(string engineKey, string emissionKey, out SpecManagerReturnCode retCode);

        /// <summary>
        /// Evaluates the condition
        /// </summary>
        /// <param name="condition"> torlalorMinValue <= X <= torlalorMaxValue</param>
        /// <param name="value">X</param>
        /// <returns></returns>
        bool EvaluateCondition(string condition, int value);
        #endregion
    }
}
