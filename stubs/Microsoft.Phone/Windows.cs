// Stand-in for Silverlight for Windows Phone's System.Windows core: the application, dependency
// objects and properties, elements with their parents, sizes and routed events, the message box,
// bindings and the UI thread's dispatcher. Plain .NET; only the members that the app calls.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;
using Portable.Xaml.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Shapes")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media.Animation")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media.Imaging")]

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        /// <summary>
        /// Never raised in this stub, unlike Silverlight, which raises it for exceptions the app
        /// does not catch.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
            // The phone theme's accent colour (blue).
            Resources["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class StaticResourceExtension : MarkupExtension
    {
        public StaticResourceExtension(string resourceKey) { ResourceKey = resourceKey; }

        [ConstructorArgument("resourceKey")]
        public string ResourceKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Only the application's resources are searched, not those of enclosing elements as in
            // Silverlight, and a missing key throws KeyNotFoundException from the dictionary.
            return Application.Current.Resources[ResourceKey];
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal event Action<DependencyProperty> Changed;

        public Dispatcher Dispatcher { get { return Dispatcher.UI; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.defaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            values[dp] = value;
            if (Equals(old, value)) return;
            if (dp.metadata != null && dp.metadata.callback != null)
                dp.metadata.callback(this, new DependencyPropertyChangedEventArgs(old, value));
            if (Changed != null) Changed(dp);
        }
    }

    public class DependencyProperty
    {
        internal string name;
        internal object defaultValue;
        internal PropertyMetadata metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty
            {
                name = name,
                metadata = typeMetadata,
                defaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null
            };
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class PropertyMetadata
    {
        internal PropertyChangedCallback callback;
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { callback = propertyChangedCallback; }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; private set; }
    }

    [TypeConverter(typeof(ThicknessConverter))]
    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    /// <summary>XAML text to a thickness: "8", "8,4" or "8,0,0,6".</summary>
    internal class ThicknessConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var v = ((string)value).Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            return v.Length == 1 ? new Thickness(v[0], v[0], v[0], v[0])
                : v.Length == 2 ? new Thickness(v[0], v[1], v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1.0;
        public Visibility Visibility { get; set; }
        public Projection Projection { get; set; }
        public Transform RenderTransform { get; set; }

        public Size RenderSize
        {
            get
            {
                var fe = this as FrameworkElement;
                return fe == null ? new Size() : new Size(fe.ActualWidth, fe.ActualHeight);
            }
        }

        public event EventHandler<Input.GestureEventArgs> Tap;
        public event EventHandler<Input.GestureEventArgs> Hold;
        public event Input.MouseButtonEventHandler MouseLeftButtonDown;
        public event EventHandler<Input.ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<Input.ManipulationCompletedEventArgs> ManipulationCompleted;
        public event Input.KeyEventHandler KeyUp;

        /// <summary>
        /// Does nothing here, whereas Silverlight runs a layout pass; sizes come only from
        /// ActualWidth and ActualHeight as computed below.
        /// </summary>
        public void UpdateLayout() { }

        /// <summary>Children in the visual tree, for VisualTreeHelper.</summary>
        internal virtual IList<DependencyObject> VisualChildren { get { return new DependencyObject[0]; } }
    }

    [RuntimeNameProperty("Name")]
    public class FrameworkElement : UIElement
    {
        internal INameScope nameScope;

        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public object Tag { get; set; }
        public DependencyObject Parent { get; internal set; }
        public event RoutedEventHandler Loaded;

        // Without a Width or Height of its own an element fills its parent; the screen is 480 x 800.
        public double ActualWidth
        {
            get
            {
                var parent = Parent as FrameworkElement;
                return !double.IsNaN(Width) ? Width : parent != null ? parent.ActualWidth : 480;
            }
        }

        public double ActualHeight
        {
            get
            {
                var parent = Parent as FrameworkElement;
                return !double.IsNaN(Height) ? Height : parent != null ? parent.ActualHeight : 800;
            }
        }

        public object FindName(string name)
        {
            for (var element = this; element != null; element = element.Parent as FrameworkElement)
            {
                if (element.nameScope != null)
                {
                    var found = element.nameScope.FindName(name);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Always one-way whatever its Mode. The source must be a DependencyObject, and the path is
        /// a single property read by reflection. The target updates only when SetValue changes a
        /// dependency property registered under that same name, unlike Silverlight, which also
        /// follows INotifyPropertyChanged and nested paths.
        /// </summary>
        public void SetBinding(DependencyProperty dp, Data.Binding binding)
        {
            var source = (DependencyObject)binding.Source;
            var property = source.GetType().GetProperty(binding.Path.Path);
            SetValue(dp, property.GetValue(source));
            source.Changed += changed =>
            {
                if (changed.name == property.Name) SetValue(dp, property.GetValue(source));
            };
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    /// <summary>
    /// Modal, as on the phone: prints what the phone would show and takes the user's answer from
    /// the next line of the device's input ("cancel" cancels; anything else is OK).
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox] " + (caption == "" ? "" : caption + ": ") + messageBoxText);
            var answer = Console.In.ReadLine();
            if (button == MessageBoxButton.OKCancel && (answer == null || answer.Trim() == "cancel"))
                return MessageBoxResult.Cancel;
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode { OneWay, OneTime, TwoWay }

    public class Binding
    {
        public object Source { get; set; }
        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue and timers. The device (or a test) pumps it on its own thread with
    /// Run, bounded by time; work posted from other threads through the SynchronizationContext
    /// (web and background-worker completions) lands in the same queue.
    /// </summary>
    public class Dispatcher
    {
        internal static Dispatcher UI = new Dispatcher();

        private readonly List<Timer> timers = new List<Timer>();
        private readonly Diagnostics.Stopwatch clock = Diagnostics.Stopwatch.StartNew();
        private long order;

        internal class Timer
        {
            internal long due, order;
            internal Action action;
            internal bool cancelled;
        }

        /// <summary>
        /// Queued work runs only while some thread pumps Dispatcher.Run, unlike Silverlight, whose
        /// UI thread drains the queue by itself.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            Schedule(0, a);
        }

        internal Timer Schedule(double delayMs, Action action)
        {
            lock (timers)
            {
                var timer = new Timer { due = clock.ElapsedMilliseconds + (long)delayMs, order = order++, action = action };
                timers.Add(timer);
                Monitor.PulseAll(timers);
                return timer;
            }
        }

        /// <summary>Makes the calling thread the UI thread, so async completions come back to it.</summary>
        public static void Install()
        {
            UI = new Dispatcher();
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
        }

        /// <summary>Runs queued work and due timers for the given milliseconds.</summary>
        public static void Run(int milliseconds)
        {
            var ui = UI;
            long end = ui.clock.ElapsedMilliseconds + milliseconds, queued = ui.order;
            while (true)
            {
                Timer next = null;
                lock (ui.timers)
                {
                    long now = ui.clock.ElapsedMilliseconds;
                    foreach (var t in ui.timers)
                        if (t.due <= now && (now < end || t.order < queued) && (next == null || t.due < next.due || (t.due == next.due && t.order < next.order))) next = t;
                    if (next != null) ui.timers.Remove(next);
                    else if (now >= end) return;
                    else Monitor.Wait(ui.timers, (int)Math.Max(1, Math.Min(end - now, 20)));
                }
                if (next != null && !next.cancelled) next.action();
            }
        }

        private class DispatcherSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                UI.BeginInvoke(() => d(state));
            }
        }
    }
}

namespace System.Windows.Markup
{
    public static class XamlReader { }
}

namespace System.Windows.Browser
{
    public static class HtmlPage { }
}

namespace System.Windows.Documents
{
    public class LineBreak { }
}

namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo { }
}
