using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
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
        /// Reads the plug-in assemblies ("*.ViewModel.dll") again and fills PlugIns with a new
        /// instance of each export. Only the exported types are composed.
        /// </summary>
        public void Refresh()
        {
            Log.Debug("START");
            var exportedTypes = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.ViewModel.dll")
                .SelectMany(file => Assembly.LoadFrom(file).GetTypes())
                .Where(type => type.IsDefined(typeof(ExportAttribute), false));
            using (var container = new CompositionContainer(new TypeCatalog(exportedTypes)))
            {
                container.ComposeParts(this);
            }
            Log.Debug("END");
        }
    }
}
