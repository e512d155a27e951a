using System.Collections.ObjectModel;
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Reads and writes dummy names, by language.
    /// </summary>
    public interface IDummyNamesService<T> : IDataService<T>
    {
        ObservableCollection<T> GetAllByLanguage(Language language);
    }
}
