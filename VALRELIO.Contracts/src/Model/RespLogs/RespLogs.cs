/*
 * Defines the base response log and its CSV map. A log built with a TestResult copies its id and
 * the patient's initials and remembers its CSV path. WriteRecord then adds the log to the result's
 * list, saves the result through a service located at run time, and appends one CSV row, returning
 * whether both steps succeeded. ConfigureCsvWriter registers the class maps that WriteRecord and
 * the manager's header writer use.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CommonServiceLocator;
using VALRELIO.Contracts.Services;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;
using VALRELIO.Contracts.Model.ScreenLogs;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class RespLog : ITestLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public int Id { get; set; }

        public string RespDesc { get; set; }

        public int QNum { get; set; }

        public int TestResultId { get; set; }

        public TestResult TestResult { get; set; }
        
        public DateTime LogDate { get; set; }

        public string Initials { get; set; }

        /// <summary>
        /// This is not mapped, so it is never written to the CSV. Only logs built with the full
        /// constructor have it set, and WriteRecord appends to this path.
        /// </summary>
        protected String CsvPath { get; set; }

        /// <summary>
        /// Resolved from the service locator on each access.
        /// </summary>
        public IWmtService WmtService { get { return ServiceLocator.Current.GetInstance<IWmtService>(); } }

        /// <summary>
        /// Runs two independent steps, the entity save and the CSV append, and each catches its own
        /// errors. A failed save still writes the row; the method returns false if either step
        /// failed.
        /// </summary>
        public bool WriteRecord()
        {
            bool written = true;
            try
            {
                TestResult.RespLogs.Add(this); //need to manually add to list in case TestResult.RespLogs is not up-to-date
                if (!(this is IRRespLog)) //Recog logs updated time critical in WmtConroller so this code breaks timings
                    WmtService.UpdateEntity(TestResult);
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                written = false;
            }

            try
            {
                using (var sw = new StreamWriter(CsvPath, true))
                {
                    using (var csvHelper = new CsvWriter(sw))
                    {
                        // IntrusionRespLog derives from RecallRespLog, so the type tests below
                        // check it first, matching the order in ConfigureCsvWriter.
                        ConfigureCsvWriter(this, csvHelper);

                        // http://joshclose.github.io/CsvHelper/examples/writing/register-a-classmap
                        // http://joshclose.github.io/CsvHelper/examples/reading/enum-when-column-contains-invalid-values
                        if (this is RecognitionRespLog)
                            csvHelper.WriteRecord(this as RecognitionRespLog);
                        else if (this is PARespLog)
                            csvHelper.WriteRecord(this as PARespLog);
                        else if (this is IntrusionRespLog)
                            csvHelper.WriteRecord(this as IntrusionRespLog);
                        else if (this is RecallRespLog)
                            csvHelper.WriteRecord(this as RecallRespLog);
                        else
                            csvHelper.WriteRecord(this);
                        // Ends the row, and Flush pushes it to the file before the writers are
                        // disposed.
                        csvHelper.NextRecord();
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                written = false;
            }
            return written;
        }

        /// <summary>
        /// Registers every map for the log's family, so each member of that family can be written
        /// with its columns. IntrusionRespLog is tested before RecallRespLog because it is a
        /// subclass.
        /// </summary>
        public static void ConfigureCsvWriter(RespLog respLog, CsvWriter csvWriter)
        {
            // Recognition logs get the base map and all three subtype maps, so IR, DR and MC share
            // one registration.
            if (respLog is RecognitionRespLog)
            {
                csvWriter.Configuration.RegisterClassMap<RecognitionRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<IRRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<DRRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<MCRespLogMap>();
            }
            else if (respLog is PARespLog)
                csvWriter.Configuration.RegisterClassMap<PARespLogMap>();
            else if (respLog is IntrusionRespLog)
            {
                csvWriter.Configuration.RegisterClassMap<IntrusionRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<FRIntrusionRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<LDFRIntrusionRespLogMap>();
            }
            else if (respLog is RecallRespLog)
            {
                csvWriter.Configuration.RegisterClassMap<RecallRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<FRRespLogMap>();
                csvWriter.Configuration.RegisterClassMap<LDFRRespLogMap>();
            }
            else
                csvWriter.Configuration.RegisterClassMap<RespLogBaseMap>();
        }

        /// <summary>
        /// This also runs for parameterless construction, so every log is stamped with the local
        /// time it was created.
        /// </summary>
        protected RespLog()
        {
            LogDate = DateTime.Now;
        }

        /// <summary>
        /// testResult and its Patient must be non-null, because Id and Initials are read from them
        /// here.
        /// </summary>
        public RespLog(string respDesc, int qNum, TestResult testResult, string csvPath) : this()
        {
            RespDesc = respDesc;
            QNum = qNum;
            TestResult = testResult;
            TestResultId = testResult.Id;
            Initials = testResult.Patient.Initials;
            CsvPath = csvPath;
        }
    }

    /// <summary>
    /// The fallback map for a log that matches none of the subtype families.
    /// </summary>
    public sealed class RespLogBaseMap : ClassMap<RespLog>
    {
        public RespLogBaseMap()
        {
            Map(m => m.Id);
            Map(m => m.TestResultId);
            Map(m => m.RespDesc);
            Map(m => m.QNum);
            Map(m => m.LogDate).TypeConverter<ScreenLogDateConverter>();
            Map(m => m.Initials);
        }
    }
}
