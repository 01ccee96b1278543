// Stand-in for the Windows Phone 8 shell (Microsoft.Phone...): the frame that the phone navigates to the app's first
// page, and the lifetime service whose events the phone raises. Only the members that Randum and the device call.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl { }

    public class PhoneApplicationFrame : ContentControl
    {
        public PhoneApplicationFrame()
        {
            Root = this;
        }

        internal static PhoneApplicationFrame Root { get; private set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // Shows the page whose XAML, embedded in the app's assembly, the uri names.
        public bool Navigate(Uri source)
        {
            var assembly = Application.Current.GetType().Assembly;
            // Navigates at once and always returns true; the phone's frame navigates
            // asynchronously.
            using (var xaml = assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/')))
                Content = Activator.CreateInstance(assembly.GetType(XElement.Load(xaml).Attribute(Application.Xaml + "Class").Value));
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void Reactivate()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }
}
