using System;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This enum is used to determine if the spec can be transferred or provide the error code for the failed attempts.
    /// </summary>
    public enum TransferReturnCode
    {
        /// <summary>
        /// The first member is 0, which is also the default value of an unassigned return code.
        /// </summary>
        Allow_Trasnfer,

        /// <summary>
        /// GDPCalc.dll Fails to Create Gear Down Protection Values
        /// </summary>
        Calculate_Gdp_Values_Failed,

        /// <summary>
        /// The master password entered is Incorrect
        /// </summary>
        Check_Password_Failed,

        Connection_Error,

        /// <summary>
        /// The Ecm Is Footprinted
        /// Reprogram fails because there is an ECM attached that already has Calibration flashed.
        /// </summary>
        ECM_Footprinted,

        /// <summary>
        /// The Engine Type in the Spec Does not match the Engine information read from the ECM.
        /// </summary>
        Engine_Not_Supported,

        /// <summary>
        /// HotSpec PC ID match fails when the transfer is not done rom the same PC ID.
        /// </summary>
        Engine_Mismatch_Spec,

        /// <summary>
        /// Hot spec expiration date is over
        /// </summary>
        HotSpec_Expired,

        /// <summary>
        /// If Spec read from the Spec-File Fails.
        /// </summary>
        Invalid_Spec,

        /// <summary>
        /// For Any Hot Spec Transfer & every day once for Non-Hot Spec  if the Override Master Password is not entered.
        /// </summary>
        Need_Password,

        /// <summary>
        /// No Transfer Right for Reprogram
        /// </summary>
        No_Transfer_Right,

        /// <summary>
        /// Hot Spec Was Made for a Different PC ID
        /// </summary>
        PCID_Not_In_HotSpec,

        /// <summary>
        /// If ECM Reading Dataplate Reading Fails.
        /// </summary>
        Read_Dataplate_Failed,

        /// <summary>
        /// If Reading Trip Failed
        /// </summary>
        Read_Trip_Failed,

        /// <summary>
        /// If Reading Feature Parameters Failed.
        /// </summary>
        Read_Features_Failed,

        /// <summary>
        /// If Reading Trim Parameters Failed.
        /// </summary>
        Read_Trims_Failed,

        /// <summary>
        /// If Resetting Trip Info Failed.
        /// </summary>
        Reset_Trip_Failed,

        /// <summary>
        /// If Writing Dataplate Information Fails.
        /// </summary>
        Write_Dataplate_Failed,

        /// <summary>
        /// If Writing Features Parameters Fails.
        /// </summary>
        Write_Features_Failed,

        /// <summary>
        /// If Writing Password Parameters Fails.
        /// </summary>
        Write_Passwords_Failed,

        /// <summary>
        /// If Writing Trim Parameters Fails.
        /// </summary>
        Write_Trims_Failed,

        /// <summary>
        /// Although the Dataviews were written to ECM successfully, the 'History' parameters in Spec file might not be saved successfully After transfer to ECM.
        /// For Eg: If the User Set Hot Spec for the first time, the first time drop down item should 
        /// be determined based on the 'History' element,but if the user has provided First Time 
        /// Hot Spec Transfer for a Spec File that is used for Hot Spec then, spec wont be updated
        /// </summary>
        Update_Spec_Failed,

        /// <summary>
        /// If returning Validate New Settings Fails.
        /// </summary>
        Validata_New_Settings_Failed,

        /// <summary>
        /// If Transfer of Spec FsShake Failed.
        /// </summary>
        Xfer_Failed,

        /// <summary>
        /// If Transfer of Spec File Transfer is successfull.
        /// </summary>
        Xfer_Success,

        //UI Level Checks, and not Spec Manager level checks
        RoadRelay_Mismatch_Spec,
        QC_HotSpec,
        Engine_In_Running_Mode,
    }
}
