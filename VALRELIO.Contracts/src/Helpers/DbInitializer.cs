/*
 * Three database initializers for ValrelioContext. CreateOrUpdate, which the context registers,
 * creates a missing database by migrating it to the latest version and then seeding it. For an
 * existing database it first checks the __MigrationHistory table and, if needed, adds a row for
 * the 1.1-Release migration, so the migrator treats that migration as already applied, and then
 * runs the base migration. Either way it afterwards records the running application version in
 * DBVersions when that version is newer than the one stored. CreateAlways and CreateIfNotExists
 * drop and recreate, or create only when absent, and seed through SeedDB.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Migrations;
using log4net;

namespace VALRELIO.Contracts.Helpers
{
    public class CreateOrUpdate : MigrateDatabaseToLatestVersion<ValrelioContext, Configuration>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void InitializeDatabase(ValrelioContext context)
        {
            if (context.Database.Exists())
            {
                Log.Info("DB Exists");

                // LIKE pattern where % matches any prefix and _ is a one-character wildcard, so
                // any id ending in InitialCreate with at least one character before it matches,
                // whatever its timestamp prefix.
                string oldInitialCreateMigration = "%_InitialCreate";
                // Full id written into the history row when one is added; the suffix pattern below
                // finds that same row on later runs, so the insert happens at most once.
                string correctLatestMigrationId = "201811231638135_1.1-Release";

                // Does the LATEST correct migration exist in the db migrationId field if
                // not, then add the LATEST migration to it
                string latestMigrationName = "%_1.1-Release";

                // Any exception in the checks or inserts is logged and swallowed, and
                // base.InitializeDatabase is then skipped; SetDBVersionIfNeeded still runs
                // afterwards.
                try
                {
                    // Set only when the 1.1-Release row already exists or exactly one row was
                    // inserted; otherwise pending migrations are not applied on this run.
                    bool ableToInitializeDb = false;
                    // if InitialCreate happend, then this user has the "old" DB
                    if (GetMigrationId(context, oldInitialCreateMigration) == null)
                    {
                        Log.Info("Existing DB was initially created by a VALRELIO version LATER THAN VALRELIO v1.0 or v1.1");

                        if (GetMigrationId(context, latestMigrationName) == null)
                        {
                            // This branch has no InitialCreate row to copy a model from, so this
                            // fixed eight-byte array is stored in the Model column.
                            byte[] liveDbHack = {1, 2, 3, 4, 5, 6, 7, 8};
                            // ExecuteSqlCommand returns the affected row count, so 1 means the
                            // single history row was written.
                            if (InsertIntoMigrationHistory(context, correctLatestMigrationId, liveDbHack) == 1)
                            {
                                ableToInitializeDb = true;
                            }
                            else
                            {
                                Log.Error("Error inserting " + correctLatestMigrationId + " into Migration History table");
                            }
                        }
                        else
                        {
                            ableToInitializeDb = true;
                        }
                    }
                    else
                    {
                        Log.Info("Existing DB was initially created by VALRELIO v1.0 or v1.1");
                        // Regardless of what migrations happen they will only need this model data
                        // to build their db, so do it here
                        if (GetMigrationId(context, latestMigrationName) == null)
                        {
                            // Copies the Model blob of the InitialCreate row into the new
                            // 1.1-Release row.
                            byte[] modelBytes = GetModelBytes(context, oldInitialCreateMigration);
                            if (InsertIntoMigrationHistory(context, correctLatestMigrationId, modelBytes) == 1)
                            {
                                ableToInitializeDb = true;
                            }
                            else
                            {
                                Log.Error("Error inserting " + correctLatestMigrationId + " into Migration History table");
                            }
                        }
                        else
                        {
                            ableToInitializeDb = true;
                        }
                    }

                    if (ableToInitializeDb)
                    {
                        Log.Info("Migration History is correct in DB.  Calling base.InitializeDatabase");
                        // Applies the migrations not yet listed in __MigrationHistory, which now
                        // includes the 1.1-Release row.
                        base.InitializeDatabase(context);
                    }
                    else
                    {
                        Log.Error("Migration History is not correct in DB");
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Error", e);
                }
            }
            else
            {
                // DB does not exist so create it, execute migration, and then
                // execute the seed
                Log.Info("DB does not exist.  Calling InitializeDatabase and seeding the DB");
                // Creates the database and runs every migration on it.
                base.InitializeDatabase(context);

                // SeedDB is given the context; the SaveChanges below saves whatever the context
                // then tracks, and a failed save is only logged.
                new SeedDB(context);
                try
                {
                    context.SaveChanges();
                }
                catch (Exception e)
                {
                    Log.Error("Error", e);
                }
            }
            // Runs after both branches, even when the migration history check failed.
            SetDBVersionIfNeeded(context);
        }

        private void SetDBVersionIfNeeded(ValrelioContext context)
        {
            try
            {
                DBVersion lastDbVersion = GetLatestDBVersion(context);

                // This get release version
                Version appVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;

                // A record is added when none is stored yet or the stored latest version compares
                // below the running version. Equal or older versions add nothing.
                if (appVersion != null && (lastDbVersion == null || lastDbVersion.CompareTo(appVersion) < 0))
                {
                    // Create a new DBVersion record
                    DBVersion newDbVersion = new DBVersion
                    {
                        ValrelioMajor = appVersion.Major,
                        ValrelioMinor = appVersion.Minor,
                        ValrelioBuild = appVersion.Build,
                        ValrelioRevision = appVersion.Revision,
                        AppliedDate = DateTime.Now
                    };

                    context.DBVersions.AddOrUpdate(newDbVersion);
                    context.SaveChanges();
                    Log.Info("Set DBVersion in DB to: " + newDbVersion);
                }
            }
            catch (Exception e)
            {
                Log.Error("Error Setting DBVersion)", e);
            }
        }

        private DBVersion GetLatestDBVersion(ValrelioContext context)
        {
            try
            {
                if (context.DBVersions != null)
                {
                    return context.DBVersions.OrderByDescending(dbV => dbV.ValrelioMajor).
                        ThenByDescending(dbV => dbV.ValrelioMinor).
                        ThenByDescending(v => v.ValrelioBuild).
                        ThenByDescending(v => v.ValrelioRevision).
                        FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
            return null;
        }

        /// <summary>
        /// Writes one history row through SQL parameters. The ContextKey is the full name of the
        /// imported Configuration type, which is the key EF uses to match history rows to this
        /// migrations configuration.
        /// </summary>
        private static int InsertIntoMigrationHistory(ValrelioContext context, string migrationId, byte[] modelBytes)
        {
            return context.Database.ExecuteSqlCommand(
                @"INSERT INTO [__MigrationHistory] ([MigrationId] ,[ContextKey] ,[Model] ,[ProductVersion])
                VALUES (@mId, @cKey, @m, @pVersion)",
                    new SqlCeParameter("@mId", migrationId),
                    new SqlCeParameter("@cKey", "VALRELIO.Contracts.Migrations.Configuration"),
                    new SqlCeParameter("@m", modelBytes),
                    new SqlCeParameter("@pVersion", "6.2.0-61023")
                );
        }

        /// <summary>
        /// Helper method to query MigrationHistory
        /// </summary>
        /// <param name="context"></param>
        /// <param name="partialIdSearch"></param>
        /// <returns></returns>
        private string GetMigrationId(ValrelioContext context, string partialIdSearch)
        {
            // FirstOrDefault yields null when nothing matches, so callers use the result only as
            // an existence test.
            return context.Database.SqlQuery<string>(
                @"SELECT [MigrationId]
                    FROM [__MigrationHistory]
                    WHERE [MigrationId] LIKE @migId",
                new SqlCeParameter("@migId", partialIdSearch))
                .FirstOrDefault();
        }

        private byte[] GetModelBytes(ValrelioContext context, string partialIdSearch)
        {
            // Returns the Model blob of the first matching history row, or null when there is
            // none.
            return context.Database.SqlQuery<byte[]>(
                @"SELECT [Model]
                        FROM[__MigrationHistory]
                        WHERE[MigrationId] LIKE @partialId",
                new SqlCeParameter("@partialId", partialIdSearch)).FirstOrDefault();
        }
    }

    /// <summary>
    /// Drops and recreates the database on every initialization, then seeds it.
    /// </summary>
    public class CreateAlways : DropCreateDatabaseAlways<ValrelioContext>
    {
        public override void InitializeDatabase(ValrelioContext context)
        {
            base.InitializeDatabase(context);
            context.Database.Exists();
        }

        /// <summary>
        /// The base initializer calls this right after creating the database and saves the context
        /// afterwards.
        /// </summary>
        protected override void Seed(ValrelioContext context)
        {
            base.Seed(context);
            new SeedDB(context);
        }
    }

    /// <summary>
    /// Creates the database only when it is missing and leaves an existing one untouched; any
    /// initialization error is logged instead of thrown.
    /// </summary>
    public class CreateIfNotExists : CreateDatabaseIfNotExists<ValrelioContext>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public override void InitializeDatabase(ValrelioContext context)
        {
            try
            {
                base.InitializeDatabase(context);
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Runs only when the base initializer has just created the database.
        /// </summary>
        protected override void Seed(ValrelioContext context)
        {
            base.Seed(context);
            new SeedDB(context);
        }
    }
}
