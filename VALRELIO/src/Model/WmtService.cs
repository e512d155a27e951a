/*
 * Acts as the data service for the app over one ValrelioContext, covering patients, WMT questions,
 * responses and results, diagnoses, languages, dummy names, screen logs and fingerprints. Most add
 * and update methods save at once, but AddDummyName and RemoveDummyName only stage changes that
 * persist on a later SaveChanges. SetCurrentPatient, the get and revert methods, AddPatient and
 * DeletePatient all move the patient selection between two fields. Language reads first pass a
 * check of the whole language table, and SetDefaultLanguage commits its transaction only if that
 * check still holds afterwards. BackupDB gets the database file from the connection string and
 * copies it to a timestamped file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Properties;
using log4net;


namespace VALRELIO.Model
{
    /// <summary>
    /// Holds one ValrelioContext for the life of the service, so every method shares its change tracker.
    /// It also keeps the current and previous patient in memory only.
    /// </summary>
    public class WmtService : IWmtService
    {
        private readonly ValrelioContext context;
        public bool FastMode { get; set; }
        #region Properties
        /// <summary>
        /// The patient the UI is working on. SetCurrentPatient sets it, and both previous-patient
        /// methods may set it back.
        /// </summary>
        private Patient _selectedPatient;
        #endregion Properties

        #region Private Methods

        #endregion Private Methods

        #region constructors
        /// <summary>
        /// Each service instance opens its own context, so entities from another WmtService
        /// instance are not tracked here.
        /// </summary>
        public WmtService()
        {
            context = new ValrelioContext();
            FastMode = false;
        }

        #endregion constuctors
        #region fields
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One step of selection history. SetCurrentPatient fills it, and
        /// GetPreviouslySelectedPatient and RevertToPreviouslySelectedPatient empty it.
        /// </summary>
        private Patient _previouslySelectedPatient;
        private bool _isCreateNewPatient = true;
        #endregion fields
        void IWmtService.AddResponse(WmtResponse resp)
        {
            Log.Debug("START resp: " + resp);
            context.WmtResponses.Add(resp);
            context.SaveChanges();
            Log.Debug("END");
        }

        /// <summary>
        /// The returned object is the instance passed to Add. After the save, any store-generated
        /// key has been written into it.
        /// </summary>
        WmtResult IWmtService.AddResult(WmtResult result)
        {
            Log.Debug("START result:" + result);
            var wmtRslt = context.WmtResults.Add(result);
            context.SaveChanges();
            Log.Debug("END wmtRslt:" + wmtRslt);
            return wmtRslt;
        }

        /// <summary>
        /// Hands the result to the context's CompleteWmtResult and returns whatever that gives
        /// back.
        /// </summary>
        WmtResult IWmtService.LoadSubtestScores(WmtResult result)
        {
            Log.Debug("START result:" + result);
            var rslt = context.CompleteWmtResult(result);
            Log.Debug("END rslt:" + rslt);
            return rslt;
        }

        ObservableCollection<Patient> IWmtService.GetAllPatients()
        {
            Log.Debug("START" );

            // The collection is built before the query runs. If enumeration throws, the exception
            // is swallowed and the patients added so far are returned.
            var patients = new ObservableCollection<Patient>();
            try
            {
                // Soft-deleted patients are left out, so DeletePatient makes a patient disappear
                // from this list without removing the row.
                foreach (var patient in context.Patients.Where(p => p.IsDeleted == false))
                {
                    patients.Add(patient);
                }
            }
            catch (Exception)
            {
            }

            Log.Debug("END");
            return patients;
        }

        Patient IWmtService.GetCurrentPatient()
        {
            Log.Debug("START" );
            Log.Debug("END");
            return _selectedPatient;
        }
        /// <summary>
        /// Swaps the previous patient back in only when one exists and is not soft-deleted, then
        /// clears the history. Example: previous A, current B gives current A and previous null. If
        /// A was deleted, nothing changes and the method returns null.
        /// </summary>
        Patient IWmtService.GetPreviouslySelectedPatient()
        {
            Log.Debug("START" );

            if (_previouslySelectedPatient != null && !_previouslySelectedPatient.IsDeleted)
            {
                _selectedPatient = _previouslySelectedPatient;
                _previouslySelectedPatient = null;
                Log.Debug("END _selectedPatient:" + _selectedPatient);
                return _selectedPatient;
            }

            Log.Debug("END");
            return null;
        }

        /// <summary>
        /// Unlike GetPreviouslySelectedPatient, this does no checks. With no previous patient, the
        /// current patient becomes null.
        /// </summary>
        Patient IWmtService.RevertToPreviouslySelectedPatient()
        {
            Log.Debug("START" );
            _selectedPatient = _previouslySelectedPatient;
            _previouslySelectedPatient = null;
            Log.Debug("END _selectedPatient:" + _selectedPatient);
            return _selectedPatient;            
        }


        Patient IWmtService.AddPatient(Patient patient)
        {
            Log.Debug("START patient:" + patient);
            Patient pat = context.Patients.Add(patient);
            // The patient becomes current before the save. If the save throws, it stays current
            // and the earlier patient stays in the previous slot, and the exception is rethrown.
            SetCurrentPatient(pat);
            try
            {
                context.SaveChanges();
            }
            catch (DbUpdateException e)
            {
                Log.Error("AddPatient dbupdate exception", e);
                pat = null;
                throw;
            }
            Log.Debug("END pat:" + pat);
            return pat;
        }

        /// <summary>
        /// Same ordering by QNum as GetQsSortedList, but returned as an ObservableCollection for
        /// binding.
        /// </summary>
        ObservableCollection<WmtQ> IWmtService.GetQsSortedByQNum()
        {
            Log.Debug("START");
            var wmtQs = context.WmtQs.OrderBy(q => q.QNum).ToObservableCollection();
            Log.Debug("END");
            return wmtQs;
        }

        List<WmtQ> IWmtService.GetQsSortedList()
        {
            Log.Debug("START");
            var wmtQs = context.WmtQs.OrderBy(q => q.QNum).ToList();
            Log.Debug("END");
            return wmtQs;
        }
        /// <summary>
        /// A null argument still copies the current patient into the previous slot but leaves the
        /// current one in place. Example: current A, then SetCurrentPatient(null) gives previous A
        /// and current A, while SetCurrentPatient(B) gives previous A and current B.
        /// </summary>
        public void SetCurrentPatient(Patient patient)
        {
            Log.Debug("START patient:" + patient);

            //add prev pat if exists.
            if (_selectedPatient != null)
            {
                _previouslySelectedPatient = _selectedPatient;
            }
            if (patient != null)
            {
                _selectedPatient = patient;
            }

            Log.Debug("END");
        }

        ObservableCollection<WmtQItem> IWmtService.GetQItemsSortedByMC(WmtQ question)
        {
            throw new NotSupportedException();
        }

        WmtResponse IWmtService.GetResponseByQ(WmtResult result, WmtQ q)
        {
            Log.Debug("START result:" + (result ?? (object)"null") + ", q" + q);
            // Matches on the result's Id and the question's QNum, not on the question's key. First
            // throws InvalidOperationException when no response matches.
            WmtResponse resp = context.WmtResponses.Where(r => r.WmtResult.Id == result.Id).Where(r => r.WmtQ.QNum == q.QNum).First();
            Log.Debug("END resp:" + resp);
            return resp;
        }

        ObservableCollection<Diagnosis> IWmtService.GetAllDiagnosesSortedById()
        {
            Log.Debug("START");
            Log.Debug("END");
            // SubDiagnoses are loaded in the same query, so callers can walk them after this call
            // returns.
            return context.Diagnoses.OrderBy(d =>d.Id ).Include( d => d.SubDiagnoses).ToObservableCollection();
        }

        T IWmtService.UpdateEntity<T>(T entity)
        {
            Log.Info("START entity:" + entity);
            try
            {
                // Setting the state to Modified attaches a detached entity and marks all its
                // scalar properties as changed, so the save writes every column, not just the
                // edited ones.
                context.Entry(entity).State = EntityState.Modified;
                context.SaveChanges();
            }
            catch (Exception e)
            {
                Log.Error("Error in UpdateEntity",e);
                throw;
            }
            Log.Info("END entity:" + entity);
            return entity;
        }

        public Patient GetPatientFromDB(Patient patient)
        {
            Log.Debug("START patient:"+patient);
             try
             {
                 // Reads by Id through the shared context. A patient already tracked comes back as
                 // the same instance, and a missing one gives null.
                 Patient pat = context.Patients.Where(p => p.Id == patient.Id).FirstOrDefault();
                 Log.Debug("END pat:" + pat);
                 return pat;
             }
             catch (Exception e)
             {
                 Log.Error("Error getting pat from db",e);
                 throw;
             }
        }

        /// <summary>
        /// Soft delete. The row and its results stay, and only IsDeleted is set, which
        /// GetAllPatients, GetPreviouslySelectedPatient and GetWmtResultsByPatient honour. A deleted
        /// patient who was current is current no more. If the patient is not found or the save
        /// fails, it shows a message box and returns null.
        /// </summary>
        public Patient DeletePatient(Patient pat)
        {
            Log.Debug("START pat:" + pat);
            Patient patToDelete = null;
            try
            {
                // Looks the patient up by Id in this context rather than using the passed object,
                // so a detached copy from the UI still works.
                patToDelete = context.Patients.Where(p => p.Id == pat.Id).FirstOrDefault();
                if (patToDelete != null)
                {
                    patToDelete.IsDeleted = true;
                    context.SaveChanges();
                    // SetCurrentPatient(null) moves the current patient into the previous slot.
                    // The check below then clears current if it was the deleted patient.
                    // GetPreviouslySelectedPatient then skips the deleted one because IsDeleted is
                    // now set.
                    SetCurrentPatient(null);
                    if (_selectedPatient == patToDelete)
                        _selectedPatient = null;
                    Log.Debug("END patToDelete:" + patToDelete);
                    return patToDelete;
                }
            }
            catch (Exception e)
            {
                Log.Error("Error deleting pat",e);
                MessageBox.Show("Error deleting patient, please try again.");
                return null;
            }
            // Reached when no patient has that Id, so a missing patient gets the same message as a
            // failed save.
            MessageBox.Show("Error deleting patient, please try again.");
            return null;
        }

        /// <summary>
        /// For a data source of Valrelio.sdf, the backup is named Valrelio-, then the current time, then
        /// .sdf, inside ValrelioBackupFolder (a relative one lies in the data folder, and is created
        /// when missing). An existing file with that name is renamed first. It returns true only
        /// after the copy succeeds, and copy errors propagate.
        /// </summary>
        public bool BackupDB()
        {
            Log.Debug("START");
            string fullDataSource = PathFromConnectionString();
            if (string.IsNullOrEmpty(fullDataSource))
            {
                Log.Error("db path from conn string is empty");
                return false;
            }
            // The name is the source file's name without extension, a dash, the helper's time
            // text, then the source extension.
            string filename = System.IO.Path.GetFileNameWithoutExtension(fullDataSource) + "-" +
                        global::VALRELIO.Helpers.DateTimeHelper.CurrentTimeForFileName
                        + System.IO.Path.GetExtension(fullDataSource);

            string backupFolder = System.IO.Path.Combine(StringConstants.ValrelioAppDataPath, Settings.Default.ValrelioBackupFolder);
            // CreateDirectory does nothing when the folder already exists, so it is safe to call
            // on every backup.
            System.IO.Directory.CreateDirectory(backupFolder);
            string fullBackupPath = System.IO.Path.Combine(backupFolder, filename);
            //Rename backup if one exists with that name
            if (System.IO.File.Exists(fullBackupPath))
            {
                // Moves the older backup aside, so the copy below, which may overwrite, does not
                // replace it.
                Utilities.RenameFileToAppended(fullBackupPath);
            }

            System.IO.File.Copy(fullDataSource, fullBackupPath, true);
            Log.Debug("END");

            return true;
        }

        /// <summary>
        /// Parses the expanded connection string and returns its Data Source part. BackupDB treats
        /// an empty value as a failure.
        /// </summary>
        private string PathFromConnectionString()
        {
            Log.Debug("START");
            var connectionStringBuilder = new SqlCeConnectionStringBuilder(GetFullConnectionString());
            Log.Debug("END");
            return connectionStringBuilder.DataSource;
        }

        /// <summary>
        /// Passes the context's connection string through SqlCeReplication's
        /// SubscriberConnectionString and returns what that property gives back. The using block
        /// disposes the replication object after the value is read.
        /// </summary>
        public string GetFullConnectionString()
        {
            Log.Debug("START");
            using (var replication = new SqlCeReplication())
            {
                replication.SubscriberConnectionString = context.Database.Connection.ConnectionString;
                Log.Debug("END");
                return replication.SubscriberConnectionString;
            }
        }

        /// <summary>
        /// Returns the count from the context's SaveChanges. The initial -1 is never returned,
        /// because an exception is logged and rethrown.
        /// </summary>
        public int SaveChanges()
        {
            Log.Debug("START");
            int ret = -1;
            try
            {
                ret = context.SaveChanges();
            }
            catch (Exception e)
            {
                Log.Error("Error saving changes in WmtService",e);
                throw;
            }
            Log.Debug("END ret:" + ret);
            return ret;
        }

        /// <summary>
        /// Returns null when the language table fails VerifyNoErrorsWithLanguages, or when no row
        /// is the default. The check requires exactly one default, so a passing table returns that
        /// one.
        /// </summary>
        public Language GetDefaultLanguage()
        {
            Log.Debug("START");

            if (VerifyNoErrorsWithLanguages())
            {
                try
                {
                    // Enumerating the DbSet queries the database, so the language returned is the
                    // tracked entity and not a copy.
                    foreach (var language in context.Languages)
                    {
                        if (language.IsDefault)
                        {
                            Log.Debug("END language:" + language);
                            return language;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Error getting default language", e);
                    throw;
                }

            }
            Log.Debug("END");
            return null;
        }

        /// <summary>
        /// A table that fails the check gives an empty collection rather than an exception. For
        /// example, 17 rows or two defaults both give an empty result.
        /// </summary>
        public ObservableCollection<Language> GetAllLanguages()
        {
            Log.Debug("START");
            var retList = new ObservableCollection<Language>();
            if (VerifyNoErrorsWithLanguages())
            {
                try
                {
                    foreach (var language in context.Languages)
                    {
                        retList.Add(language);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Error getting all languages", e);
                    throw;
                }
            }

            Log.Debug("END");
            return retList;
        }

        public Language SetDefaultLanguage(Language defaultLanguage)
        {
            Log.Debug("START defaultLanguage:" + defaultLanguage);
            // This read also runs VerifyNoErrorsWithLanguages. If the table is not valid
            // beforehand, currDefault is null.
            Language currDefault = GetDefaultLanguage();
            // Disposing the transaction rolls it back if an error ends the method before the
            // commit or rollback below, so it does not stay open on the shared context
            using (context.Database.BeginTransaction())
            {
                // Clears the flag on the tracked row with the old default's Id. Both saves below
                // run inside the transaction opened above.
                context.Languages.Where(l => l.Id == currDefault.Id).Single().IsDefault = false;
                //Save changed in old default language
                currDefault.IsDefault = false;
                try
                {
                    // A failed save is only logged. The final verification decides whether
                    // anything is committed.
                    context.SaveChanges();
                }
                catch (Exception e)
                {
                    Log.Error("Error Removing IsDefault from previous default language", e);
                }
                //Set new default
                context.Languages.Where(l => l.Id == defaultLanguage.Id).Single().IsDefault = true;
                try
                {
                    context.SaveChanges();
                }
                catch (Exception e)
                {
                    Log.Error("Error Setting IsDefault to new default language", e);
                }
                // Commits only if exactly one default remains among 18 languages. Otherwise the
                // rollback undoes both saves. The method returns the argument either way, so the
                // return value does not show which path ran.
                if (VerifyNoErrorsWithLanguages())
                {
                    context.Database.CurrentTransaction.Commit();
                }
                else
                {
                    context.Database.CurrentTransaction.Rollback();
                }
            }
            Log.Debug("END defaultLanguage:" + defaultLanguage);
            return defaultLanguage;
        }

        /// <summary>
        /// The table is valid only with exactly 18 language rows and exactly one marked default.
        /// Example: 18 rows with none marked default fails the second test. Both counts load the
        /// rows into memory before counting.
        /// </summary>
        private bool VerifyNoErrorsWithLanguages()
        {
            Log.Debug("START");

            //Make sure there are 18 languages
            if (context.Languages.ToList().Count != 18)
            {
                Log.Debug("END");
                return false;
            }
          
            if (context.Languages.Where(l => l.IsDefault == true).ToList().Count != 1)
            {
                Log.Debug("END");
                return false;
            }
            Log.Debug("END");
            return true;
        }

        /// <summary>
        /// Returns null, not an empty collection, when no language is given. Otherwise it returns
        /// every dummy name whose Language has the same Id.
        /// </summary>
        public ObservableCollection<DummyName> GetDummyNames(Language language)
        {
            Log.Debug("START language:" + language);
            if (language != null)
                try
                {
                    Log.Debug("END");
                    return context.DummyNames.Where(d => d.Language.Id == language.Id).ToObservableCollection();
                }
                catch (Exception e)
                {
                    Log.Error("Error getting dummy names", e);
                    throw;
                }
            Log.Debug("END");
            return null;
        }

        public DummyName FindDummyName(DummyName dummyName)
        {
            Log.Debug("START dummyName:" + dummyName);
            try
            {
                Log.Debug("END");
                // Find checks the entities this context already tracks before querying the
                // database, and gives null when no row has that Id.
                return context.DummyNames.Find(dummyName.Id);

            }
            catch (Exception e)
            {
                Log.Error("Exception thrown if dummyName not found.  This is likely because the dummyName only exists in the ViewModel and has not been added to the context / database", e);
                return null;
            }
            
        }

        /// <summary>
        /// The image is written first, so an image failure throws before the name is added. The
        /// name is only staged here and reaches the database on the next SaveChanges.
        /// </summary>
        public DummyName AddDummyName(DummyName dummyName)
        {
            Log.Debug("START dummyName:" + dummyName);
            CreateImage(dummyName);
            context.DummyNames.Add(dummyName);
            Log.Debug("END");
            // Entry(...).Entity is the same object that was passed in, now tracked as Added.
            return context.Entry(dummyName).Entity;
        }

        /// <summary>
        /// Draws the name over a transparent base image. The result is saved as a PNG under the
        /// common images path, in a folder named for the name's language and a DummyNames
        /// subfolder, with the name as the file name.
        /// </summary>
        private static void CreateImage(DummyName dummyName)
        {
            Log.Debug("START dummyName:" + dummyName);

            var baseImageUri =
                new Uri(
                    @"pack://application:,,,/VALRELIO.Contracts;component/Images/DummyNamesTransparentBase.png",
                    UriKind.Absolute);

            

            // Set before the image is written, so a failed write still leaves the object marked as
            // user-created.
            dummyName.IsUserCreated = true;
            const double transBaseImgWidth = 192;
            // Works out as 1.3333334 × 192 = 256, the font size passed to FormattedText.
            var fontsize = 1.3333334f*transBaseImgWidth;
            var formattedText = new FormattedText(dummyName.Name,
                                                  System.Globalization.CultureInfo.InvariantCulture,
                                                  FlowDirection.LeftToRight,
                                                  new Typeface(new FontFamily("Arial Bold"), FontStyles.Normal,
                                                               FontWeights.Bold, FontStretches.Normal),
                                                  fontsize,
                                                  Brushes.Black);
            try
            {
                global::VALRELIO.Helpers.CreateImage.WriteTextToImage(baseImageUri, System.IO.Path.Combine(
                        StringConstants.WmtCommonImagesPath, dummyName.Language.Name, @"DummyNames",
                        dummyName.Name + ".png"), formattedText, HorizontalAlignment.Center, VerticalAlignment.Center);
            }

            catch (Exception e)
            {
                Log.Error("Error creating dummy name image", e);
                throw;
            }
            
            return;
        }

        public DummyName RemoveDummyName(DummyName dummyName)
        {
            Log.Debug("START dummyName:" + dummyName);
            // Only marks the entity as Deleted. The row goes on the next SaveChanges, as with
            // AddDummyName.
            context.DummyNames.Remove(dummyName);
            RemoveImage();
            Log.Debug("END");
            return context.Entry(dummyName).Entity;
        }

        private void RemoveImage()
        {
        }

        /// <summary>
        /// Returns an empty list for a soft-deleted patient. Otherwise it returns that patient's
        /// results where the IR part is completed or the test is oral.
        /// </summary>
        public List<WmtResult> GetWmtResultsByPatient(Patient patient)
        {
            Log.Debug("START patient:" + patient);
            Log.Debug("END");
            //Do not return any results of a deleted patient
            var pats = context.Patients.Where(p => p.Id == patient.Id && p.IsDeleted);
            if (pats != null)
            {
                if (pats.Count() > 0)
                {
                    //disregard errors caused by deleting patients
                    Log.Warn("Trying to get WmtResults from a deleted patient.  Returning empty list");
                    return new List<WmtResult>();
                }
            }
            try
            {
                // Loads every result with its Patient and then filters in memory. The second
                // ToList makes the list a snapshot that later context changes do not alter. Any
                // error gives an empty list.
                return context.WmtResults.Include(r => r.Patient).ToList().Where(
                    r => r.Patient.Id == patient.Id
                    && (r.IsIRCompleted || r.IsOral)
                    ).ToList();
            }
            catch (Exception x)
            {
                Log.Error("Error", x);
                return new List<WmtResult>();
            }
             
        }

        /// <summary>
        /// Saves at once. On failure it returns null instead of throwing, and the comment below
        /// covers the detach.
        /// </summary>
        public ScreenLog AddScreenLog(ScreenLog log)
        {
            try
            {
                var retLog = context.ScreenLogs.Add(log);
                context.SaveChanges();
                return retLog; 
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
                // Not tracked any more, so later saves do not try the failed log again
                context.Entry(log).State = EntityState.Detached;
                return null;
            }
            
        }

        /// <summary>
        /// Splits the test result's logs into list-presentation, recognition, PA and all other
        /// logs, trims them, and merges them into one list in ScreenDateTimeComparer order. Any
        /// exception outside the duplicate removal returns null.
        /// </summary>
        public List<ScreenLog> GetSortedScreenLogs(TestResult testResult, bool filterForReport)
        { 
            Log.Debug("START");
            try
            {
                //Get all logs relating to this test result
                var allList = context.ScreenLogs.Where(l => l.TestResultId == testResult.Id).ToList();
                Log.Info("allList count: " + allList.Count);
                var listPresList = allList.OfType<ListPresentationScreenLog>().ToList();
                Log.Info("listPresList count: " + listPresList.Count);
                var recList = allList.OfType<RecognitionScreenLog>().ToList();
                Log.Info("recList count: " + recList.Count);
                var paList = allList.OfType<PAScreenLog>().ToList();
                Log.Info("paList count: " + paList.Count);
                var otherList = allList.Where(l => !(l is ListPresentationScreenLog) && !(l is RecognitionScreenLog) && !(l is PAScreenLog)).ToList();
                Log.Info("otherList count: " + otherList.Count);

                //Sort paList by QNum and EntryDatetime
                paList.Sort(new ScreenDateTimeComparer());


                try
                {
                    // Keeps one PA log per QNum. GroupBy keeps the order within each group, so the
                    // log kept is the first in the comparer order set just above. Example: three
                    // logs for QNum 4 and one for QNum 7 leave two. If this throws, the sorted
                    // list is kept with its duplicates.
                    paList = paList.GroupBy(l => new {l.QNum}).Select(l => l.FirstOrDefault()).ToList();
                }
                catch (Exception e)
                {
                    Log.Error("Error removing duplicates from paList", e);
                }

                Log.Info("paList count after remove duplicates: " + paList.Count);

                // Report filtering keeps only list presentations whose action is
                // SCREEN_ACTION_SUBMIT_EN and only recognitions with IsPrompt set. It also drops
                // ListPresentation screens with SCREEN_ACTION_START from the remaining logs.
                if (filterForReport)
                {
                    //Remove 'en' list presentations
                    //should only ever have one english list pres item
                    listPresList =
                        listPresList.Where(l => l.ScreenAction == ScreenActions.SCREEN_ACTION_SUBMIT_EN).ToList();
                    Log.Info("listPresList after filter: " + listPresList.Count);

                    //Remove user created dummy named recognitions
                    recList = recList.Where(l => l.IsPrompt).ToList();
                    Log.Info("recList after filter: " + recList.Count);

                    //Remove listpres with screenaction=start (word search)
                    otherList =
                        otherList.Where(
                            l =>
                            !(l.ScreenName == "ListPresentation" &&
                              l.ScreenAction == ScreenActions.SCREEN_ACTION_START)).ToList();
                    Log.Info("othersList after filter: " + otherList.Count);
                }
            

                // The concatenation order does not matter for the result, because the merged list
                // is sorted again below.
                var finalList = otherList.Concat(listPresList).Concat(recList).Concat(paList).ToList();

                //populate final list
                Log.Info("finalList count: " + finalList.Count);

                //sort by date
                finalList.Sort(new ScreenDateTimeComparer());
                 return finalList;
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
                return null;
            }
            
        }

        public FingerPrint AddFingerPrint(FingerPrint fingerPrint)
        {
            try
            {
                 
                // The local time stamp is what GetRecentFingerPrints orders by, so a CreatedDate
                // set by the caller is always overwritten.
                fingerPrint.CreatedDate = DateTime.Now;
                var retFP =  context.FingerPrints.Add(fingerPrint);
                context.SaveChanges();
                return retFP;
            }
            catch (Exception e)
            {
                
                Log.Error("Error", e);
                return null;
            }
        }

        public IEnumerable<FingerPrint> GetRecentFingerPrints(int numRecordsToGet)
        {
            try
            {
                // Newest first by CreatedDate. AsEnumerable defers the query, so it runs only when
                // the caller enumerates, outside this try. A count of 0 gives an empty sequence.
                return context.FingerPrints.OrderByDescending(f => f.CreatedDate).Take(numRecordsToGet).AsEnumerable();
            }
            catch (Exception)
            {
                throw;
            }
            }
    }
}
