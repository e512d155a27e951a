/*
 * Checks that the image files for one language exist and are non-empty in one of two base folders,
 * the common images path and the app-data images path, each with a subfolder named after the
 * language. The constructor loads the default language and the questions sorted by number, and
 * AllImagesPresent tests the folders in that order, stopping at the first that passes. A folder
 * passes only if its Instructions subfolder holds the fixed instruction images and each subtest
 * subfolder has at least its configured number of PNGs, plus one file per item of every question.
 * The first missing or empty file logs an error and fails that folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Properties;
using log4net;
using CommonServiceLocator;

namespace VALRELIO.Helpers
{
	public class CheckWmtImages
	{
		private static readonly ILog Log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		/// <summary>
		/// WmtService resolves through the service locator on every access, so the language and
		/// question list are loaded once here and stay fixed for every later check on this
		/// instance.
		/// </summary>
		public CheckWmtImages()
		{
			Log.Debug( "START" );
			DefaultLanguage = WmtService.GetDefaultLanguage();
			WmtQs = WmtService.GetQsSortedByQNum().ToList();
			Log.Debug( "END" );
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the default language is still fetched from
		/// the service and then replaced by the given one; the question list is the same either
		/// way.
		/// </summary>
		public CheckWmtImages( Language language )
			: this()
		{
			DefaultLanguage = language;
		}

		public static string ErrorMessage =
			"Some image files are missing for the selected language.  Please try adding the image files again using Options --> Add Languages.";

		public Language DefaultLanguage { get; private set; }
		public List<WmtQ> WmtQs { get; private set; }

		public IWmtService WmtService
		{
			get { return ServiceLocator.Current.GetInstance<IWmtService>(); }
		}

		public bool AllImagesPresent()
		{
			Log.Debug( "START" );

			// For a language whose Name is "English", this gives the English subfolder under the
			// common images path, then the English subfolder under the app-data images path.
			var folders = new[] { Path.Combine( StringConstants.WmtCommonImagesPath, DefaultLanguage.Name ), Path.Combine( StringConstants.BaseWmtAppDataImagesPath, DefaultLanguage.Name ) };

			foreach( var baseFolder in folders )
			{
				// Test 1st to see if common folder path exists
				if( AllImagesPresentByFolder( baseFolder ) )
					return true;
			}
			// No folder holds all the images
			return false;
		}

		/// <summary>
		/// Checks in order: instruction images, then for each subtest folder the minimum PNG count,
		/// then each expected item file per question, returning false at the first failure.
		/// </summary>
		private bool AllImagesPresentByFolder( string baseFolder )
		{
			if( !HasAllInstructionsImages( baseFolder ) )
				return false;
			var folderSubtests = new[]
			{
				new FolderSubtest( Path.Combine( baseFolder, @"ListPresentation\" ), WmtSubtestNames.ListPresentation ),
				new FolderSubtest( Path.Combine( baseFolder, @"IRDR\" ), WmtSubtestNames.IRDR ),
				new FolderSubtest( Path.Combine( baseFolder, @"MC\" ), WmtSubtestNames.MC ),
				new FolderSubtest( Path.Combine( baseFolder, @"PA\" ), WmtSubtestNames.PA ),
				new FolderSubtest( Path.Combine( baseFolder, @"FR\" ), WmtSubtestNames.FR )
			};
			foreach( var folderSubtest in folderSubtests )
			{
				var pngFiles = GetPngFiles( folderSubtest.Folder );

				if( !HasMinImageCount( folderSubtest, pngFiles ) )
					return false;

				foreach( var q in WmtQs )
				{
					foreach( var item in GetItemNames( folderSubtest, q ) )
					{
						// The match is an exact, case-sensitive string comparison: for QNum 3 and
						// item "apple" only "3_apple.png" matches, so "3_Apple.png" counts as
						// missing.
						var file = pngFiles.FirstOrDefault( f => f.Name == q.QNum + "_" + item + ".png" );
						if( file == null )
						{
							Log.Error( q.QNum + "_" + item + ".png is missing from: " + folderSubtest.Folder );
							return false;
						}
						// A zero-byte file fails the folder just as a missing one does.
						if( file.Length < 1 )
						{
							Log.Error( file.FullName + " is less than 1 byte" );
							return false;
						}
					}
				}
			}
			Log.Debug( "END" );
			return true;
		}

		private bool HasAllInstructionsImages( string baseFolder )
		{
			Log.Debug( "START" );

			var instructionsFolder = Path.Combine( baseFolder, @"Instructions\" );
			if( !Directory.Exists( instructionsFolder ) )
			{
				Log.Error( "Images folder: " + instructionsFolder + " does not exist" );
				return false;
			}
			var pngFiles = GetPngFiles( instructionsFolder );
			// Having more PNGs than the configured count passes; the named files below are still
			// required on top of the count.
			if( pngFiles.Length < Settings.Default.WmtInstructionsImageCount )
			{
				Log.Error( instructionsFolder + " is missing images" );
				return false;
			}
			// All eleven of these names must be present and non-empty.
			foreach( var item in new List<string>
			{"DRInstructions", "FRInstructions", "IRDRInstructions", "IRInstructions", 
				"LDFRInstructions", "ListPresentationInstructions", "ListPresentationInstructions2", 
				"MCInstructions", "MCTestInstructions", "PAInstructions", "Password"} )
			{
				var name = item + ".png";
				var file = pngFiles.FirstOrDefault( f => f.Name == name );
				if( file == null )
				{
					Log.Error( name + " is missing from: " + instructionsFolder );
					return false;
				}
				if( file.Length < 1 )
				{
					Log.Error( file.FullName + " is less than 1 byte" );
					return false;
				}
			}
			Log.Debug( "END" );
			return true;
		}

		/// <summary>
		/// Returns the item names whose images one question needs in a subtest: two for
		/// ListPresentation, PA and FR, six for IRDR, nine for MC, and an empty list for any other
		/// subtest, which then requires no per-question files.
		/// </summary>
		private static List<string> GetItemNames( FolderSubtest folderSubtest, WmtQ q )
		{
			Log.Debug( "START" );
			var itemNames = new List<string>();
			switch( folderSubtest.Subtest )
			{
				case WmtSubtestNames.ListPresentation:
				case WmtSubtestNames.PA:
				case WmtSubtestNames.FR:
					itemNames.AddRange( new[] { q.Prompt.Item, q.Target.Item } );
					break;
				case WmtSubtestNames.IRDR:
					itemNames.AddRange( new[] { q.Prompt.Item, q.Target.Item, q.Foil.Item, q.TFoil.Item, q.DFoil.Item, q.DTFoil.Item } );
					break;
				case WmtSubtestNames.MC:
					itemNames.AddRange( new[] { q.Prompt.Item, q.Target.Item, q.Foil.Item, q.TFoil.Item, q.DFoil.Item, q.DTFoil.Item, q.Bizarre.Item, q.Extra1.Item, q.Extra2.Item } );
					break;
			}
			Log.Debug( "END" );
			return itemNames;
		}

		private bool HasMinImageCount( FolderSubtest folderSubtest, FileInfo[] pngFiles )
		{
			Log.Debug( "START" );
			// int.MinValue marks that no minimum was chosen; every known subtest overwrites it and
			// any other returns early.
			int minimumImageCount = int.MinValue;
			var imageCount = pngFiles.Length;
			switch( folderSubtest.Subtest )
			{
				case WmtSubtestNames.ListPresentation:
					minimumImageCount = Settings.Default.WmtListPresentationImageCount;
					break;
				case WmtSubtestNames.IRDR:
					minimumImageCount = Settings.Default.WmtIRDRImageCount;
					break;
				case WmtSubtestNames.MC:
					minimumImageCount = Settings.Default.WmtMCImageCount;
					break;
				case WmtSubtestNames.PA:
					minimumImageCount = Settings.Default.WmtPAImageCount;
					break;
				case WmtSubtestNames.FR:
					minimumImageCount = Settings.Default.WmtFRImageCount;
					break;
				// A subtest with no configured count fails the whole folder.
				default:
					Log.Debug( "END" );
					return false;
			}
			// A count equal to the minimum passes; one fewer fails.
			if( imageCount < minimumImageCount || minimumImageCount == int.MinValue )
			{
				Log.Error( folderSubtest.Folder + " is missing images" );
				return false;
			}
			Log.Debug( "END" );
			return true;
		}

		/// <summary>
		/// Searches the top level only. An absent folder has no files, so its images count as
		/// missing and the next base folder is still tried.
		/// </summary>
		private FileInfo[] GetPngFiles( string folder )
		{
			Log.Debug( "START" );
			var directoryInfo = new DirectoryInfo( folder );
			Log.Debug( "END" );
			return directoryInfo.Exists ? directoryInfo.GetFiles( "*.png", SearchOption.TopDirectoryOnly ) : new FileInfo[0];
		}
	}

	/// <summary>
	/// Pairs a subtest folder path with its subtest so the count check and the item lookup can both
	/// switch on the subtest.
	/// </summary>
	internal class FolderSubtest
	{
		public string Folder { get; set; }
		public WmtSubtestNames Subtest { get; set; }

		public FolderSubtest( string folder, WmtSubtestNames subtest )
		{
			Folder = folder;
			Subtest = subtest;
		}
	}
}
