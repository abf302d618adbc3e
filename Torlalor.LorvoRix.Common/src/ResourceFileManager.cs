namespace Torlalor.LorvoRix.Common
{
	using System;
	using System.Resources;
	using System.Globalization;

	/// <summary>
	/// The manager for developer's Language resource text strings
	/// </summary>
	/// <policy>Common Coding Policies - Part 4: Coding Description Syntax</policy>
	public sealed class ResourceFileManager
	{
		#region public enumerations

		/// <summary>
		/// ResourcePrefix _ is According TO Resource Manager
		/// </summary>
		public enum ResourcePrefix
		{
			/// <summary>
			/// UI resource manager
			/// </summary>
			UI,
			/// <summary>
			/// Gearing resource manager
			/// </summary>
			Gearing,
			/// <summary>
			/// Profile resource manager
			/// </summary>
			Profile,
			/// <summary>
			/// Report resource manager
			/// </summary>
			Report,
			/// <summary>
			/// Spec resource manager
			/// </summary>
			Spec,
			/// <summary>
			/// Sync resource manager
			/// </summary>
			Sync,
			/// <summary>
			/// Connection resource manager
			/// </summary>
			Connection,
			/// <summary>
			/// ECM resource manager
			/// </summary>
			ECM,
			/// <summary>
			/// Exception resource manager
			/// </summary>
			Exception,
			/// <summary>
			/// License resource manager
			/// </summary>
			License,
			/// <summary>
			/// Logging resource manager
			/// </summary>
			Logging,
			/// <summary>
			/// Security resource manager
			/// </summary>
			Security,
			/// <summary>
			/// Serialization resource manager
			/// </summary>
			Serialization,
			/// <summary>
			/// UnitConversion resource manager
			/// </summary>
			UnitConversion
		}

		#endregion

		#region dynamic language

		/// <summary>
		/// CurrentUICulture
		/// </summary>
		static private CultureInfo s_CurrentUICulture = null;

		/// <summary>
		/// FormatProvider
		/// </summary>
		static private IFormatProvider s_FormatProvider = null;

		/// <summary>
		/// Gets or sets the current UI culture.
		/// </summary>
		/// <value>The current UI culture.</value>
		static public CultureInfo CurrentUICulture
		{
			get
			{
				// The culture is read lazily from the thread on first access and then cached, so
				// later changes to the thread's UI culture are not seen unless the setter is used.
				if (s_CurrentUICulture == null)
				{
					s_CurrentUICulture = CultureInfo.CurrentUICulture;
					// Both fields are set together so the format provider always follows the
					// cached culture.
					s_FormatProvider = s_CurrentUICulture;
				}
				return s_CurrentUICulture;
			}

			set
			{
				// Assigning null clears the cache, and the next get then reads
				// CultureInfo.CurrentUICulture again. The provider is also null until then.
				s_CurrentUICulture = value;
				s_FormatProvider = s_CurrentUICulture;
			}
		}

		/// <summary>
		/// Gets the format provider.
		/// </summary>
		/// <value>The format provider.</value>
		static public IFormatProvider FormatProvider
		{
			get
			{
				if (s_FormatProvider == null)
				{
					// Going through the property, not the field, also fills the culture cache when
					// it is empty.
					s_FormatProvider = CurrentUICulture;
				}
				return s_FormatProvider;
			}
		}
		#endregion // dynamic language

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceFileManager"/> class.
		/// </summary>
		private ResourceFileManager()
		{
			// Only reachable from inside the class. It resets both caches to the thread's current
			// UI culture.
			s_CurrentUICulture = CultureInfo.CurrentUICulture;
			s_FormatProvider = s_CurrentUICulture;
		}
		#endregion

		#region public static language Interface methods

		/// <summary>
		/// Gets the requested text string from the resource
		/// </summary>
		/// <param name="res">The resource to retrieve the text string from</param>
		/// <param name="textId">The <b>Text ID</b> representing the corresponding 
		/// content to retrieve</param>
		/// <param name="args">Variable list of substitution arguments is optional</param>
		/// <returns>A string of localized content with the substitution arguments applied, 
		/// or the <b>Text ID</b> itself when it could not be located and no resource 
		/// manager was supplied.</returns>
		public static string GetString(System.Resources.ResourceManager res, string textId, params object[] args)
		{
			// Overload resolution sends calls with no trailing arguments to the two-argument
			// overload, so only calls that pass arguments are formatted here, and literal braces
			// in their text must be doubled to avoid a FormatException.
			string Value;
			try
			{
				//Get English first.
				Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent(textId);

				//Check if not found, try prefixing with dll name.
				if (Value == string.Empty && res != null)
				{
					// Runs only when the plain identifier came back empty and a manager was given.
					// The prefix is chosen by the manager's BaseName, so "Title" with the gearing
					// resources becomes "Gearing_Title". The prefixed result is not checked again,
					// so an empty string can be returned.
					switch (res.BaseName)
					{
						case "Torlalor.LorvoRix.Common.UnitConversionManager.Resources.UnitNames":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.ProfileManagement.EditorResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_" + textId);
							break;
						case "Torlalor.LorvoRix.ReportManager.ReportResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.SpecManagement.Resources.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SpecException_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.RemoteDeviceManagement.Resources.TextResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("PSSync_" + textId);
							break;
						case "Torlalor.LorvoRix.SyncManager.TextResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("CommonSync_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Connections.Resources.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("ConnectionException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.EcmDataManagement.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("EcmException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Licensing.LicensingResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Licensing_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Licensing.ExceptionResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("LicensingException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Logging.LoggingResource":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Logging_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Serialization.Resources.Resources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Serialization_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.SecurityServices.SecurityResource":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Security_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SpecResource_" + textId);
							break;
						// Any base name not listed is tried with the "SystemName_" prefix.
						default:
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + textId);
							break;
					}
				}
				else if (Value == string.Empty)
				{
					//manager not supplied is a problem since we will not know where to look for Text.
					throw new ArgumentNullException("res");
				}

				// Apply the substitution arguments
				Value = string.Format(s_FormatProvider, Value, args);
			}
			catch (ArgumentNullException)
			{
				//We return the textID so we can see what is missing on the GUI.
				Value = textId;
			}
			catch (MissingManifestResourceException)
			{
				//We return the textID so we can see what is missing on the GUI.
				Value = textId;
			}
			// A FormatException from a placeholder that has no matching argument is not caught and
			// reaches the caller. Only the two exception types caught above turn into the
			// identifier.
			return Value;
		} // END GetString

		/// <summary>
		/// Gets the requested text string from the resource
		/// </summary>
		/// <param name="res">The resource to retrieve the text string from</param>
		/// <param name="textId">The <b>Text ID</b> representing the corresponding 
		/// content to retrieve</param>
		/// <returns>A string of localized content, or the <b>Text ID</b> itself when 
		/// it could not be located and no resource manager was supplied.</returns>
		public static string GetString(ResourceManager res, string textId)
		{
			// Unlike the overload with arguments, the text is returned as found, with no
			// string.Format step, so placeholders such as "{0}" stay in the result.
			string Value;
			try
			{
				//Get English first.
				Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent(textId);

				//Check if not found, try prefixing with dll name.
				if (Value == string.Empty && res != null)
				{
					// This switch must be kept in step with the one in the overload with
					// arguments. A base name added to only one of them gives different text
					// depending on whether arguments are passed.
					switch (res.BaseName)
					{
						case "Torlalor.LorvoRix.Common.UnitConversionManager.Resources.UnitNames":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.ProfileManagement.EditorResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_" + textId);
							break;
						case "Torlalor.LorvoRix.ReportManager.ReportResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Report_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.SpecManagement.Resources.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SpecException_" + textId);
							break;
						case "Torlalor.LorvoRix.PowerSpec.RemoteDeviceManagement.Resources.TextResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("PSSync_" + textId);
							break;
						case "Torlalor.LorvoRix.SyncManager.TextResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("CommonSync_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Connections.Resources.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("ConnectionException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.EcmDataManagement.ExceptionText":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("EcmException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Licensing.LicensingResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Licensing_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Licensing.ExceptionResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("LicensingException_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Logging.LoggingResource":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Logging_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.Serialization.Resources.Resources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Serialization_" + textId);
							break;
						case "Torlalor.LorvoRix.Common.SecurityServices.SecurityResource":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Security_" + textId);
							break;
						// This mapping is also present in the overload with arguments.
						case "Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources":
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SpecResource_" + textId);
							break;
						// Unlisted managers still get a second try with the "SystemName_" prefix,
						// not an exception, so an unknown BaseName never shows up as the
						// identifier unless that lookup throws.
						default:
							Value = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + textId);
							break;
					}
				}
				else if (Value == string.Empty)
				{
					//manager not supplied is a problem since we will not know where to look for Text.
					throw new ArgumentNullException("res");
				}
			}
			catch (ArgumentNullException)
			{
				//We return the textID so we can see what is missing on the GUI.
				Value = textId;
			}
			catch (MissingManifestResourceException)
			{
				//We return the textID so we can see what is missing on the GUI.
				Value = textId;
			}
			// A missing manager together with empty text throws ArgumentNullException, which is
			// caught so the identifier itself is returned and the missing entry shows on screen.
			return Value;
		} // END GetString
		#endregion
	}
}
