/*
 * Decides whether a feature spec may be written to the connected ECM, checks the ECM's master
 * password against the passwords the spec carries, and runs the write itself. Both AllowTransfer
 * overloads follow the same path. They reject missing or QC specs, apply the hot-spec rules when
 * there is no license, and reduce the spec's engine class and the ECM's model to comparable
 * strings by product id. They then compare those strings and finish with CheckSupportedEngine.
 * Each returns display text from GetErrorText and reports the outcome through the out code.
 * StartTransfer reads ECM features, trims and dataplate before writing data and then passwords,
 * stopping at the first failure.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System;
using System.ComponentModel;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
	public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
	{
		/// <summary>
		/// Check if the ECM can tranfer the spec
		/// </summary>
		/// <param name="spec"></param>
		/// <param name="pcid"></param>
		/// <param name="hasLicense"></param>
		/// <param name="returnCode"></param>
		public string AllowTransfer(FeatureSpec spec, string pcid, bool hasLicense, out TransferReturnCode returnCode)
		{
			// The out code is preset so the null-spec and QC exits below still report
			// No_Transfer_Right, even though their returned text names the more specific reason.
			returnCode = TransferReturnCode.No_Transfer_Right;
			if (spec.SpecInfo == null)
			{
				return GetErrorText(TransferReturnCode.Invalid_Spec);
			}

			if (spec.SpecInfo.IsForQC)
			{
				return GetErrorText(TransferReturnCode.QC_HotSpec);
			}

			// From here the code reads as allowed; with a license the hot-spec checks are skipped
			// entirely and only the engine match and supported-engine check remain.
			returnCode = TransferReturnCode.Allow_Trasnfer;

			if (!hasLicense)
			{
				if (!spec.SpecInfo.HotSpec)
				{
					returnCode = TransferReturnCode.No_Transfer_Right;
					return GetErrorText(TransferReturnCode.No_Transfer_Right);
				}

				// IndexOf is a substring search over the spec's PCID text, so the computer id
				// passes wherever it appears inside that string, not only as an exact whole entry.
				if (spec.SpecInfo.PCID.IndexOf(pcid) < 0)
				{
					returnCode = TransferReturnCode.PCID_Not_In_HotSpec;
					return GetErrorText(TransferReturnCode.PCID_Not_In_HotSpec);
				}

				// The expiry message is formatted with the spec title, so its text is expected to
				// take one argument.
				if (!SpecManager.CheckExpirationDate(spec.SpecInfo.StartDate, spec.SpecInfo.Expiration))
				{
					returnCode = TransferReturnCode.HotSpec_Expired;
					return String.Format(GetErrorText(TransferReturnCode.HotSpec_Expired), spec.SpecInfo.Title);
				}
			}

			///check if the spec mathes the ECM model
			string strSpec = spec.SpecInfo.EngineId.ToString();
			string ecm = EcmManager.Instance.DeviceInfo.EngineModel.Substring(0, 3);
			string sProductId = EcmManager.Instance.DeviceInfo.ProductId;
			string strEcmSpec = string.Empty;
			strSpec = strSpec.Substring(0, 3).ToUpper();
			/// Cert engine. Spec name/id is LX, ecm model is LTE.
			#region Product id mapping
			if (sProductId == "BGV")
			{
				ecm = EngineType.LTE.ToString();
				// For this product id the ECM side becomes the enum name while the spec side is
				// cut further to its first two characters.
				strSpec = strSpec.Substring(0, 2).ToUpper();
			}
			else if (sProductId == "BGU")
			{
				ecm = EngineType.Cert.ToString();
			}
			else if (sProductId == "BKK")//ALS64_103	
			{
				ecm = EngineType.LTE.ToString();
				strSpec = strSpec.Substring(0, 2).ToUpper();
			}
			else if (sProductId == "BLO")//LX64_103
			{
				ecm = EngineType.Cert.ToString();
			}
			else if (sProductId == "NGG")
			{
				ecm = EngineType.L10.ToString().ToUpper();
			}
			else if (sProductId == "BGT")
			{
				// Only the two X15 classes get a full spaced name such as "X15 Efficiency"; other
				// classes keep the three-character prefix. The ECM side likewise changes only for
				// those two exact model strings.
				if (spec.SpecInfo.EngineId == EngineClass.X15_Efficiency
					|| spec.SpecInfo.EngineId == EngineClass.X15_Performance)
				{
					strSpec = spec.SpecInfo.EngineId.ToString().Replace('_', ' ');
				}
				if (EcmManager.Instance.DeviceInfo.EngineModel.Equals("X15 Efficiency"))
				{
					ecm = EngineClass.X15_Efficiency.ToString().Replace('_', ' ');
				}
				else if (EcmManager.Instance.DeviceInfo.EngineModel.Equals("X15 Performance"))
				{
					ecm = EngineClass.X15_Performance.ToString().Replace('_', ' ');
				}
			}
			else if (sProductId == "BKR")
			{
				// These three checks are independent ifs, so a later match overrides an earlier
				// one: a family containing both "Efficiency" and "Performance" yields "X15
				// Performance". If none match, ecm keeps the model prefix.
				string efamily = EcmManager.Instance.DeviceInfo.EngineFamily;
				if (efamily.Contains("Efficiency"))
				{
					ecm = "X15 Efficiency";
				}
				if (efamily.Contains("Productivity"))
				{
					ecm = "X15 Productivity";
				}
				if (efamily.Contains("Performance"))
				{
					ecm = "X15 Performance";
				}
				strSpec = spec.SpecInfo.EngineId.ToString().Replace('_', ' ');
				// The emissions level is read from the spec's profile data and cast to
				// EmissionType for the year checks below.
				Profile emissionProfile = spec.GetProfileData((int)ProfileType.Emissions_Level);
				EmissionType profileEmissionType = (EmissionType)emissionProfile.EnglishValue;
				int processedHP = 0;
				if (strSpec.Contains("Efficiency"))
				{
					strSpec = "X15 Efficiency";
					// Horsepower goes through ToString and int.Parse, so a value that does not
					// format as a plain integer throws FormatException out of this method.
					processedHP = int.Parse(EcmManager.Instance.DeviceInfo.EngineHorsePower.ToString());
					// ecm is always a full "X15 ..." name or the three-character prefix at this
					// point, so this comparison uses the full name.
					if (ecm == "X15 Productivity")
					{
						// A Productivity ECM is relabelled Efficiency, and so accepts this
						// Efficiency spec, when the family names 2020 with an EPA_2020 profile or
						// 2021 with an EPA_2021 profile, and the engine is at most 525 hp. For
						// example a 2021 family, EPA_2021 and 500 hp passes, while 550 hp keeps
						// the mismatch.
						if ((efamily.Contains("2020") && (profileEmissionType == EmissionType.EPA_2020 && processedHP <= 525))
							|| (efamily.Contains("2021") && (profileEmissionType == EmissionType.EPA_2021 && processedHP <= 525)))
						{
							ecm = "X15 Efficiency";
						}
					}
				}

				if (strSpec.Contains("Productivity"))
				{
					Profile profile = spec.GetProfileData((int)ProfileType.Para19TestMaxTorqueUnits);
					// The label's final character is dropped and the rest parsed, so a label such
					// as "1800x" yields 1800; a label whose remaining characters are not an
					// integer throws FormatException.
					processedHP = int.Parse(profile.EnglishLabel.Substring(0, profile.EnglishLabel.Length - 1));
					strSpec = "X15 Productivity";
					if (ecm == "Efficiency")
					{
						if ((efamily.Contains("2020") && (profileEmissionType == EmissionType.EPA_2020 && processedHP <= 525))
							|| (efamily.Contains("2021") && (profileEmissionType == EmissionType.EPA_2021 && processedHP <= 525)))
						{
							ecm = "X15 Efficiency";
						}
					}
				}

				if (strSpec.Contains("Performance"))
				{
					strSpec = "X15 Performance";
				}
			}
			else if (sProductId == "BII")
			{
				ecm = EngineType.SCANIA.ToString().ToUpper();
			}
			else if (sProductId == "BIX")
			{
				ecm = EngineType.EPACTMD.ToString().ToUpper();
				strEcmSpec = spec.SpecInfo.EngineId.ToString().Substring(0, 4).ToUpper();
				if (ecm.Equals(strEcmSpec))
				{
					strSpec = strEcmSpec;
				}
			}
			else if (sProductId == "BIZ")
			{
				ecm = EngineType.VolvoGhgISX.ToString().ToUpper();
				strEcmSpec = spec.SpecInfo.EngineId.ToString().Substring(0, 6).ToUpper();
				if (ecm.Equals(strEcmSpec))
				{
					strSpec = strEcmSpec;
				}
			}
			else if (sProductId == "BAH")
			{
				// Here the full enum name is compared on both sides, underscores kept, so the spec
				// class must be named exactly BadgerIII.
				ecm = EngineType.BadgerIII.ToString();
				strSpec = spec.SpecInfo.EngineId.ToString();
			}
			else if (sProductId == "BJS")
			{
				if (spec.SpecInfo.EngineId == EngineClass.X12_Easi_Power)
				{
					// The ECM side is the full EngineModel text. An X12_Easi_Power spec is
					// compared as "X12 Low Displacement", so it matches only an ECM whose model
					// reads exactly that.
					ecm = EcmManager.Instance.DeviceInfo.EngineModel;
					strSpec = EngineClass.X12_Low_Displacement.ToString().Replace('_', ' ');
				}
				else
				{
					ecm = EcmManager.Instance.DeviceInfo.EngineModel;
					strSpec = spec.SpecInfo.EngineId.ToString().Replace('_', ' ');
				}
			}
			#endregion

			///Check the hot spec if the ECM type can support it
			if (ecm != strSpec)
			{
				// The mismatch text is formatted with the spec string first and the ECM string
				// second.
				returnCode = TransferReturnCode.Engine_Mismatch_Spec;
				return String.Format(
					GetErrorText(TransferReturnCode.Engine_Mismatch_Spec),
					strSpec,
					ecm);
			}
			#region addedForCore2
			// The Core2 flag is refreshed on every call that gets past the engine match, before
			// the supported-engine check runs.
			if (EcmManager.Instance.DeviceInfo.EcmId == (int)SoftwareVersion.Core2)
			{
				m_IsCore2 = true;
			}
			else
			{
				m_IsCore2 = false;
			}

			// The out code is overwritten here, so any result other than Allow_Trasnfer is
			// returned with text formatted with the ECM's engine model.
			returnCode = SpecManager.Instance.EngineSpecManager.CheckSupportedEngine();
			if (returnCode != TransferReturnCode.Allow_Trasnfer)
			{
				return string.Format(GetErrorText(returnCode),
					EcmManager.Instance.DeviceInfo.EngineModel);
			}
			#endregion addedForCore2
			return GetErrorText(TransferReturnCode.Allow_Trasnfer);
		}

		/// <summary>
		/// Check if the ECM can tranfer the spec
		/// </summary>
		/// <param name="specInfo"></param>
		/// <param name="pcid"></param>
		/// <param name="hasLicense"></param>
		/// <param name="returnCode"></param>
		public string AllowTransfer(SpecInformation specInfo, string pcid, bool hasLicense,
			out TransferReturnCode returnCode)
		{
			// Same checks as the FeatureSpec overload, taking the spec information directly; the
			// out code is preset for the same reason.
			returnCode = TransferReturnCode.No_Transfer_Right;
			if (specInfo == null)
			{
				return GetErrorText(TransferReturnCode.Invalid_Spec);
			}

			if (specInfo.IsForQC)
			{
				return GetErrorText(TransferReturnCode.QC_HotSpec);
			}

			returnCode = TransferReturnCode.Allow_Trasnfer;

			if (!hasLicense)
			{
				if (!specInfo.HotSpec)
				{
					returnCode = TransferReturnCode.No_Transfer_Right;
					return GetErrorText(TransferReturnCode.No_Transfer_Right);
				}

				// As above, this is a substring search over the PCID text.
				if (specInfo.PCID.IndexOf(pcid) < 0)
				{
					returnCode = TransferReturnCode.PCID_Not_In_HotSpec;
					return GetErrorText(TransferReturnCode.PCID_Not_In_HotSpec);
				}

				if (!SpecManager.CheckExpirationDate(specInfo.StartDate, specInfo.Expiration))
				{
					returnCode = TransferReturnCode.HotSpec_Expired;
					return String.Format(GetErrorText(TransferReturnCode.HotSpec_Expired), specInfo.Title);
				}
			}

			///check if the spec mathes the ECM model
			string strSpec = specInfo.EngineId.ToString();
			// As above, an EngineModel under three characters makes Substring throw.
			string ecm = EcmManager.Instance.DeviceInfo.EngineModel.Substring(0, 3);
			string sProductId = EcmManager.Instance.DeviceInfo.ProductId;
			string strEcmSpec = string.Empty;
			strSpec = strSpec.Substring(0, 3).ToUpper();

			/// Cert engine. Spec name/id is LX, ecm model is LTE.
			if (sProductId == "BGV")
			{
				ecm = EngineType.LTE.ToString();
				strSpec = strSpec.Substring(0, 2).ToUpper();
			}
			else if (sProductId == "BGU")
			{
				ecm = EngineType.Cert.ToString();
			}
			else if (sProductId == "NGG")
			{
				ecm = EngineType.L10.ToString().ToUpper();
			}
			else if (sProductId == "BGT")
			{
				if (specInfo.EngineId == EngineClass.X15_Efficiency
					|| specInfo.EngineId == EngineClass.X15_Performance)
				{
					strSpec = specInfo.EngineId.ToString().Replace('_', ' ');
				}
				if (EcmManager.Instance.DeviceInfo.EngineModel.Equals("X15 Efficiency"))
				{
					ecm = EngineClass.X15_Efficiency.ToString().Replace('_', ' ');
				}
				else if (EcmManager.Instance.DeviceInfo.EngineModel.Equals("X15 Performance"))
				{
					ecm = EngineClass.X15_Performance.ToString().Replace('_', ' ');
				}
			}
			else if (sProductId == "BKR")
			{
				// Without profile data, this overload uses exact EngineFamily equality instead of
				// substring matches, and applies no horsepower or emission relabelling. Only the
				// three named spec classes get spaced full names.
				if (specInfo.EngineId == EngineClass.X15_Productivity
					|| specInfo.EngineId == EngineClass.X15_Efficiency
					|| specInfo.EngineId == EngineClass.X15_Efficiency_EX)
				{
					strSpec = specInfo.EngineId.ToString().Replace('_', ' ');
				}
				// The Efficiency test is a separate if, followed by an else-if chain. An exact
				// "X15 Efficiency" family is set here and left unchanged by the chain, because
				// neither later test can also match.
				if (EcmManager.Instance.DeviceInfo.EngineFamily.Equals("X15 Efficiency"))
				{
					ecm = EngineClass.X15_Efficiency.ToString().Replace('_', ' ');
				}
				if (EcmManager.Instance.DeviceInfo.EngineFamily.Equals("X15 Efficiency EX"))
				{
					ecm = EngineClass.X15_Efficiency_EX.ToString().Replace('_', ' ');
				}
				else if (EcmManager.Instance.DeviceInfo.EngineFamily.Equals("X15 Productivity"))
				{
					ecm = EngineClass.X15_Productivity.ToString().Replace('_', ' ');
				}
			}
			else if (sProductId == "BII")
			{
				ecm = EngineType.SCANIA.ToString().ToUpper();
			}
			else if (sProductId == "BIX")
			{
				ecm = EngineType.EPACTMD.ToString().ToUpper();
				strEcmSpec = specInfo.EngineId.ToString().Substring(0, 4).ToUpper();
				if (ecm.Equals(strEcmSpec))
				{
					strSpec = strEcmSpec;
				}
			}
			else if (sProductId == "BIZ")
			{
				ecm = EngineType.VolvoGhgISX.ToString().ToUpper();
				strEcmSpec = specInfo.EngineId.ToString().Substring(0, 6).ToUpper();
				if (ecm.Equals(strEcmSpec))
				{
					strSpec = strEcmSpec;
				}
			}
			else if (sProductId == "BAH")
			{
				ecm = EngineType.BadgerIII.ToString();
				strSpec = specInfo.EngineId.ToString();
			}
			else if (sProductId == "BJS")
			{
				// Same mapping as the other overload: the full ECM model against the spaced spec
				// class, with X12_Easi_Power compared as X12 Low Displacement.
				if (specInfo.EngineId == EngineClass.X12_Easi_Power)
				{
					ecm = EcmManager.Instance.DeviceInfo.EngineModel;
					strSpec = EngineClass.X12_Low_Displacement.ToString().Replace('_', ' ');
				}
				else
				{
					ecm = EcmManager.Instance.DeviceInfo.EngineModel;
					strSpec = specInfo.EngineId.ToString().Replace('_', ' ');
				}
			}

			///Check the hot spec if the ECM type can support it
			if (ecm != strSpec)
			{
				returnCode = TransferReturnCode.Engine_Mismatch_Spec;
				return String.Format(
					GetErrorText(TransferReturnCode.Engine_Mismatch_Spec),
					strSpec,
					ecm);
			}
			#region addedForCore2
			// The Core2 flag is set here on the same terms as in the other overload.
			if (EcmManager.Instance.DeviceInfo.EcmId == (int)SoftwareVersion.Core2)
			{
				m_IsCore2 = true;
			}
			else
			{
				m_IsCore2 = false;
			}

			returnCode = SpecManager.Instance.EngineSpecManager.CheckSupportedEngine();
			if (returnCode != TransferReturnCode.Allow_Trasnfer)
			{
				return string.Format(GetErrorText(returnCode),
					EcmManager.Instance.DeviceInfo.EngineModel);
			}
			#endregion
			return GetErrorText(TransferReturnCode.Allow_Trasnfer);
		}

		/// <summary>
		/// Compare ECM password and spce password
		/// </summary>
		/// <param name="specInfo"></param>
		/// <returns></returns>
		public TransferReturnCode CheckPassword(SpecInformation specInfo, string persistentMasterPassword)
		{
			// Empty strings mark "not supplied"; null and zero-length spec passwords both end up
			// here and are skipped below.
			string originalMasterPassword = string.Empty;
			string newMasterPassword = string.Empty;

			// A null spec returns Invalid_Spec before the ECM is queried.
			if (specInfo == null)
			{
				return TransferReturnCode.Invalid_Spec;
			}

			try
			{
				// If the ECM accepts an empty master password, no password is set and every spec
				// may transfer.
				if (EcmManager.Instance.ValidatePassword(SystemName.Password_Master, "") == true)
				{
					// There is no master password set. so return TransferReturnCode.Allow_Trasnfer
					return TransferReturnCode.Allow_Trasnfer;
				}

				if (specInfo.MasterPassword != null && specInfo.MasterPassword.Length > 0)
				{
					originalMasterPassword = specInfo.MasterPassword;
				}

				if (specInfo.NewMasterPassword != null && specInfo.NewMasterPassword.Length > 0)
				{
					newMasterPassword = specInfo.NewMasterPassword;
				}

				///If ECM has password, check if spec has the password
				if (originalMasterPassword != "")
				{
					// Candidates are tried in order: the spec's original password, its new
					// password, then the caller's persistent one. The first the ECM accepts allows
					// the transfer.
					if (EcmManager.Instance.ValidatePassword(SystemName.Password_Master, originalMasterPassword) == true)
					{
						return TransferReturnCode.Allow_Trasnfer;
					}
				}

				if (newMasterPassword != "")
				{
					if (EcmManager.Instance.ValidatePassword(SystemName.Password_Master, newMasterPassword) == true)
					{
						return TransferReturnCode.Allow_Trasnfer;
					}
				}

				if (persistentMasterPassword != "")
				{
					if (EcmManager.Instance.ValidatePassword(SystemName.Password_Master, persistentMasterPassword) == true)
					{
						return TransferReturnCode.Allow_Trasnfer;
					}
				}
			}
			catch (Exception ex)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error,
					"From CheckPassword: check password encountered an error: " + ex.Message + ex.StackTrace);
				// Any exception from the ECM validation is logged with its stack trace and
				// reported as Check_Password_Failed rather than Need_Password.
				return TransferReturnCode.Check_Password_Failed;
			}

			/// There are neigther original password nor new password that match ECM password
			return TransferReturnCode.Need_Password;
		}

		/// <summary>
		/// The three reads and the data write must each succeed in turn; the first failure returns
		/// its own code and text. Passwords are written only after the data write succeeds.
		/// </summary>
		private string StartTransfer(out TransferReturnCode returnCode)
		{
			returnCode = TransferReturnCode.Xfer_Success;
			EcmManager ecm = EcmManager.Instance;
			string errorString = string.Empty;

			try
			{
				// Each read step logs start and pass, and on error logs the exception, flushes the
				// log to file and maps it to a step-specific code.
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read features started");
				ecm.ReadData.ReadEcmFeatureData();
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read features passed");
			}
			catch (Exception e)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, "From TrasnferSpec.cs - start transfer: read features encountered an error: " + e.Message + e.StackTrace);
				LoggingManager.Logger.WriteLogToFile();
				returnCode = TransferReturnCode.Read_Features_Failed;
				return GetErrorText(TransferReturnCode.Read_Features_Failed);
			}

			try
			{
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read trims started");
				ecm.ReadData.ReadEcmTrimData();
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read trims passed");
			}
			catch (Exception e)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, "From TrasnferSpec.cs - start transfer: read trims encountered an error: " + e.Message + e.StackTrace);
				LoggingManager.Logger.WriteLogToFile();
				returnCode = TransferReturnCode.Read_Trims_Failed;
				return GetErrorText(TransferReturnCode.Read_Trims_Failed);
			}

			try
			{
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read dataplate started");
				ecm.ReadData.ReadEcmDataplateData();
				LoggingManager.Logger.Log(LoggingLevels.Information, "From TrasnferSpec.cs - start transfer: read dataplate passed");
			}
			catch (Exception e)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, "From TrasnferSpec.cs - start transfer: read dataplate encountered an error: " + e.Message + e.StackTrace);
				LoggingManager.Logger.WriteLogToFile();
				returnCode = TransferReturnCode.Read_Dataplate_Failed;
				return GetErrorText(TransferReturnCode.Read_Dataplate_Failed);
			}

			// This auxiliary call runs after all three reads succeed and before any data is
			// written.
			EcmManager.Instance.LibraryInterface.AuxiliaryFunctions.AuxiliaryFunction2();

			returnCode = TransferReturnCode.Xfer_Success;
			// WriteEcmData sets the out code and supplies its own error text, which is returned
			// unchanged on failure.
			errorString = WriteEcmData(out returnCode);

			if (returnCode != TransferReturnCode.Xfer_Success)
			{
				return errorString;
			}

			/// Store the passwords after the spec was transferred to ECM successfully.
			returnCode = WriteEcmPasswords();

			if (returnCode != TransferReturnCode.Xfer_Success)
			{
				return GetErrorText(returnCode);
			}

			// The log is flushed to file on success as well as on each read failure.
			LoggingManager.Logger.WriteLogToFile();
			return GetErrorText(TransferReturnCode.Xfer_Success);
		}


	}
}
