/*
 * Imports patients and their test scores from a CSV backup file with CsvHelper. The constructor
 * loads all existing patients, and Import walks the data rows, builds a patient from each row that
 * has both names, and matches it against that collection by Equals, adding and storing it through
 * the service when it is new. When the row has an IR score, a result holding every present subtest
 * score and response time is appended to the matched patient, which is then saved. Progress is
 * raised after each row for a bound view, and any exception ends the import with a logged error
 * and a dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CsvHelper;
using GalaSoft.MvvmLight;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;
using log4net;
using CommonServiceLocator;

namespace VALRELIO.Helpers
{
	public class ImportCsv : ObservableObject
	{
		private static readonly ILog Log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		// integration helpers
		public IWmtService WmtService
		{
			get { return ServiceLocator.Current.GetInstance<IWmtService>(); }
		}
		public IValrelioDialogService DialogService
		{
			get { return ServiceLocator.Current.GetInstance<IValrelioDialogService>(); }
		}

		public const string ProgressPropertyName = "Progress";
		private int _progress;
		/// <summary>
		/// Holds the percentage of data rows read so far, 0 to 100; Set raises PropertyChanged only
		/// when the value changes.
		/// </summary>
		public int Progress
		{
			get { return _progress; }
			set { Set( () => Progress, ref _progress, value ); }
		}

		public string FileName { get; set; }
		public ObservableCollection<Patient> Patients { get; set; }

		/// <summary>
		///  Constructor for importing a backup file
		/// </summary>
		public ImportCsv( string fileName )
		{
			// Patients is loaded once here; Import matches every row against this collection and
			// adds new patients to it.
			FileName = fileName;
			Patients = WmtService.GetAllPatients();
		}

		/// <summary>
		/// Reads the file twice: once to count lines for progress, then to parse the rows. Any
		/// exception is logged and shown in a dialog, and the import returns false.
		/// </summary>
		public bool Import()
		{
			Log.Debug( "START" );

			try
			{
				// The header line is not a row: progress counts data rows only.
				var lineCount = File.ReadLines( FileName ).Count() - 1;
				int currentLine = 0;
				using( var stream = new StreamReader( FileName ) )
				using( var reader = new CsvReader( stream ) )
				{
					// Fields are read through rdr, whose configuration gets the culture converters
					// used by the decimal score columns and the double response-time columns.
					var rdr = new CsvReader( stream );
					rdr.Configuration.TypeConverterCache.AddConverter<decimal>( new CsvDecimalCultureConverter() );
					rdr.Configuration.TypeConverterCache.AddConverter<double>( new CsvDoubleCultureConverter() );
					// These subtest objects are created once per import and shared by every score
					// added below.
					var irSubTest = new WmtSubtest( WmtSubtestNames.IRDR );
					var drSubTest = new WmtSubtest( WmtSubtestNames.IRDR_DR );
					var cnsSubTest = new WmtSubtest( WmtSubtestNames.IRDR_CNS );
					var mcSubTest = new WmtSubtest( WmtSubtestNames.MC );
					var paSubTest = new WmtSubtest( WmtSubtestNames.PA );
					var frSubTest = new WmtSubtest( WmtSubtestNames.FR );
					var ldfrSubTest = new WmtSubtest( WmtSubtestNames.FRLD );
					var language = WmtService.GetDefaultLanguage();

					// The first Read positions on the header row so ReadHeader can record it;
					// every GetField below then looks its column up by header name.
					rdr.Read();
					rdr.ReadHeader();
					while( rdr.Read() )
					{
						currentLine++;
						var dtConverter = new CsvDateTimeConverter();
						string lastName = rdr.GetField<string>( "Last Name" );
						string firstName = rdr.GetField<string>( "First Name" );
						var gender = rdr.GetField<Gender>( "Gender", new CsvGenderConverter() );
						var dateOfBirth = rdr.GetField<DateTime?>( "Date Of Birth", dtConverter );
						var education = rdr.GetField<Education>( "Education", new CsvEducationConverter() );
						var testDate = rdr.GetField<DateTime?>( "Test Date/Time", dtConverter );
						var diagnosisStr = rdr.GetField<string>( "Diagnosis" );
						var subDiagnosisStr = rdr.GetField<string>( "Subcategory" );
						var specify = rdr.GetField<string>( "Specify Other" );
						var irResult = rdr.GetField<decimal?>( "IR" );
						var drResult = rdr.GetField<decimal?>( "DR" );
						var cnsScore = rdr.GetField<decimal?>( "CNS" );
						var mcResult = rdr.GetField<decimal?>( "MC" );
						var paResult = rdr.GetField<decimal?>( "PA" );
						var frResult = rdr.GetField<decimal?>( "FR" );
						var ldfrResult = rdr.GetField<decimal?>( "LDFR" );
						var irAvgResponseTime = rdr.GetField<double?>( "IR Avg. Response Time (s)" );
						var drAvgResponseTime = rdr.GetField<double?>( "DR Avg. Response Time (s)" );
						var mcAvgResponseTime = rdr.GetField<double?>( "MC Avg. Response Time (s)" );

						// Only the initials of the names go into the debug log, not the full
						// names.
						char? f = string.IsNullOrEmpty( firstName ) ? (char?)null : firstName[0];
						char? l = string.IsNullOrEmpty( lastName ) ? (char?)null : lastName[0];
						Log.Debug( LogHelper.GetStringFromList( l, f, gender, dateOfBirth, education, testDate, diagnosisStr, subDiagnosisStr, specify, irResult, drResult, cnsScore, mcResult, paResult, frResult, ldfrResult, irAvgResponseTime, drAvgResponseTime, mcAvgResponseTime ) );
						Patient pat = new Patient();

						// A row missing either name creates no patient and no result, but it still
						// counts toward progress.
						if( !string.IsNullOrEmpty( firstName ) && !string.IsNullOrEmpty( lastName ) )
						{
							pat = new Patient();
							pat.FirstName = firstName;
							pat.LastName = lastName;
							Diagnosis dx;
							SubDiagnosis sdx;
							SetDiagnoses( diagnosisStr, subDiagnosisStr, out dx, out sdx );

							// these patient values are not nullable, so either default or assign
							pat.Gender = gender;
							pat.Education = education;
							if( dateOfBirth.HasValue )
								pat.DateOfBirth = new DateOfBirth( dateOfBirth.Value );
							if( dx != null )
								pat.Diagnosis = dx;
							if( sdx != null )
								pat.SubDiagnosis = sdx;
							if( !string.IsNullOrEmpty( specify ) )
								pat.Specify = specify;

							// check old Patient
							if( !Patients.Contains( pat ) )
							{
								Patients.Add( pat );
								// Insert it so it has a unique ID and next time we'll retrieve it by using Equals
								WmtService.AddPatient( pat );
							}
							// Takes the instance held in the collection, which is either the one
							// already loaded or the one just added and stored.
							var oldPatient = Patients.Where( p => p.Equals( pat ) ).First();
							// Results are created only when the IR column has a value; a row with
							// DR or MC scores but no IR score adds no result.
							if( irResult.HasValue )
							{
								// create one result set holding the scores of this row
								var test = new WmtResult( oldPatient, language );
								test.OralSubtestScores.Add( new OralSubtestScore( irSubTest, 2.5m ) { Score = irResult } );
								if( testDate.HasValue )
									test.TestDate = testDate.Value;
								if( drResult.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( drSubTest, 2.5m ) { Score = drResult } );
								}
								if( cnsScore.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( cnsSubTest, 2.5m ) { Score = cnsScore } );
								}
								if( mcResult.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( mcSubTest, 5m ) { Score = mcResult } );
								}
								if( paResult.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( paSubTest, 5m ) { Score = paResult } );
								}
								if( frResult.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( frSubTest, 2.5m ) { Score = frResult } );
								}
								if( ldfrResult.HasValue )
								{
									test.OralSubtestScores.Add( new OralSubtestScore( ldfrSubTest, 2.5m ) { Score = ldfrResult } );
								}
								if( irAvgResponseTime.HasValue )
									test.IRAvgRT = irAvgResponseTime;
								if( drAvgResponseTime.HasValue )
									test.DRAvgRT = drAvgResponseTime;
								if( mcAvgResponseTime.HasValue )
									test.MCAvgRT = mcAvgResponseTime;

								Log.Debug( "rslt: " + test );
								// The result is appended to the stored patient, and UpdateEntity
								// saves the patient with it.
								oldPatient.WmtResults.Add( test );
								WmtService.UpdateEntity( oldPatient );
							}
						}
						// show some progress
						var fraction = ( double )currentLine / lineCount;
						var percent = fraction * 100;
						Progress = Convert.ToInt32( percent );
					}
				}
			}
			catch( Exception ex )
			{
				// File.ReadLines has the potential to throw an Exception, in which case, abort
				Log.Error( "Error importing from backup", ex );
				DialogService.ShowErrorMessage( "Error importing from backup", ex );
				return false;
			}

			Log.Debug( "END" );
			return true;
		}

		/// <summary>
		/// Looks up the diagnosis by exact, case-sensitive name among all diagnoses fetched from
		/// the service on each call, then the sub-diagnosis only among that diagnosis's own
		/// sub-diagnoses. Either stays null when no name matches, and if several names match, the
		/// last one checked wins.
		/// </summary>
		private void SetDiagnoses( string diagnosisStr, string subDiagnosisStr, out Diagnosis diagnosis, out SubDiagnosis subDiagnosis )
		{
			Log.Debug( "START" );

			diagnosis = null;
			subDiagnosis = null;
			var diagnoses = WmtService.GetAllDiagnosesSortedById();
			foreach( var dx in diagnoses )
			{
				if( dx.Name.Equals( diagnosisStr ) )
				{
					diagnosis = dx;
					foreach( var sdx in dx.SubDiagnoses )
					{
						if( sdx.Name.Equals( subDiagnosisStr ) )
						{
							subDiagnosis = sdx;
						}
					}
				}
			}
			Log.Debug( "END" );
		}
	}
}
