/*
 * Runs a Windows Phone Silverlight app that also hosts XNA content loading. The constructor hooks
 * unhandled exceptions, loads the XAML, and creates the navigation frame. It then registers any
 * graphics device service found among the lifetime objects, builds a content manager rooted at
 * "Content" over those services, and starts a timer that pumps the XNA FrameworkDispatcher every
 * frame. The frame becomes the root visual only after its first navigation completes.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;

namespace CarRacing
{
    public partial class App : Application
    {
        /// <summary>
        /// Guard so InitializePhoneApplication creates and wires the frame at most once.
        /// </summary>
        private bool phoneApplicationInitialized;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public ContentManager Content {get; private set;}
        public GameTimer FrameworkDispatcherTimer { get; private set; }
        public AppServiceProvider Services { get; private set; }

        /// <summary>
        /// InitializeXnaApplication runs after InitializeComponent, which loads App.xaml and the
        /// ApplicationLifetimeObjects it scans for a graphics device service.
        /// </summary>
        public App()
        {
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            InitializeXnaApplication();

            // Only under the debugger: show the frame-rate counter and turn off idle detection so
            // the phone does not lock while debugging.
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        /// <summary>
        /// Lifecycle handlers are empty, so no state is saved or restored across launch,
        /// deactivation or closing.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e) {}
        private void Application_Activated(object sender, ActivatedEventArgs e) {}
        private void Application_Deactivated(object sender, DeactivatedEventArgs e) {}
        private void Application_Closing(object sender, ClosingEventArgs e) {}

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs on the frame's first completed navigation, sets it as the root visual, then
        /// unsubscribes so later navigations skip this.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        private void InitializeXnaApplication()
        {
            Services = new AppServiceProvider();

            // If no lifetime object implements IGraphicsDeviceService, nothing is registered, and
            // content that needs a graphics device cannot load.
            foreach(object o in this.ApplicationLifetimeObjects)
                if(o is IGraphicsDeviceService)
                    Services.AddService(typeof(IGraphicsDeviceService), o);

            Content = new ContentManager(Services, "Content");

            // The GameTimer raises FrameAction once per frame, and each tick calls
            // FrameworkDispatcher.Update, which XNA framework services need to be called
            // regularly.
            FrameworkDispatcherTimer = new GameTimer();
            FrameworkDispatcherTimer.FrameAction += this.FrameworkDispatcherFrameAction;
            FrameworkDispatcherTimer.Start();
        }

        private void FrameworkDispatcherFrameAction(object sender, EventArgs e) {
            FrameworkDispatcher.Update();
        }
    }
}
