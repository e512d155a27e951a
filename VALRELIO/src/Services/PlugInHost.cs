/*
 * Keeps the list of plug-ins placed in the test window. PlacePlugIn registers each plug-in and
 * then appends it, and Clear empties the list. The collection object is created once and never
 * replaced, so a view bound to it sees every change.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Holds the test plug-ins placed in the test window, each registered with the program.
    /// </summary>
    public class PlugInHost : IPlugInHost
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PlugInHost()
        {
            PlacedPlugIns = new ObservableCollection<IPlugIn>();
        }

        public ObservableCollection<IPlugIn> PlacedPlugIns { get; private set; }

        public void Clear()
        {
            PlacedPlugIns.Clear();
        }

        public void PlacePlugIn(IPlugIn plugIn, ViewModelBase hostViewModel)
        {
            Log.Debug("START plugIn: " + plugIn.Name);
            // Register runs before Add, so the plug-in's registrations exist by the time the
            // collection reports the new item. The start tests find IWmtQRepo registered right
            // after this call.
            plugIn.Register();
            PlacedPlugIns.Add(plugIn);
        }
    }
}
