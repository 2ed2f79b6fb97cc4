// Stand-in for the phone platform: the application service that tells the app of its lifetime.
using System;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled, Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning disable CS0067 // the shell neither suspends nor resumes the app
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        /// <summary>Raised by the shell when it starts the app.</summary>
        public void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        /// <summary>Raised by the shell when it closes the app.</summary>
        public void OnClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}
