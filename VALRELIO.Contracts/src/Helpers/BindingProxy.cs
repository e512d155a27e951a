using System.Windows;

namespace VALRELIO.Contracts.Helpers
{
    // Makes data reachable from elements outside the visual tree by bypassing the DataContext limitation

    public class BindingProxy : Freezable
    {
        // ReSharper disable once InconsistentNaming
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Freezable requires this override. WPF calls it when cloning or freezing the proxy, so it
        /// must return a new BindingProxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
