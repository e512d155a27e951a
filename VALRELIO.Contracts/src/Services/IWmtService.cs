/*
 * Sets the contract for the program's data access, which screens and tests resolve through the
 * service locator. A patient is added first, then a WmtResult for that patient in one language.
 * Each screen then adds responses and screen logs against that result. FastMode lives on the one
 * shared service, so the tests that change it put it back afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// The data of the word memory test: patients, questions, results and responses, languages,
    /// dummy names, screen logs, fingerprints and the database file.
    /// </summary>
    public interface IWmtService
    {
        /// <summary>
        /// Gets or sets whether tests run without full screen and may skip the list presentation
        /// </summary>
        bool FastMode { get; set; }

        #region Patients

        /// <summary>
        /// The screen tests build a new WmtResult from the patient this returns.
        /// </summary>
        Patient AddPatient(Patient patient);
        ObservableCollection<Patient> GetAllPatients();
        Patient GetCurrentPatient();
        void SetCurrentPatient(Patient patient);
        Patient GetPreviouslySelectedPatient();
        Patient RevertToPreviouslySelectedPatient();
        Patient GetPatientFromDB(Patient patient);
        Patient DeletePatient(Patient pat);
        ObservableCollection<Diagnosis> GetAllDiagnosesSortedById();

        #endregion

        #region Questions, results and responses

        ObservableCollection<WmtQ> GetQsSortedByQNum();
        List<WmtQ> GetQsSortedList();
        ObservableCollection<WmtQItem> GetQItemsSortedByMC(WmtQ question);
        /// <summary>
        /// The returned result carries the Id that its responses and screen logs are later matched
        /// against.
        /// </summary>
        WmtResult AddResult(WmtResult result);
        void AddResponse(WmtResponse resp);
        WmtResponse GetResponseByQ(WmtResult result, WmtQ q);
        WmtResult LoadSubtestScores(WmtResult result);
        List<WmtResult> GetWmtResultsByPatient(Patient patient);
        /// <summary>
        /// The screen tests call this after filling a result's Responses, before any screen reads
        /// them.
        /// </summary>
        T UpdateEntity<T>(T entity) where T : class;
        int SaveChanges();

        #endregion

        #region Languages and dummy names

        Language GetDefaultLanguage();
        ObservableCollection<Language> GetAllLanguages();
        Language SetDefaultLanguage(Language defaultLanguage);
        ObservableCollection<DummyName> GetDummyNames(Language language);
        DummyName FindDummyName(DummyName dummyName);
        DummyName AddDummyName(DummyName dummyName);
        DummyName RemoveDummyName(DummyName dummyName);

        #endregion

        #region Logs, fingerprints and the database file

        ScreenLog AddScreenLog(ScreenLog log);
        /// <summary>
        /// The tests pass false to read a result's unfiltered logs when counting what each screen
        /// wrote.
        /// </summary>
        List<ScreenLog> GetSortedScreenLogs(TestResult testResult, bool filterForReport);
        FingerPrint AddFingerPrint(FingerPrint fingerPrint);
        IEnumerable<FingerPrint> GetRecentFingerPrints(int numRecordsToGet);
        bool BackupDB();
        string GetFullConnectionString();

        #endregion
    }
}
