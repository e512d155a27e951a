using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using log4net;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Helpers
{
    /// <summary>
    /// Loads the test plug-ins: the IPlugIn exports of the assemblies beside the program.
    /// </summary>
    public class Bootstrapper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [ImportMany(typeof(IPlugIn))]
        public IEnumerable<IPlugIn> PlugIns { get; private set; }

        public Bootstrapper()
        {
            PlugIns = new List<IPlugIn>();
        }

        /// <summary>
        /// Reads the plug-in assemblies again and fills PlugIns with a new instance of each export
        /// </summary>
        public void Refresh()
        {
            Log.Debug("START");
            var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "*.ViewModel.dll");
            using (var container = new CompositionContainer(catalog))
            {
                container.ComposeParts(this);
            }
            Log.Debug("END");
        }
    }
}
