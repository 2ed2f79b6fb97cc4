// Stand-in for the phone platform: Silverlight controls, the phone's frame and pages, and page navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Grid : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Button : FrameworkElement
    {
        /// <summary>
        /// Content is a string in this stub, whereas Silverlight's Button takes any object as its
        /// content.
        /// </summary>
        public string Content { get; set; }

        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>A tap on the button.</summary>
        public void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New, Back
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationMode mode)
        {
            NavigationMode = mode;
        }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Uri Uri { get; set; }
        public Exception Exception { get; set; }
        public bool Handled { get; set; }
    }

    public class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "");
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    /// <summary>Shows one page at a time and keeps the pages it left, to go back to.</summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public PhoneApplicationPage Content { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        /// <summary>Creates the page of the XAML that the uri names, by its x:Class, with the uri's query.</summary>
        public bool Navigate(Uri source)
        {
            // Unlike the platform's frame, whose navigation completes asynchronously, this stub
            // creates and shows the page before Navigate returns, so OnNavigatedTo has already run
            // when it returns true.
            string[] parts = source.OriginalString.Split('#')[0].Split('?', 2);
            PhoneApplicationPage page;
            try
            {
                Assembly assembly = Application.Current.GetType().Assembly;
                XElement xaml = XElement.Load(assembly.GetManifestResourceStream(parts[0].TrimStart('/')));
                page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(xaml.Attribute(Application.Xaml + "Class").Value, true));
            }
            catch (Exception ex)
            {
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs { Uri = source, Exception = ex };
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled)
                    throw;
                return false;
            }
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
            if (Content != null)
                backStack.Push(Content);
            Show(page, new NavigationEventArgs(NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop(), new NavigationEventArgs(NavigationMode.Back));
        }

        private void Show(PhoneApplicationPage page, NavigationEventArgs e)
        {
            PhoneApplicationPage left = Content;
            Content = page;
            left?.OnNavigatedFrom(e);
            Navigated?.Invoke(this, e);
            page.OnNavigatedTo(e);
        }
    }
}
