using System.Collections.ObjectModel;

namespace WMT.IBusiness
{
    /// <summary>
    /// Gives the questions of a test.
    /// </summary>
    public interface IQService<T>
    {
        /// <summary>
        /// Gets the questions, each at the index of its number; index 0 holds none
        /// </summary>
        ObservableCollection<T> GetQsByQNum();
    }
}
