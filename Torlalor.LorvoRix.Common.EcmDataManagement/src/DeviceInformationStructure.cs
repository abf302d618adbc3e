/*
 * Holds the identification data read from an engine control module and turns its packed codes into
 * display strings. Most fields sit behind plain get/set properties. The derived getters decode the
 * packed calibration word and the first three characters of the product code. They then branch on
 * the module id, the product code, the engine displacement and settings held on the EcmManager
 * singleton. EngineModel also writes an access level into EcmManager.Instance.EcmPermission while
 * it resolves a model, so reading it changes shared state; Emission reads EngineModel and so does
 * the same. Some branches take a model name from a local lookup keyed by DOOption, and equality
 * and hashing use only the module serial number text.
 */
using System;
using System.Runtime.InteropServices;
using Torlalor.LorvoRix.Common.EcmDataManagement.Manager;
using EcmIdEnum = Torlalor.LorvoRix.Common.EcmDataManagement.EcmId;
using ProductIdEnum = Torlalor.LorvoRix.Common.EcmDataManagement.ProductId;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Value type: assignment and argument passing copy every field, so calling a setter on a copy
	/// leaves the source instance unchanged.
	/// </summary>
	public struct DeviceInformationStructure
	{
		private byte m_AcuEcmInstance;

		private int m_BootLoaderVersion;

		private byte m_ByteOrder;

		/// <summary>
		/// Packed version word with one byte per part, most significant first. CalibrationVersion
		/// decodes all four bytes, and EngineFamily uses only the top two.
		/// </summary>
		private int m_CalibrationVersion;

		/// <summary>
		/// When marshalled to unmanaged memory, this string becomes an inline buffer of 20
		/// characters, and longer values are truncated to fit.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
		private string m_EcmCode;

		/// <summary>
		/// Cast to the EcmId enum by ModuleName, EngineModel and EngineFamily to choose the first
		/// level of their branching.
		/// </summary>
		private short m_EcmId;

		private byte m_EcmStatus;

		private short m_ModuleFootprint;

		private string m_ModulePartNumber;

		/// <summary>
		/// Key handed to the local lookup in the EngineModel, EngineFamily and Emission getters.
		/// </summary>
		private string m_DOOption;

		private string m_SCOption;

		/// <summary>
		/// ModuleSerialNumber prefers this text whenever it is non-empty.
		/// </summary>
		private string m_ModuleSerialNumberString;

		/// <summary>
		/// Formatted as the serial number only while the text form is null or empty.
		/// </summary>
		private int m_ModuleSerialNumber;

		private string m_EngineSerialNumberString;

		private int m_EngineSerialNumber;

		/// <summary>
		/// Only the first three characters are used for decoding, packed into one int. ModuleName
		/// and EngineFamily index them without a null check, so the string needs at least three
		/// characters before those getters run. It is also marshalled as a 20-character inline
		/// buffer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
		private string m_ProductId;

		private byte m_RunLocation;

		private byte m_Identified;

		private byte m_SupportsClip;

		private byte m_SupportsCpp;

		private byte m_SupportsJ1939;

		private byte m_SupportsUds;

		private string m_CustomerName;

		private string m_CustomerLocation;

		private DateTime m_EngineBuildDate;

		private string m_UnitID;

		private string m_VIN;

		private ApplicationId m_ApplicationId;

		private string m_FaultLookupId;

		/// <summary>
		/// Kept exactly as set; EngineHorsePower applies any scaling and rounding when it is read.
		/// </summary>
		private double m_HorsePower;

		/// <summary>
		/// The model branches compare this with exact float literals. A branch matches only when
		/// the stored value equals the literal bit for bit, and the default of zero always takes
		/// the else side.
		/// </summary>
		private float m_EngineDisplacement;

		/// <summary>
		/// May be null; the EngineFamilyType getter turns null into an empty string.
		/// </summary>
		private string m_EngineFamilyType;

		public byte AcuEcmInstance
		{
			get
			{
				return this.m_AcuEcmInstance;
			}
			set
			{
				this.m_AcuEcmInstance = value;
			}
		}

		public int BootLoaderVersion
		{
			get
			{
				return this.m_BootLoaderVersion;
			}
			set
			{
				this.m_BootLoaderVersion = value;
			}
		}

		public byte ByteOrder
		{
			get
			{
				return this.m_ByteOrder;
			}
			set
			{
				this.m_ByteOrder = value;
			}
		}

		/// <summary>
		/// Read-only text form of the packed word; the value itself is set through
		/// CalibrationVersionRaw.
		/// </summary>
		public string CalibrationVersion
		{
			get
			{
				// Demo mode returns a fixed version and never reads the field.
				if (EcmManager.Instance.DemoMode)
				{
					return "6.16.0.5";
				}
				// Masking with a long constant widens the int first. A negative word therefore
				// still yields its top byte as 0 to 255 instead of a sign-extended negative
				// number.
				int num = (int)((this.m_CalibrationVersion & 4278190080L) >> 24);
				int num2 = (this.m_CalibrationVersion & 16711680) >> 16;
				int num3 = (this.m_CalibrationVersion & 65280) >> 8;
				int num4 = this.m_CalibrationVersion & 255;
				return string.Format(ResourceFileManager.FormatProvider, "{0}.{1}.{2}.{3}", new object[] { num, num2, num3, num4 });
			}
		}

		/// <summary>
		/// The only writer of the packed calibration word, since CalibrationVersion has no setter.
		/// </summary>
		public int CalibrationVersionRaw
		{
			get
			{
				return this.m_CalibrationVersion;
			}
			set
			{
				this.m_CalibrationVersion = value;
			}
		}

		public string EcmCode
		{
			get
			{
				return this.m_EcmCode;
			}
			set
			{
				this.m_EcmCode = value;
			}
		}

		public short EcmId
		{
			get
			{
				return this.m_EcmId;
			}
			set
			{
				this.m_EcmId = value;
			}
		}

		public byte EcmStatus
		{
			get
			{
				return this.m_EcmStatus;
			}
			set
			{
				this.m_EcmStatus = value;
			}
		}

		public short ModuleFootprint
		{
			get
			{
				return this.m_ModuleFootprint;
			}
			set
			{
				this.m_ModuleFootprint = value;
			}
		}

		public string ModulePartNumber
		{
			get
			{
				return this.m_ModulePartNumber;
			}
			set
			{
				this.m_ModulePartNumber = value;
			}
		}

		public string DOOption
		{
			get
			{
				return this.m_DOOption;
			}
			set
			{
				this.m_DOOption = value;
			}
		}

		public string SCOption
		{
			get
			{
				return this.m_SCOption;
			}
			set
			{
				this.m_SCOption = value;
			}
		}

		/// <summary>
		/// The getter prefers the text form and otherwise formats the raw int. The setter writes
		/// only the text, so the raw value shows through again only after the text is set to null
		/// or empty. Example: with null text and a raw value of 4512 it reads "4512".
		/// </summary>
		public string ModuleSerialNumber
		{
			get
			{
				if (!string.IsNullOrEmpty(this.m_ModuleSerialNumberString))
				{
					return this.m_ModuleSerialNumberString;
				}
				return this.m_ModuleSerialNumber.ToString(ResourceFileManager.FormatProvider);
			}
			set
			{
				this.m_ModuleSerialNumberString = value;
			}
		}

		/// <summary>
		/// Writes the int fallback, which ModuleSerialNumber shows only while its text form is null
		/// or empty.
		/// </summary>
		public int ModuleSerialNumberRaw
		{
			get
			{
				return this.m_ModuleSerialNumber;
			}
			set
			{
				this.m_ModuleSerialNumber = value;
			}
		}

		/// <summary>
		/// Follows the same rule as ModuleSerialNumber, with the two branches in the opposite
		/// order: empty text gives the formatted raw int, and otherwise the text is returned.
		/// </summary>
		public string EngineSerialNumber
		{
			get
			{
				if (string.IsNullOrEmpty(this.m_EngineSerialNumberString))
				{
					return this.m_EngineSerialNumber.ToString(ResourceFileManager.FormatProvider);
				}
				return this.m_EngineSerialNumberString;
			}
			set
			{
				this.m_EngineSerialNumberString = value;
			}
		}

		/// <summary>
		/// Writes the int fallback, which EngineSerialNumber shows only while its text form is null
		/// or empty.
		/// </summary>
		public int EngineSerialNumberRaw
		{
			get
			{
				return this.m_EngineSerialNumber;
			}
			set
			{
				this.m_EngineSerialNumber = value;
			}
		}

		public string ProductId
		{
			get
			{
				return this.m_ProductId;
			}
			set
			{
				this.m_ProductId = value;
			}
		}

		public byte RunLocation
		{
			get
			{
				return this.m_RunLocation;
			}
			set
			{
				this.m_RunLocation = value;
			}
		}

		public byte Identified
		{
			get
			{
				return this.m_Identified;
			}
			set
			{
				this.m_Identified = value;
			}
		}

		public byte SupportsClip
		{
			get
			{
				return this.m_SupportsClip;
			}
			set
			{
				this.m_SupportsClip = value;
			}
		}

		public byte SupportsCpp
		{
			get
			{
				return this.m_SupportsCpp;
			}
			set
			{
				this.m_SupportsCpp = value;
			}
		}

		public byte SupportsJ1939
		{
			get
			{
				return this.m_SupportsJ1939;
			}
			set
			{
				this.m_SupportsJ1939 = value;
			}
		}

		public byte SupportsUds
		{
			get
			{
				return this.m_SupportsUds;
			}
			set
			{
				this.m_SupportsUds = value;
			}
		}

		/// <summary>
		/// Maps the module id, and for CORE2 the packed product code, to a module name. Any module
		/// id or product code not listed gives "Unknown".
		/// </summary>
		public string ModuleName
		{
			get
			{
				// In demo mode the market and manufacturer settings choose a fixed name. Under the
				// Latin America market, a manufacturer setting other than the two tested matches
				// neither branch and drops through to the real decoding below. Every other market
				// gets one fixed name.
				if (EcmManager.Instance.DemoMode)
				{
					if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
					{
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America && EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.Torlalor_USA)
						{
							return "CM2220";
						}
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America && EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.LORVATRO)
						{
							return "CM2880A";
						}
					}
					else
					{
						return "CM4250";
					}
				}
				// Reached outside demo mode, or when demo mode drops through; the name then
				// depends only on the stored module id.
				switch ((EcmId)this.m_EcmId)
				{
				case EcmIdEnum.ECMC:
					return "ECMC";
				case EcmIdEnum.CM550:
					return "CM550";
				case EcmIdEnum.CM554:
					return "CM554";
				case EcmIdEnum.CM556:
					return "CM556";
				case EcmIdEnum.CM570:
					return "CM570";
				case EcmIdEnum.CM800:
					return "CM800";
				case EcmIdEnum.CM850:
					return "CM850";
				case EcmIdEnum.CM870:
					return "CM870";
				case EcmIdEnum.CM875:
					return "CM875";
				case EcmIdEnum.CORE2:
					// Packs the first three characters as first << 16 plus second << 8 plus third
					// and casts the sum to the ProductId enum. For example, character codes 0x41,
					// 0x42 and 0x43 give 0x414243, which must equal an enum member's value to hit
					// a case.
					switch ((ProductId)(((int)this.m_ProductId[0] << 16) + ((int)this.m_ProductId[1] << 8) + (int)this.m_ProductId[2]))
					{
					case ProductIdEnum.ISX_BAC:
						return "CM871";
					case ProductIdEnum.ISM_BAB:
					case ProductIdEnum.ISM_BCH:
						return "CM876";
					case ProductIdEnum.ISB_BAH:
					case ProductIdEnum.ISL_BAI:
						return "CM2150C";
					case ProductIdEnum.ISB_BAD:
					case ProductIdEnum.ISC_BAE:
					case ProductIdEnum.ISL_BAF:
						return "CM2150D";
					case ProductIdEnum.ISZ_BAM:
					case ProductIdEnum.ISB_BBV:
					case ProductIdEnum.ISL_BBW:
					case ProductIdEnum.ISB_BBX:
					case ProductIdEnum.ISL_BBY:
					case ProductIdEnum.ISL_BDU:
					case ProductIdEnum.ISL_BEH:
					case ProductIdEnum.ISB_BEI:
					case ProductIdEnum.ISZ_BIL:
						return "CM2150E";
					case ProductIdEnum.ISL_BAG:
					case ProductIdEnum.ISB_BCM:
					case ProductIdEnum.ISX_BCW:
					case ProductIdEnum.ISB_BGH:
						return "CM2180A";
					case ProductIdEnum.ISF_BBH:
					case ProductIdEnum.ISF_BBI:
					case ProductIdEnum.ISF_BBK:
					case ProductIdEnum.ISF_BBM:
					case ProductIdEnum.ISF_BDM:
					case ProductIdEnum.ISF_BDN:
					case ProductIdEnum.ISB_BDV:
					case ProductIdEnum.ISF_BDX:
					case ProductIdEnum.ISF_BGY:
					case ProductIdEnum.ISF_BIS:
					case ProductIdEnum.ISF_BJC:
						return "CM2220";
					case ProductIdEnum.ISF_BDP:
						return "CM2220A";
					case ProductIdEnum.ISF_BFB:
					case ProductIdEnum.ISF_BHI:
					case ProductIdEnum.ISF_BHL:
						return "CM2220C";
					case ProductIdEnum.ISB_BBN:
					case ProductIdEnum.ISC_BBO:
					case ProductIdEnum.ISL_BBP:
					case ProductIdEnum.ISX_BBZ:
					case ProductIdEnum.ISX_BDG:
						return "CM2250";
					case ProductIdEnum.ISB_BDH:
					case ProductIdEnum.ISL_BDO:
					case ProductIdEnum.ISX_BDR:
					case ProductIdEnum.X15_BGT:
					case ProductIdEnum.B67_BGU:
					case ProductIdEnum.L9_BGV:
						return "CM2350";
					case ProductIdEnum.ISB_BHP:
					case ProductIdEnum.X12_BII:
					case ProductIdEnum.X15_BJS:
						return "CM2350A";
					case ProductIdEnum.ISG_BDS:
					case ProductIdEnum.ISB_BFH:
					case ProductIdEnum.ISD_BFR:
					case ProductIdEnum.ISC_BFS:
						return "CM2880";
					case ProductIdEnum.ISV_BFY:
						return "CM3230";
					case ProductIdEnum.ISZ_BES:
					case ProductIdEnum.ISL_BHG:
					case ProductIdEnum.ISD_BIJ:
					case ProductIdEnum.ISB_BIK:
						return "CM2880A";
					case ProductIdEnum.ISD_BJB:
						return "CM2880E";
					case ProductIdEnum.B67_BIX:
					case ProductIdEnum.L9_BIY:
					case ProductIdEnum.ISX_BIZ:
						return "CM2380A";
					case ProductIdEnum.L9_BKK:
					case ProductIdEnum.X15_BKR:
					case ProductIdEnum.B67_BLO:
					case ProductIdEnum.X12_BMF:
						return "CM2450";
					default:
						return "Unknown";
					}
				default:
					return "Unknown";
				}
			}
		}

		public string CustomerName
		{
			get
			{
				return this.m_CustomerName;
			}
			set
			{
				this.m_CustomerName = value;
			}
		}

		public string CustomerLocation
		{
			get
			{
				return this.m_CustomerLocation;
			}
			set
			{
				this.m_CustomerLocation = value;
			}
		}

		public DateTime EngineBuildDate
		{
			get
			{
				return this.m_EngineBuildDate;
			}
			set
			{
				this.m_EngineBuildDate = value;
			}
		}

		public string UnitID
		{
			get
			{
				return this.m_UnitID;
			}
			set
			{
				this.m_UnitID = value;
			}
		}

		public string VehicleIdentificationNumber
		{
			get
			{
				return this.m_VIN;
			}
			set
			{
				this.m_VIN = value;
			}
		}

		/// <summary>
		/// Resolves a model name and, as a side effect, sets EcmManager.Instance.EcmPermission to
		/// the access level tied to that model. Some paths return without setting it: demo mode,
		/// unrecognised products, the unknown-module default and the CORE2 ISB_BAH case. Those
		/// paths leave whatever permission an earlier read stored.
		/// </summary>
		public string EngineModel
		{
			get
			{
				// text holds a name chosen in several steps, while modelVersion,
				// engineModelFilterVersion and text2 receive the results of the DOOption lookup
				// used by some CORE2 products.
				string text = string.Empty;
				string modelVersion = "";
				string engineModelFilterVersion = "";
				string text2 = "";
				// Demo mode follows the same market and manufacturer pattern as ModuleName and
				// returns before any permission is written.
				if (EcmManager.Instance.DemoMode)
				{
					if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
					{
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America && EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.Torlalor_USA)
						{
							return "ISF2.8 CM2220 IAN";
						}
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America && EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.LORVATRO)
						{
							return "ISD NS 5";
						}
					}
					else
					{
						return "ISX 2010";
					}
				}
				// Unlike ModuleName and EngineFamily, this getter guards against a null product
				// id; a non-null string still needs three characters for the packing below.
				if (this.m_ProductId == null)
				{
					return "Unknown";
				}
				// Same three-character packing as in ModuleName; each module branch below casts
				// this value to ProductId.
				int num = ((int)this.m_ProductId[0] << 16) + ((int)this.m_ProductId[1] << 8) + (int)this.m_ProductId[2];
				EcmId ecmId = (EcmId)this.m_EcmId;
				switch (ecmId)
				{
				case EcmIdEnum.ECMC:
					// The module ids without product subcases set a fixed permission straight
					// away; those with subcases set it only when a product matches.
					EcmManager.Instance.EcmPermission = EcmPermission.Read;
					return "M11/N14";
				case EcmIdEnum.CM550:
					EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
					return "ISB";
				case EcmIdEnum.CM554:
					EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
					return "ISC";
				case EcmIdEnum.CM556:
				{
					ProductId productId = (ProductId)num;
					// Only two product codes are recognised for this module, and each gets a
					// different permission; any other code returns "Unknown" with the permission
					// unchanged.
					if (productId != ProductIdEnum.ISL_AAD)
					{
						if (productId == ProductIdEnum.ISB_NGG)
						{
							EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
							return "B5.9G+";
						}
					}
					else
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "L8.9G+";
					}
					return "Unknown";
				}
				case EcmIdEnum.CM570:
				{
					ProductId productId = (ProductId)num;
					if (productId != ProductIdEnum.ISX_APX)
					{
						if (productId == ProductIdEnum.ISM_DEL)
						{
							EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
							return "ISM";
						}
					}
					else
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX";
					}
					return "Unknown";
				}
				case EcmIdEnum.CM800:
					EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
					return "ISBe";
				case EcmIdEnum.CM850:
				{
					ProductId productId = (ProductId)num;
					// Permission varies by product for this module: four codes get read and write
					// and two get read and reset.
					switch (productId)
					{
					case ProductIdEnum.ISB_EC2:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB 02";
					case ProductIdEnum.ISC_PE1:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISC 03";
					case ProductIdEnum.ISL_PE2:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL 03";
					case ProductIdEnum.ISB_AAK:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "ISB Euro IV";
					case ProductIdEnum.ISL_AAJ:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "ISL Euro IV";
					case ProductIdEnum.ISM_BCH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISM Euro IV";
					default:
						return "Unknown";
					}
				}
				case EcmIdEnum.CM870:
				{
					ProductId productId = (ProductId)num;
					if (productId != ProductIdEnum.ISX_ENF)
					{
						if (productId == ProductIdEnum.ISM_IS2)
						{
							EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
							return "ISM 02";
						}
					}
					else
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX 02";
					}
					return "Unknown";
				}
				case EcmIdEnum.CM875:
				{
					ProductId productId = (ProductId)num;
					if (productId != ProductIdEnum.ISM_BAA)
					{
						if (productId == ProductIdEnum.ISM_IS2)
						{
							EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
							return "ISM 04";
						}
					}
					else
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "ISM Euro IV";
					}
					return "Unknown";
				}
				case EcmIdEnum.CORE2:
				{
					ProductId productId = (ProductId)num;
					switch (productId)
					{
					case ProductIdEnum.ISB_BAD:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB 07";
					case ProductIdEnum.ISB_BBN:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB 2010";
					case ProductIdEnum.ISB_BBV:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						text = "ISB Euro 4.5";
						// The Latin America market overrides the default name, and the
						// displacement picks between two names; 6.7 matches only when the stored
						// value is exactly 6.7f.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
						{
							if (this.EngineDisplacement == 6.7f)
							{
								text = "ISD6.7 CM2150 SN";
							}
							else
							{
								text = "ISD4.5 CM2150 SN";
							}
						}
						return text;
					case ProductIdEnum.ISB_BBX:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						text = "ISB Euro 5";
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
						{
							if (this.EngineDisplacement == 4.5f)
							{
								text = "ISD 4.5";
							}
							else
							{
								text = "ISD 6.7";
							}
						}
						return text;
					case ProductIdEnum.ISB_BCM:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						// Exactly 5.9f selects the first name; any other displacement, including
						// zero when it was never set, gives the second.
						if (this.EngineDisplacement == 5.9f)
						{
							text = "ISB 5.9 Gas";
						}
						else
						{
							text = "ISC 8.3 Gas";
						}
						return text;
					case ProductIdEnum.ISC_BAE:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISC 07";
					case ProductIdEnum.ISC_BBO:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISC 2010";
					case ProductIdEnum.ISB_BAH:
						return "ISB Euro/ISDe";
					case ProductIdEnum.ISF_BBI:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF 3.8L Euro IV";
					case ProductIdEnum.ISF_BBK:
						EcmManager.Instance.EcmPermission = EcmPermission.Read;
						return "ISF 3.8L Euro III";
					case ProductIdEnum.ISF_BBH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF 2.8LD Euro IV";
					case ProductIdEnum.ISF_BBM:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF 2.8HD Euro IV";
					case ProductIdEnum.ISF_BDN:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF3.8 CM2220 IAN";
					case ProductIdEnum.ISF_BDX:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						if (this.EngineDisplacement == 4.5f)
						{
							text = "ISD 4.5";
						}
						else
						{
							text = "ISF3.8 CM2220";
						}
						return text;
					case ProductIdEnum.ISF_BDM:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF2.8 CM2220 IAN";
					case ProductIdEnum.ISG_BDS:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						// The South America market takes precedence over displacement. Elsewhere,
						// exactly 11.8f picks one name and any other value picks the other.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America)
						{
							return "ISG12 Proconve P7";
						}
						if (this.EngineDisplacement == 11.8f)
						{
							text = "ISG 12";
						}
						else
						{
							text = "ISG 11";
						}
						return text;
					case ProductIdEnum.ISL_BAF:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL 07";
					case ProductIdEnum.ISL_BBP:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL 2010";
					case ProductIdEnum.ISL_BAI:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "ISL Euro";
					case ProductIdEnum.ISL_BBW:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						if (this.EngineDisplacement == 8.3f)
						{
							text = "ISC8.3";
						}
						else
						{
							text = "ISL8.9 CM2150 SN";
						}
						return text;
					case ProductIdEnum.ISL_BBY:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						// Only the South Pacific market changes the name here; the permission is
						// the same for every market.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_Pacific)
						{
							return "ISL8.9 Euro5";
						}
						return "ISL8.9 CM2150 SN";
					case ProductIdEnum.ISL_BEH:
						// Here the permission depends on the market: South America gets read and
						// write, and every other market gets read only.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America)
						{
							EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
							return "ISL9 Proconve P7";
						}
						EcmManager.Instance.EcmPermission = EcmPermission.Read;
						return "ISL Euro 5";
					case ProductIdEnum.ISZ_BAM:
					case ProductIdEnum.ISZ_BES:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISZ 13";
					case ProductIdEnum.ISZ_BIL:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISZ13 NS5";
					case ProductIdEnum.ISL_BAG:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL Gas";
					case ProductIdEnum.ISM_BAB:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISM 07";
					case ProductIdEnum.ISM_BCH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISM Euro IV";
					case ProductIdEnum.ISX_BAC:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX 07";
					case ProductIdEnum.ISX_BBZ:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX 2010";
					case ProductIdEnum.ISM_BAP:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISM 07";
					case ProductIdEnum.ISX_BCW:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX12 Gas";
					case ProductIdEnum.ISX_BDG:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX15 CM2250 SN";
					case ProductIdEnum.ISX_BDR:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX 2013";
					case ProductIdEnum.ISB_BDH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB 2013";
					case ProductIdEnum.ISL_BDO:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL 2013";
					case ProductIdEnum.ISD_BFR:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						if (this.EngineDisplacement == 4.5f)
						{
							text = "ISD4.5 CM2880";
						}
						else
						{
							text = "ISD6.7 CM2880";
						}
						return text;
					case ProductIdEnum.ISL_BDU:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL9.5 CM2150 SN";
					case ProductIdEnum.ISC_BFS:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						if (this.EngineDisplacement == 8.9f)
						{
							text = "ISL8.9 CM2880";
						}
						else
						{
							text = "ISC8.3 CM2880";
						}
						return text;
					case ProductIdEnum.ISB_BFH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB5.9";
					case ProductIdEnum.ISB_BDV:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB3.9";
					case ProductIdEnum.ISB_BGH:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB6.7 G CM2180";
					case ProductIdEnum.ISF_BGY:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF2.8 CM2220 F117";
					case ProductIdEnum.ISF_BIS:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF2.8 CM2220 LD";
					case ProductIdEnum.ISF_BJC:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF2.8 CM2220";
					case ProductIdEnum.ISV_BFY:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISV5.0 CM3230";
					case ProductIdEnum.ISF_BDP:
					case ProductIdEnum.ISF_BFB:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						text = "ISF3.8 Proconve P7";
						// Only South America and Mexico consult the displacement. For those two
						// markets, any value other than exactly 2.8f yields the same name as the
						// default set just above.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America || EcmManager.Instance.MarketSetting == MarketingSetting.Mexico)
						{
							if (this.EngineDisplacement == 2.8f)
							{
								text = "ISF2.8 Proconve P7";
							}
							else
							{
								text = "ISF3.8 Proconve P7";
							}
						}
						return text;
					case ProductIdEnum.ISF_BHI:
					case ProductIdEnum.ISF_BHL:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISF2.8 Proconve P7";
					case ProductIdEnum.ISB_BEI:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB6.7 Proconve P7";
					case ProductIdEnum.X15_BGT:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						// EngineFamilyType never returns null, so this Equals call cannot throw on
						// a missing value; only the exact, case-sensitive family X1 selects the
						// second name.
						if (!this.EngineFamilyType.Equals("X1"))
						{
							return "X15 Performance";
						}
						return "X15 Efficiency";
					case ProductIdEnum.L9_BGV:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "L9 2017";
					case ProductIdEnum.B67_BGU:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "B6.7 2017";
					case ProductIdEnum.ISL_BHG:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISL 9 NS 5";
					case ProductIdEnum.ISD_BIJ:
					case ProductIdEnum.ISD_BJB:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISD NS 5";
					case ProductIdEnum.ISB_BIK:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB5.9 NS 5";
					case ProductIdEnum.ISB_BHP:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISB 6.7";
					case ProductIdEnum.X12_BII:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndReset;
						return "X12 CM2350";
					case ProductIdEnum.B67_BIX:
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						// Looks up DOOption in the local store. The model name it yields is used
						// only when that name is non-empty and the method's return value is empty;
						// otherwise a fixed name is returned.
						ReadDoOptionsFromDB readDoOptionsFromDB = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						return "B6.7N CM2380";
					}
					case ProductIdEnum.L9_BIY:
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						ReadDoOptionsFromDB readDoOptionsFromDB2 = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB2.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						return "L9N CM2380";
					}
					case ProductIdEnum.ISX_BIZ:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "ISX12N CM2380";
					case ProductIdEnum.X15_BKR:
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						ReadDoOptionsFromDB readDoOptionsFromDB3 = new ReadDoOptionsFromDB();
						// After the lookup, the order of choice is as follows. A usable lookup
						// model name is returned first. If the lookup gave an empty model name and
						// no family type is set, a fixed name is returned. Family X1 gives the
						// efficiency name, and any other case gives "Unknown".
						text2 = readDoOptionsFromDB3.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						if ("" == modelVersion && string.IsNullOrEmpty(this.EngineFamilyType))
						{
							return "X15 CM2450";
						}
						if (!this.EngineFamilyType.Equals("X1"))
						{
							return "Unknown";
						}
						return "X15 Efficiency";
					}
					case ProductIdEnum.X15_BJS:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "X15 E6 CM2350";
					case ProductIdEnum.L9_BKK:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "L9 2021";
					case ProductIdEnum.B67_BLO:
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						return "B6.7 2021";
					case ProductIdEnum.X12_BMF:
					{
						EcmManager.Instance.EcmPermission = EcmPermission.ReadAndWrite;
						// Same lookup and fallback rule as the other DOOption-based products,
						// ending in one fixed name.
						ReadDoOptionsFromDB readDoOptionsFromDB4 = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB4.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						return "X12 2021";
					}
					default:
						return "Unknown";
					}
				}
				default:
					return "Unknown";
				}
			}
		}

		/// <summary>
		/// Evaluating EngineModel first also updates EcmPermission as a side effect. The text
		/// returned is whatever the DOOption lookup assigns to its last out argument.
		/// </summary>
		public string Emission
		{
			get
			{
				string modelVersion;
				string emission;
				if (this.EngineModel.Contains("X"))
				{
					emission = "EPA2017";
				}
				else
				{
					emission = "EPA2018";
				}
				// An out argument must be assigned by the called method before it returns, so
				// emission always holds the lookup's output when it reaches the return.
				new ReadDoOptionsFromDB().GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out emission);
				return emission;
			}
		}

		/// <summary>
		/// Maps the module id, and for CORE2 the product code, to a family label; older module ids
		/// get a phase suffix taken from the calibration word. Unlike EngineModel it never writes
		/// EcmPermission. An unlisted module id yields an empty string, while an unlisted CORE2
		/// product yields "Unknown".
		/// </summary>
		public string EngineFamily
		{
			get
			{
				string phase;
				uint majorVersion;
				uint minorVersion;
				string text = string.Empty;
				string modelVersion = "";
				string engineModelFilterVersion = "";
				string text2 = "";
				// Example: a calibration word of 0x06100005 gives major 6 and minor 16, so phase
				// is "6.16". The phase is built on every call, even for branches that do not
				// append it.
				majorVersion = (uint)((this.m_CalibrationVersion & 4278190080L) >> 24);
				minorVersion = (uint)((this.m_CalibrationVersion & 16711680) >> 16);
				phase = majorVersion.ToString(ResourceFileManager.FormatProvider) + "." + minorVersion.ToString(ResourceFileManager.FormatProvider);
				switch ((EcmId)this.m_EcmId)
				{
				case EcmIdEnum.CM554:
				case EcmIdEnum.CM550:
					return "ISB/ISC/ISL Phase " + phase;
				case EcmIdEnum.CM570:
					return "ISM/ISX/Sig 600 Phase " + phase;
				case EcmIdEnum.ECMC:
					return "M11/N14 Phase " + phase;
				case EcmIdEnum.CM800:
					return "ISBe Phase " + phase;
				case EcmIdEnum.CM870:
					return "ISM/ISX 02";
				case EcmIdEnum.CM875:
					return "ISM 04";
				case EcmIdEnum.CM850:
					return "ISB 02/ISC-ISL 03";
				case EcmIdEnum.CM556:
					return "CNG";
				case EcmIdEnum.CORE2:
					// Same three-character packing as ModuleName, again without a null check on
					// m_ProductId.
					switch ((ProductId)(((int)this.m_ProductId[0] << 16) + ((int)this.m_ProductId[1] << 8) + (int)this.m_ProductId[2]))
					{
					case ProductIdEnum.ISM_BAB:
					case ProductIdEnum.ISX_BAC:
						return "ISM/ISX 2007";
					case ProductIdEnum.ISB_BAD:
					case ProductIdEnum.ISC_BAE:
					case ProductIdEnum.ISL_BAF:
						return "ISB/ISC/ISL 2007";
					case ProductIdEnum.ISM_BCH:
						return "ISM Euro 4";
					case ProductIdEnum.ISB_BAH:
						return "ISDe Euro 3";
					case ProductIdEnum.ISL_BAI:
						return "ISB/ISL Euro CM2150";
					case ProductIdEnum.ISZ_BAM:
					case ProductIdEnum.ISZ_BES:
						return "ISZ13";
					case ProductIdEnum.ISL_BBW:
						if (this.EngineDisplacement == 8.3f)
						{
							text = "ISC8.3";
						}
						else
						{
							text = "ISL8.9 CM2150 SN";
						}
						return text;
					case ProductIdEnum.ISL_BBY:
					case ProductIdEnum.ISL_BEH:
						// Here both product codes share one rule: South America is checked first,
						// then South Pacific, then a default label.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America)
						{
							return "ISL9 Proconve P7";
						}
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_Pacific)
						{
							return "ISL8.9 Euro5";
						}
						return "ISL8.9 CM2150 SN";
					case ProductIdEnum.ISB_BBV:
						text = "ISB Euro 4.5";
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
						{
							if (this.EngineDisplacement == 6.7f)
							{
								text = "ISD6.7 CM2150 SN";
							}
							else
							{
								text = "ISD4.5 CM2150 SN";
							}
						}
						return text;
					case ProductIdEnum.ISB_BBX:
						text = "ISB Euro 4.5/5";
						if (EcmManager.Instance.MarketSetting == MarketingSetting.Latin_America)
						{
							if (this.EngineDisplacement == 4.5f)
							{
								text = "ISD 4.5";
							}
							else
							{
								text = "ISD 6.7";
							}
						}
						return text;
					case ProductIdEnum.ISL_BAG:
						return "ISL Gas 2010";
					case ProductIdEnum.ISF_BBI:
					case ProductIdEnum.ISF_BBK:
						return "ISF Euro 3/4 (3.8L)";
					case ProductIdEnum.ISF_BBH:
					case ProductIdEnum.ISF_BBM:
						return "ISF Euro 3.4 (2.8L)";
					case ProductIdEnum.ISF_BDM:
						return "ISF2.8 CM2220 IAN";
					case ProductIdEnum.ISF_BDN:
						return "ISF3.8 CM2220 IAN";
					case ProductIdEnum.ISF_BDX:
						if (this.EngineDisplacement == 4.5f)
						{
							text = "ISD 4.5";
						}
						else
						{
							text = "ISF3.8 CM2220";
						}
						return text;
					case ProductIdEnum.ISG_BDS:
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America)
						{
							return "ISG12 Proconve P7";
						}
						if (this.EngineDisplacement == 11.8f)
						{
							text = "ISG 12";
						}
						else
						{
							text = "ISG 11";
						}
						return text;
					case ProductIdEnum.ISB_BBN:
					case ProductIdEnum.ISC_BBO:
					case ProductIdEnum.ISL_BBP:
						return "ISB/ISC/ISL 2010";
					case ProductIdEnum.ISX_BBZ:
						return "ISX 2010";
					case ProductIdEnum.ISX_BCW:
						return "ISX Gas 2010";
					case ProductIdEnum.ISX_BDG:
						return "ISX15 CM2250 SN";
					case ProductIdEnum.ISX_BDR:
						return "ISX 2013";
					case ProductIdEnum.ISB_BDH:
						return "ISB 2013";
					case ProductIdEnum.ISL_BDO:
						return "ISL 2013";
					case ProductIdEnum.ISB_BDF:
						return "ISB Euro 6";
					case ProductIdEnum.ISB_BCM:
						return "ISB Gas 2010";
					case ProductIdEnum.ISD_BFR:
						if (this.EngineDisplacement == 4.5f)
						{
							text = "ISD4.5 CM2880";
						}
						else
						{
							text = "ISD6.7 CM2880";
						}
						return text;
					case ProductIdEnum.ISL_BDU:
						return "ISL9.5";
					case ProductIdEnum.ISC_BFS:
						if (this.EngineDisplacement == 8.9f)
						{
							text = "ISL8.9 CM2880";
						}
						else
						{
							text = "ISC8.3 CM2880";
						}
						return text;
					case ProductIdEnum.ISB_BFH:
						return "ISB5.9";
					case ProductIdEnum.ISB_BDV:
						return "ISB3.9";
					case ProductIdEnum.ISB_BGH:
						return "ISB6.7 G CM2180";
					case ProductIdEnum.ISV_BFY:
						return "ISV5.0 CM3230";
					case ProductIdEnum.ISF_BDP:
					case ProductIdEnum.ISF_BFB:
						text = "ISF3.8 Proconve P7";
						// Only the South America market consults the displacement in this getter,
						// whereas EngineModel also includes Mexico for the same two products.
						if (EcmManager.Instance.MarketSetting == MarketingSetting.South_America)
						{
							if (this.EngineDisplacement == 2.8f)
							{
								text = "ISF2.8 Proconve P7";
							}
							else
							{
								text = "ISF3.8 Proconve P7";
							}
						}
						return text;
					case ProductIdEnum.ISF_BHI:
					case ProductIdEnum.ISF_BHL:
						return "ISF2.8 Proconve P7";
					case ProductIdEnum.ISB_BEI:
						return "ISB6.7 Proconve P7";
					case ProductIdEnum.X15_BGT:
						// Reads the family type from the manager's DeviceInfo rather than from
						// this instance. Because the struct is copied by value, the two can hold
						// different values, and the result follows the manager's copy.
						if (!EcmManager.Instance.DeviceInfo.EngineFamilyType.Equals("X1"))
						{
							return "X15 Performance";
						}
						return "X15 Efficiency";
					case ProductIdEnum.L9_BGV:
						return "L9 2017";
					case ProductIdEnum.B67_BGU:
						return "B6.7 2017";
					case ProductIdEnum.ISF_BGY:
						return "ISF2.8 CM2220 F117";
					case ProductIdEnum.ISF_BIS:
						return "ISF2.8 CM2220 LD";
					case ProductIdEnum.ISF_BJC:
						return "ISF2.8 CM2220";
					case ProductIdEnum.ISL_BHG:
						return "ISL8.9 CM2880A";
					case ProductIdEnum.ISZ_BIL:
						return "ISZ13 CM2150E";
					case ProductIdEnum.X12_BII:
						return "X12 CM2350";
					case ProductIdEnum.B67_BIX:
					{
						ReadDoOptionsFromDB readDoOptionsFromDB = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						return "B6.7N CM2380";
					}
					case ProductIdEnum.L9_BIY:
					{
						ReadDoOptionsFromDB readDoOptionsFromDB2 = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB2.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						return "L9N CM2380";
					}
					case ProductIdEnum.ISX_BIZ:
						return "ISX12N CM2380";
					case ProductIdEnum.X15_BKR:
					{
						// Same DOOption lookup and fixed-name fallback as in EngineModel; when a
						// family type is present, only X1 maps to a label and anything else yields
						// "Unknown".
						ReadDoOptionsFromDB readDoOptionsFromDB3 = new ReadDoOptionsFromDB();
						text2 = readDoOptionsFromDB3.GetEngineTypeForDOOptionFromLocalDB(this.DOOption, out modelVersion, out engineModelFilterVersion);
						if (modelVersion != "" && text2.Length == 0)
						{
							return modelVersion;
						}
						if ("" == modelVersion && string.IsNullOrEmpty(this.EngineFamilyType))
						{
							return "X15 CM2450";
						}
						if (this.EngineFamilyType.Equals("X1"))
						{
							return "X15 Efficiency CM2450";
						}
						if (this.EngineFamilyType.Equals("X1"))
						{
							return "X15 Performance CM2450";
						}
						return "Unknown";
					}
					case ProductIdEnum.X15_BJS:
						return "X15 E6";
					case ProductIdEnum.L9_BKK:
						return "L9 2021";
					case ProductIdEnum.B67_BLO:
						return "B6.7 2021";
					case ProductIdEnum.X12_BMF:
						return "X12 2021";
					default:
						return "Unknown";
					}
				default:
					// Module ids outside the listed cases give an empty string here rather than
					// "Unknown".
					return string.Empty;
				}
			}
		}

		public ApplicationId ApplicationId
		{
			get
			{
				return this.m_ApplicationId;
			}
			set
			{
				this.m_ApplicationId = value;
			}
		}

		public string FaultLookupId
		{
			get
			{
				return this.m_FaultLookupId;
			}
			set
			{
				this.m_FaultLookupId = value;
			}
		}

		/// <summary>
		/// The scaling choice follows EcmManager.Instance.LibraryInterface.ModuleId, not this
		/// instance's m_EcmId. For CORE2 the stored value is multiplied by 1.34102209 before
		/// rounding; otherwise it is only rounded. Midpoints round away from zero: 300 becomes
		/// 402.306627 and then 402, while 100.5 on the unscaled path becomes 101. The setter is
		/// internal to the assembly.
		/// </summary>
		public double EngineHorsePower
		{
			get
			{
				return Math.Round((EcmManager.Instance.LibraryInterface.ModuleId == EcmIdEnum.CORE2) ? (1.34102209 * this.m_HorsePower) : this.m_HorsePower, MidpointRounding.AwayFromZero);
			}
			internal set
			{
				this.m_HorsePower = value;
			}
		}

		public float EngineDisplacement
		{
			get
			{
				return this.m_EngineDisplacement;
			}
			set
			{
				this.m_EngineDisplacement = value;
			}
		}

		/// <summary>
		/// Turns null into an empty string so callers can call Equals and other string methods on
		/// the result without a null check.
		/// </summary>
		public string EngineFamilyType
		{
			get
			{
				if (this.m_EngineFamilyType == null)
				{
					return string.Empty;
				}
				return this.m_EngineFamilyType;
			}
			set
			{
				this.m_EngineFamilyType = value;
			}
		}

		public override bool Equals(object obj)
		{
			// Null and boxed values of any other type compare unequal; a boxed
			// DeviceInformationStructure is unboxed to a copy and compared by serial.
			return obj is DeviceInformationStructure && this.Equals((DeviceInformationStructure)obj);
		}

		/// <summary>
		/// Two instances are equal when their ModuleSerialNumber texts match exactly, and every
		/// other field is ignored. Because that text falls back to the raw int, a stored text
		/// serial of "4512" equals a raw serial of 4512 with no text set.
		/// </summary>
		public bool Equals(DeviceInformationStructure other)
		{
			if (this.ModuleSerialNumber == other.ModuleSerialNumber)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both operators delegate to the typed Equals, so they follow the same serial-only rule.
		/// </summary>
		public static bool operator ==(DeviceInformationStructure obj1, DeviceInformationStructure obj2)
		{
			return obj1.Equals(obj2);
		}

		public static bool operator !=(DeviceInformationStructure obj1, DeviceInformationStructure obj2)
		{
			return !obj1.Equals(obj2);
		}

		/// <summary>
		/// Hashes the same text that Equals compares, so equal instances give equal hashes.
		/// ModuleSerialNumber is never null, because an empty text form falls back to the formatted
		/// int, so this call cannot throw on null.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ModuleSerialNumber.GetHashCode();
		}
	}
}
