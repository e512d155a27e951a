/*
 * Checks the start-up wiring. The locator must resolve the services and the bootstrapper must find
 * the plug-in, which placing registers. The password view model and authentication must agree, and
 * the test window's commands must send activation messages and give input back. Registration must
 * refuse an empty name. The shared AppFixture supplies the view model locator.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Licensing.Model;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Interfaces;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;
using VALRELIO.Services;
using VALRELIO.ViewModel;
using WMT.IBusiness;
using Xunit;

namespace VALRELIO.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _app;

        /// <summary>
        /// xUnit passes the collection's one AppFixture to every test class in "App".
        /// </summary>
        public StartTests(AppFixture app) { _app = app; }

        [Fact]
        public void LocatorResolvesTheServices()
        {
            Assert.NotNull(ServiceLocator.Current.GetInstance<IWmtService>());
            Assert.NotNull(ServiceLocator.Current.GetInstance<IDummyNamesService<DummyName>>());
            Assert.NotNull(ServiceLocator.Current.GetInstance<IKeyMouseHookManager>());
            Assert.NotNull(ServiceLocator.Current.GetInstance<IPlugInHost>());
            Assert.NotNull(_app.Locator.Dialog);
        }

        [Fact]
        public void BootstrapperFindsTheWmtPlugIn()
        {
            var bootstrapper = ServiceLocator.Current.GetInstance<Helpers.Bootstrapper>();

            // Refresh must run before PlugIns is read. The single plug-in found must be a
            // WmtPlugIn.
            bootstrapper.Refresh();

            Assert.IsType<WMT.ViewModel.WmtPlugIn>(Assert.Single(bootstrapper.PlugIns));
        }

        [Fact]
        public void PlacedPlugInIsRegisteredInTheHost()
        {
            var host = (PlugInHost)ServiceLocator.Current.GetInstance<IPlugInHost>();
            var plugIn = new WMT.ViewModel.WmtPlugIn();

            host.PlacePlugIn(plugIn, TestWindow());

            Assert.Contains(plugIn, host.PlacedPlugIns);
            // IWmtQRepo is registered by the plug-in's Register call inside PlacePlugIn.
            Assert.True(SimpleIoc.Default.IsRegistered<IWmtQRepo>());
        }

        [Fact]
        public void PasswordSetThroughTheLocatorIsTheOneAccepted()
        {
            var auth = ServiceLocator.Current.GetInstance<IAuthenticationService>();

            _app.Locator.CreatePassword.SetPasswordCommand.Execute("Start-pw-1");
            // An empty password is refused and leaves the first one in place, as the two
            // Authenticate checks show.
            _app.Locator.CreatePassword.SetPasswordCommand.Execute("");

            Assert.True(auth.Authenticate("Start-pw-1"));
            Assert.False(auth.Authenticate("Start-pw-2"));
        }

        [Fact]
        public void TestWindowCommandsSendActivationAndReleaseInput()
        {
            var window = TestWindow();
            var states = new List<ActivationStates>();
            Messenger.Default.Register<TestWindowActivationMessage>(this, m => states.Add(m.State));
            var hooks = (KeyMouseHookManager)ServiceLocator.Current.GetInstance<IKeyMouseHookManager>();
            // Virtual keys: A, 5, keypad 5, Backspace, Enter, left Shift; Escape, Tab, Alt, left Windows
            var keys = new[] { 0x41, 0x35, 0x65, 0x08, 0x0D, 0xA0, 0x1B, 0x09, 0x12, 0x5B };
            // In password-key mode the first six keys pass and the last four do not.
            hooks.AllowMouseAndSomePasswordKeys();
            Assert.Equal(new[] { true, true, true, true, true, true, false, false, false, false }, keys.Select(hooks.IsKeyAllowed));
            hooks.AllowMouse(true);
            // With the mouse allowed, none of the ten keys passes.
            Assert.DoesNotContain(true, keys.Select(hooks.IsKeyAllowed));
            hooks.AllowMouse(false);

            // Activated and Deactivated each send one message. Closing sends none but gives the
            // mouse and keyboard back.
            window.ActivatedCommand.Execute(null);
            window.DeactivatedCommand.Execute(null);
            window.ClosingCommand.Execute(null);
            // Unregistered before the assertions, so a failing assertion leaves no handler behind.
            Messenger.Default.Unregister(this);

            Assert.Equal(new List<ActivationStates> { ActivationStates.ACTIVATED, ActivationStates.DEACTIVATED }, states);
            Assert.True(hooks.IsMouseAllowed && hooks.IsKeyboardAllowed && !hooks.IsPasswordKeysOnly);
            Assert.All(keys, key => Assert.True(hooks.IsKeyAllowed(key)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LoadedTestWindowIsFullScreenUnlessFastMode(bool fastMode)
        {
            var window = TestWindow();
            var service = ServiceLocator.Current.GetInstance<IWmtService>();
            service.FastMode = fastMode;

            // FastMode is reset right after loading, since the service is shared with the other
            // tests.
            window.LoadedCommand.Execute(null);
            service.FastMode = false;

            Assert.Equal(!fastMode, window.IsFullScreen);
        }

        [Fact]
        public void RegistrationWithTheNameLeftEmptyIsRefusedAndLeavesTheViewOpen()
        {
            var regCode = _app.Locator.RegCode;
            // A session id and a code are given, but the name is left empty.
            regCode.SessionId = 12345;
            regCode.RegCode = "0123456789ABCDEF";
            var view = new View();

            // SaveCommand receives the view so that it can close it on success.
            regCode.SaveCommand.Execute(view);

            // The code is refused: the status is Invalid, the view stays open and no encrypted
            // licence file is written.
            Assert.Equal(LicenseStatus.Invalid, regCode.Status);
            Assert.False(view.Closed);
            Assert.False(File.Exists(License.EncryptedFilePath));
        }

        // The dialog service the view model keeps (never calls) is WPF, which Mono cannot load.
        private static TestViewModel TestWindow()
        {
            return new TestViewModel(ServiceLocator.Current.GetInstance<IFrameNavigationService>(),
                ServiceLocator.Current.GetInstance<IKeyMouseHookManager>(),
                ServiceLocator.Current.GetInstance<IWmtService>(), null);
        }

        private class View : ICloseable
        {
            /// <summary>
            /// Records whether SaveCommand closed the view.
            /// </summary>
            public bool Closed;

            public void Close() { Closed = true; }
        }
    }
}
