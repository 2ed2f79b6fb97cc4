// Stand-in for the phone platform: the Silverlight application model and its XAML loader.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Xml.Linq;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;

namespace System.Windows
{
    public class Application
    {
        internal static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            // One application is one process on the phone: a new one starts with no timers or sensors running.
            GameTimer.Started.Clear();
            Accelerometer.Started.Clear();
            Current = this;
        }

        public static Application Current { get; private set; }

        public FrameworkElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Raised by the shell for an exception the app left; true when a handler handled it.</summary>
        public bool OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Builds the XAML embedded under "/Assembly;component/Path" onto the component: elements, x:Name, string
        /// properties, event handlers of the component and lifetime objects. Layout (resources, attached
        /// properties, row definitions, styles) is skipped.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Build(component, component, XElement.Load(stream));
            }
        }

        private static void Build(object component, object target, XElement element)
        {
            // Attribute values that begin with a brace, such as binding or resource markup, are
            // dropped here, and only string properties are set, while the Silverlight XAML loader
            // evaluates such markup and converts values to other property types.
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && !a.Value.StartsWith("{")))
            {
                EventInfo handler = target.GetType().GetEvent(attribute.Name.LocalName);
                PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
                if (attribute.Name == Xaml + "Name")
                    ((FrameworkElement)target).Name = attribute.Value;
                else if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else if (property != null && property.PropertyType == typeof(string))
                    property.SetValue(target, attribute.Value);
            }
            foreach (XElement child in element.Elements())
            {
                string[] name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                {
                    if (target.GetType().GetProperty(name[1])?.GetValue(target) is IList list)
                        foreach (XElement item in child.Elements())
                            list.Add(Create(component, item));
                }
                else if (target is FrameworkElement parent)
                {
                    parent.Children.Add((FrameworkElement)Create(component, child));
                }
            }
        }

        private static object Create(object component, XElement element)
        {
            string space = element.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            // Every element type is looked up in this stub's own assembly, and any assembly part
            // of a clr-namespace is ignored, unlike the Silverlight loader, which loads the type
            // from the named assembly.
            object created = Activator.CreateInstance(typeof(Application).Assembly.GetType(space + "." + element.Name.LocalName, true));
            Build(component, created, element);
            return created;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    /// <summary>The element base: a name and the child elements its XAML gave it.</summary>
    public class FrameworkElement
    {
        public string Name { get; set; }

        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();

        public object FindName(string name)
        {
            return Name == name ? this : Children.Select(c => c.FindName(name)).FirstOrDefault(found => found != null);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
