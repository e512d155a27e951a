using System.Data.Entity.Migrations;
using VALRELIO.Contracts.Helpers;

namespace VALRELIO.Contracts.Migrations
{
    /// <summary>
    /// Migrations of the database. The schema follows the model through automatic migrations.
    /// </summary>
    public sealed class Configuration : DbMigrationsConfiguration<ValrelioContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
        }
    }
}
