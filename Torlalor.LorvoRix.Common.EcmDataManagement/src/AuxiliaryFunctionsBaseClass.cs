using System;
using System.Data.Common;
using System.Resources;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// This is the base for the per-library helpers. Subclasses implement the five
	/// AuxiliaryFunction hooks on top of the shared record-editing helpers below.
	/// </summary>
	public abstract class AuxiliaryFunctionsBaseClass : IAuxiliaryFunctionsInterface
	{
		#region >>-----> Variables <-----<<
		/// <summary>
		/// Local structure that contains the link to the record structures.
		/// </summary>
		private LibraryBaseClass m_Library;
		#endregion

		#region >>-----> Public Abstract Functions <-----<<
		public abstract void AuxiliaryFunction1();

		public abstract void AuxiliaryFunction2();
		public abstract void AuxiliaryFunction3();
		public abstract void AuxiliaryFunction4();
		public abstract void AuxiliaryFunction5();
		#endregion

		#region >>-----> Public Functions and Properties <-----<<
		public LibraryBaseClass Library
		{
			get { return ( m_Library ); }
		}
		#endregion

		#region >>-----> Protected Constructor <-----<<
		/// <summary>
		/// Base class constructor.
		/// </summary>
		protected AuxiliaryFunctionsBaseClass( LibraryBaseClass library )
		{
			// The library is stored as given. Every helper below goes through it, so it must be
			// non-null before any of them is called.
			m_Library = library;
		}
		#endregion

		#region >>-----> Protected Functions <-----<<
		/// <summary>
		/// This function turns off supported TRIM data.
		/// </summary>
		/// <param name="systemName">The system name to turn off.</param>
		protected void DisableTrim( SystemName systemName )
		{
			// The default call does not set the alternate TIS mode.
			DisableTrim( systemName, false );
		}

		/// <summary>
		/// This function turns off supported TRIM data.
		/// </summary>
		/// <param name="systemName">The system name to turn off.</param>
		/// <param name="setAlternateTis">Flag indicating: "true" -- set
		/// the ReadWithAlternateTis flag in the Operation Flags; "false" --
		/// do not set the ReadWithAlternateTis flag in the Operation Flags.</param>
		protected void DisableTrim( SystemName systemName, bool setAlternateTis )
		{

			// Each Disable method follows the same pattern: retrieve the record, edit its
			// Operations, and store it back by system name.
			try
			{
				// This will pull back a cloned copy of the record.  Nothing internal
				// to the library structure will be  changed by that activity.
				TrimStructure data = Library.TrimData.RetrieveTrimRecord( systemName );

				// disable the record
				data.Operations = setAlternateTis ? OperationTypes.ReadWithAlternateTis
					: OperationTypes.None;

				// store the record back into library data record
				Library.TrimData.SetTrimRecord( data );
			}
			catch( ArgumentException ex )
			{
				// A system name missing from the library is logged at VERBOSE level and ignored.
				// Disabling an absent record is therefore a no-op.
				LoggingManager.Logger.Log( LoggingLevels.VERBOSE, ex );
			}
		}

		/// <summary>
		/// This function turns off supported FEATURE data.
		/// </summary>
		/// <param name="systemName">The system name to turn off.</param>
		protected void DisableFeature( SystemName systemName )
		{
			// The default call does not set the alternate TIS mode.
			DisableFeature( systemName, false );
		}

		/// <summary>
		/// This function turns off supported FEATURE data.
		/// </summary>
		/// <param name="systemName">The system name to turn off.</param>
		/// <param name="setAlternateTis">Flag indicating: "true" -- set
		/// the ReadWithAlternateTis flag in the Operation Flags; "false" --
		/// do not set the ReadWithAlternateTis flag in the Operation Flags.</param>
		protected void DisableFeature( SystemName systemName, bool setAlternateTis )
		{
			// This works the same way as DisableTrim, but against the feature records.
			try
			{
				// This will pull back a cloned copy of the record.  Nothing internal
				// to the library structure will be  changed by that activity.
				FeatureStructure data = Library.FeatureData.RetrieveFeatureRecord( systemName );

				// disable the record
				data.Operations = setAlternateTis ? OperationTypes.ReadWithAlternateTis
					: OperationTypes.None;

				// store the record back into library data record
				Library.FeatureData.SetFeatureRecord( data );
			}
			catch( ArgumentException ex )
			{
				// A missing feature name is only logged, and the caller continues.
				LoggingManager.Logger.Log( LoggingLevels.VERBOSE, ex );
			}
		}

		/// <summary>
		/// This function turns off supported DATAPLATE data.
		/// </summary>
		/// <param name="systemName">The system name to turn off.</param>
		/// <param name="setAlternateTis">Flag indicating: "true" -- set
		/// the ReadWithAlternateTis flag in the Operation Flags; "false" --
		/// do not set the ReadWithAlternateTis flag in the Operation Flags.</param>
		protected void DisableDataplate( SystemName systemName, bool setAlternateTis )
		{
			// Only this two-argument form exists for dataplates. There is no single-argument
			// overload as there is for trim and feature.
			try
			{
				// This will pull back a cloned copy of the record.  Nothing internal
				// to the library structure will be  changed by that activity.
				DataplateStructure data = Library.DataplateData.RetrieveDataplateRecord( systemName );

				// disable the record
				data.Operations = setAlternateTis ? OperationTypes.ReadWithAlternateTis
					: OperationTypes.None;

				// store the record back into library data record
				Library.DataplateData.SetDataplateRecord( data );
			}
			catch( ArgumentException ex )
			{
				// A missing dataplate name is only logged, and the caller continues.
				LoggingManager.Logger.Log( LoggingLevels.VERBOSE, ex );
			}
		}

		/// <summary>
		/// This function will mask out the read/write bits of an existing TRIM.  If
		/// the TRIM is normally supported as a read-write value, then this sets it
		/// to read-only.  In cases where this TRIM is only supported read-only, then
		/// this has no effect.
		/// </summary>
		/// <param name="systemName">The System Name you wish to make read-only.</param>
		protected void MakeTrimReadOnly( SystemName systemName )
		{
			// Pull back the record data for this value.
			TrimStructure data = Library.TrimData.RetrieveTrimRecord( systemName );

			// Mask off the read and write.
			data.Operations &= ~( OperationTypes.WriteToEcm | OperationTypes.WriteToFile );

			// Set the record back into the library.
			Library.TrimData.SetTrimRecord( data );
		}

		/// <summary>
		/// This function will mask out the read/write bits of an existing FEATURE. If
		/// the FEATURE is normally supported as a read-write value, then this set it
		/// to read-only. In cases where this FEATURE is only supported read-only, then
		/// this has no effect.
		/// </summary>
		/// <param name="systemName">The System Name you wish to make read-only</param>
		protected void MakeFeatureReadOnly( SystemName systemName )
		{
			// Pull back the record data for this value.
			FeatureStructure data = Library.FeatureData.RetrieveFeatureRecord( systemName );

			// Mask off the read and write.
			data.Operations &= ~( OperationTypes.WriteToEcm | OperationTypes.WriteToFile );

			// Set the record back into the library.
			Library.FeatureData.SetFeatureRecord( data );
		}

		/// <summary>
		/// This function sets a limit of the current trim to the new range value.
		/// If changeUpperLimit is true, then the maximum is changed.
		/// If changeUpperLimit is false, then the minimum is changed.
		/// </summary>
		protected void ChangeTrimRange( SystemName systemName, int newRange, bool changeUpperLimit )
		{
			// Pull back the record data for this value.
			TrimStructure data = Library.TrimData.RetrieveTrimRecord( systemName );

			// Only one bound changes per call. Nothing checks that the minimum stays at or below
			// the maximum.
			if( changeUpperLimit )
			{
				data.Maximum = newRange;
			}
			else
			{
				data.Minimum = newRange;
			}

			// Set the record back into the library.
			Library.TrimData.SetTrimRecord( data );
		}
		#endregion
	}
}
