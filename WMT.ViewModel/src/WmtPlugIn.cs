using System.ComponentModel.Composition;
using GalaSoft.MvvmLight.Ioc;
using VALRELIO.Contracts.Services;
using WMT.Business;
using WMT.IBusiness;

namespace WMT.ViewModel
{
    /// <summary>
    /// The word memory test as a plug-in of the program: exported for the program's plug-in loader.
    /// </summary>
    [Export(typeof(IPlugIn))]
    public class WmtPlugIn : IPlugIn
    {
        public string Name
        {
            get { return "WMT"; }
        }

        /// <summary>
        /// Registers the question repository and the list presentation, which takes it; the other
        /// screens need nothing injected. Registering again changes nothing.
        /// </summary>
        public void Register()
        {
            if (!SimpleIoc.Default.IsRegistered<IWmtQRepo>())
                SimpleIoc.Default.Register<IWmtQRepo, WmtQRepo>();
            if (!SimpleIoc.Default.IsRegistered<ListPresentationViewModel>())
                SimpleIoc.Default.Register<ListPresentationViewModel>();
        }
    }
}
