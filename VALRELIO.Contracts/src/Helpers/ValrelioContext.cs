/*
 * Entity Framework context over the database named by the SqlCEConnString connection string entry,
 * with one DbSet for each stored entity type. Constructing a context registers CreateOrUpdate as
 * its initializer, which EF runs the first time a context of this type is used. The model also
 * switches off cascading deletes for one-to-many relationships.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Helpers
{
    public class ValrelioContext : DbContext
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ValrelioContext():base("name=SqlCEConnString")
        {
            try
            {
                // SetInitializer is static for the context type, so each construction replaces the
                // registration with a new CreateOrUpdate; a registration only takes effect before
                // EF has initialized this context type in the app domain.
                Database.SetInitializer(new CreateOrUpdate());
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }
       public DbSet<Patient> Patients { get; set; }
        public DbSet<DateOfBirth> DateOfBirths { get; set; }
       public DbSet<DummyName> DummyNames { get; set; }
       public DbSet<WmtDummyName> WmtDummyNames { get; set; }
       public DbSet<WmtQ> WmtQs { get; set; }
       public DbSet<WmtResult> WmtResults { get; set; }
       public DbSet<WmtResponse> WmtResponses { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Diagnosis> Diagnoses { set; get; }
        public DbSet<Language> Languages { get; set; }
        public DbSet<WmtLanguage> WmtLanguages { get; set; }
        public DbSet<CompGroup> CompGroups { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<DBVersion> DBVersions { get; set; }
        public DbSet<Model.ScreenLogs.ScreenLog> ScreenLogs { get; set; }
        public DbSet<FingerPrint> FingerPrints { get; set; }
        public DbSet<DbLicense> DbLicenses { get; set; }
        /// <summary>
        /// Returns the stored result with its responses and oral subtest scores loaded
        /// </summary>
        public WmtResult CompleteWmtResult(WmtResult result)
        {
            // Only result.Id is used, and Single throws if no stored result has that id; both
            // Include calls load their collections in the same query.
            return WmtResults.Include(r => r.Responses).Include(r => r.OralSubtestScores)
                .Single(r => r.Id == result.Id);
        }

        /// <summary>
        /// With the convention removed, deleting a parent no longer removes its dependents
        /// automatically, so dependents must be handled before the delete.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Default is cascading deletes
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.OneToManyCascadeDeleteConvention>();
        }
    }
}
