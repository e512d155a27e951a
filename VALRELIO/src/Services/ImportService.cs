/*
 * Holds only a settable CsvFile string; the constructor does nothing.
 */
using System.Data.Entity;

namespace VALRELIO.Services
{
    public class ImportService : IImportService
    {
        public ImportService()
        {
        }

        public string CsvFile { get; set; }
    }
}
