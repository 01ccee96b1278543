// Stand-in for the Silverlight runtime of Windows Phone 8 (System.Windows...): only the types and members that Randum
// calls, the XAML loader behind Application.LoadComponent and the UI thread's Dispatcher. Nothing is drawn: the console
// device (Device.cs) prints the screen as text, and layout is worked out where it is read (ScrollViewer).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Application.UnhandledException here passes args that carry neither ExceptionObject nor
    /// Handled, unlike Silverlight's, so a handler cannot see the exception or mark it handled, and
    /// the dispatcher rethrows it either way.
    /// </summary>
    public class Application
    {
        internal static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnUnhandledException() => UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs());

        // Builds the component from the XAML embedded in its assembly: attributes set properties, name elements or wire
        // events to the component's methods; child elements fill a list property, a panel or a content.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (var xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
                Build(component, XElement.Load(xaml), component);
        }

        static void Build(object target, XElement element, object component)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != Xaml + "Class"))
            {
                var name = attribute.Name.LocalName;
                var handler = target.GetType().GetEvent(name);
                if (attribute.Name == Xaml + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    ((FrameworkElement)component).names[attribute.Value] = target;
                }
                else if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else
                {
                    var property = target.GetType().GetProperty(name);
                    // Attribute text is turned into the property's type only through
                    // Convert.ChangeType, so markup extensions such as {Binding} and
                    // type-converter values like brush names fail here, where Silverlight's XAML
                    // parser supports them.
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    var list = (List<object>)target.GetType().GetProperty(child.Name.LocalName.Split('.')[1]).GetValue(target);
                    list.AddRange(child.Elements().Select(e => Create(e, component)));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, component));
                else
                    ((ContentControl)target).Content = Create(child, component);
            }
        }

        static object Create(XElement element, object component)
        {
            var space = element.Name.NamespaceName;
            var type = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            var created = Activator.CreateInstance(typeof(Application).Assembly.GetType(type + "." + element.Name.LocalName));
            Build(created, element, component);
            return created;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public T NewValue { get; internal set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get; } = Dispatcher.Current;

        public object GetValue(DependencyProperty dp) => values.TryGetValue(dp, out var value) ? value : dp.Metadata.DefaultValue;

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            values[dp] = value;
            if (!Equals(old, value))
                dp.Metadata.Callback?.Invoke(this, new DependencyPropertyChangedEventArgs(value));
        }
    }

    public class DependencyProperty
    {
        internal PropertyMetadata Metadata;

        /// <summary>
        /// Register ignores the name, property type and owner type and keeps only the metadata, so
        /// nothing is checked for duplicates or type, unlike Silverlight, which registers the
        /// property on its owner.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) =>
            new DependencyProperty { Metadata = typeMetadata };
    }

    public class PropertyMetadata
    {
        internal readonly object DefaultValue;
        internal readonly PropertyChangedCallback Callback;

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            Callback = propertyChangedCallback;
        }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    public class UIElement : DependencyObject
    {
        public Transform RenderTransform { get; set; }
        public Visibility Visibility { get; set; }

        /// <summary>
        /// An empty body in this stub; in Silverlight UpdateLayout runs a layout pass at once so
        /// that sizes and offsets read afterwards are current. Here ScrollViewer works its values
        /// out when they are read.
        /// </summary>
        public void UpdateLayout() { }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public object DataContext { get; set; }
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Only the element whose XAML was loaded through LoadComponent gets names, so FindName on
        /// any other element gives null here, while Silverlight searches the namescope the element
        /// belongs to.
        /// </summary>
        public object FindName(string name) => names.GetValueOrDefault(name);

        internal void OnLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ListBoxItem : ContentControl { }

    public class ListBox : Control
    {
        public ListBox()
        {
            ScrollViewer = new ScrollViewer { List = this };
        }

        internal ScrollViewer ScrollViewer { get; }
        public List<object> Items { get; } = new List<object>();
        public object SelectedItem { get; set; }
    }

    // The ListBox's scroller: each item is laid out one 40-pixel line high.
    public class ScrollViewer : ContentControl
    {
        internal ListBox List;
        double offset;

        public double ScrollableHeight => Math.Max(0, List.Items.Count * 40 - List.Height);
        public double VerticalOffset => Math.Min(offset, ScrollableHeight);

        public void ScrollToVerticalOffset(double offset) => this.offset = Math.Max(0, offset);
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel { }
}

namespace System.Windows.Controls.Primitives
{
    public class ScrollBar : Control
    {
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }
}

namespace System.Windows.Media
{
    public class Transform : DependencyObject { }

    public class CompositeTransform : Transform
    {
        public static readonly DependencyProperty TranslateXProperty =
            DependencyProperty.Register("TranslateX", typeof(double), typeof(CompositeTransform), new PropertyMetadata(0.0, null));

        public double TranslateX
        {
            get { return (double)GetValue(TranslateXProperty); }
            set { SetValue(TranslateXProperty, value); }
        }
    }

    // The visual tree as far as Randum looks into it: a ListBox's template holds its ScrollViewer.
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference) => reference is ListBox ? 1 : 0;

        /// <summary>
        /// childIndex is ignored and any element that is not a ListBox throws on the cast, unlike
        /// Silverlight, which returns the child at that index in the visual tree.
        /// </summary>
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((ListBox)reference).ScrollViewer;
    }
}

// Namespaces that Randum's using directives name but none of whose types it uses.
namespace System.Windows.Media.Animation { public class Storyboard { } }
namespace System.Windows.Documents { public class TextElement { } }
namespace System.Windows.Ink { public class Stroke { } }

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }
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

namespace System.Windows.Threading
{
    // The UI thread's queue. Between queued calls it runs the frame callbacks (animations) every 15 ms, and it is the
    // thread's SynchronizationContext, so a BackgroundWorker started there reports back on it. An exception on it
    // raises Application.UnhandledException and ends the app.
    public class Dispatcher
    {
        [ThreadStatic] internal static Dispatcher Current;
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        internal readonly List<Func<bool>> Frames = new List<Func<bool>>();

        public void BeginInvoke(Action a) => queue.Add(a);

        internal void Invoke(Action a)
        {
            using (var done = new ManualResetEventSlim())
            {
                BeginInvoke(() => { a(); done.Set(); });
                done.Wait();
            }
        }

        internal static Dispatcher StartUIThread()
        {
            var dispatcher = new Dispatcher();
            new Thread(dispatcher.Run) { IsBackground = true, Name = "UI" }.Start();
            return dispatcher;
        }

        void Run()
        {
            Current = this;
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            var frame = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    if (queue.TryTake(out var action, 15))
                        action();
                    if (frame.ElapsedMilliseconds >= 15)
                    {
                        frame.Restart();
                        Frames.RemoveAll(step => !step());
                    }
                }
                catch
                {
                    Application.Current?.OnUnhandledException();
                    throw;
                }
            }
        }

        class Context : SynchronizationContext
        {
            readonly Dispatcher dispatcher;

            public Context(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state) => dispatcher.BeginInvoke(() => d(state));
        }
    }
}
