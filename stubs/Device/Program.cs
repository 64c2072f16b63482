// The device: stands in for the phone that runs the app. It installs the UI thread's dispatcher,
// writes debug output to the console, creates WinPhone8.App, raises Launching and navigates the
// root frame to /MainPage.xaml, then runs one command a line from standard input on the UI thread
// (tap, hold, drag, type, key, back, wait, show); at end of input it raises Closing and exits 0.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Device
{
    public static class Program
    {
        private class ConsoleListener : TraceListener
        {
            public override void Write(string message) { Console.Write(message); }
            public override void WriteLine(string message) { Console.WriteLine(message); }
        }

        public static int Main(string[] args)
        {
            if (!Trace.Listeners.OfType<ConsoleListener>().Any()) Trace.Listeners.Add(new ConsoleListener());
            Dispatcher.Install();
            var app = new WinPhone8.App();
            try
            {
                Raise(PhoneApplicationService.Current, "Launching", new LaunchingEventArgs());
                app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                Dispatcher.Run(0);
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim() == "") continue;
                    try
                    {
                        if (!Run(app.RootFrame, line.Trim())) break;
                        Dispatcher.Run(0);
                    }
                    catch (Exception ex)
                    {
                        // The runtime hands an uncaught exception to the app; unhandled, the app ends.
                        var e = new ApplicationUnhandledExceptionEventArgs(ex);
                        Raise(app, "UnhandledException", e);
                        if (!e.Handled) throw;
                    }
                }
                Raise(PhoneApplicationService.Current, "Closing", new ClosingEventArgs());
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Crash] " + ex);
                return 1;
            }
        }

        /// <summary>Runs one command; false when the Back key leaves the app.</summary>
        private static bool Run(PhoneApplicationFrame frame, string line)
        {
            var words = line.Split(' ');
            switch (words[0])
            {
                case "tap":
                case "hold":
                    var element = Find(frame, words[1]);
                    // A tap raises no MouseLeftButtonUp here, which the phone raises when the
                    // finger lifts.
                    Bubble(element, "MouseLeftButtonDown", new MouseButtonEventArgs());
                    Bubble(element, "ManipulationStarted", new ManipulationStartedEventArgs());
                    if (words[0] == "tap") Bubble(element, "ManipulationCompleted", new ManipulationCompletedEventArgs());
                    Bubble(element, words[0] == "tap" ? "Tap" : "Hold", new System.Windows.Input.GestureEventArgs());
                    if (words[0] == "hold") Bubble(element, "ManipulationCompleted", new ManipulationCompletedEventArgs());
                    break;
                case "drag":
                    var dragged = Find(frame, words[1]);
                    Drag(dragged, "DragStarted", new Microsoft.Phone.Controls.GestureEventArgs());
                    // DragDelta comes once with the whole movement, where the toolkit raises it
                    // repeatedly as the finger moves, and DragCompleted gets plain
                    // GestureEventArgs rather than the toolkit's drag-completed arguments with
                    // totals.
                    Drag(dragged, "DragDelta", new DragDeltaGestureEventArgs { HorizontalChange = double.Parse(words[2]), VerticalChange = double.Parse(words[3]) });
                    Drag(dragged, "DragCompleted", new Microsoft.Phone.Controls.GestureEventArgs());
                    break;
                case "type":
                    ((TextBox)Find(frame, words[1])).Text = string.Join(" ", words.Skip(2));
                    break;
                case "key":
                    // Only KeyUp is raised; the phone raises KeyDown before it.
                    Bubble(Find(frame, words[1]), "KeyUp", new KeyEventArgs((Key)Enum.Parse(typeof(Key), words[2], true)));
                    break;
                case "back":
                    if (!frame.CanGoBack) return false;
                    frame.GoBack();
                    break;
                case "wait":
                    Dispatcher.Run(int.Parse(words[1]));
                    break;
                case "show":
                    Show((DependencyObject)frame.Content, "");
                    break;
                default:
                    Console.WriteLine("[Device] unknown command: " + line);
                    break;
            }
            return true;
        }

        /// <summary>Each '/'-separated step is an x:Name found below the last step, or a child index.</summary>
        private static UIElement Find(PhoneApplicationFrame frame, string path)
        {
            DependencyObject current = (DependencyObject)frame.Content;
            foreach (var step in path.Split('/'))
            {
                int index;
                if (int.TryParse(step, out index))
                    current = current is ListBox ? (DependencyObject)((ListBox)current).Items[index] : VisualTreeHelper.GetChild(current, index);
                else
                    current = Below(current, step) ?? throw new ArgumentException("no element named " + step + " in " + path);
            }
            return (UIElement)current;
        }

        private static DependencyObject Below(DependencyObject element, string name)
        {
            var queue = new System.Collections.Generic.Queue<DependencyObject>();
            queue.Enqueue(element);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    if (child is FrameworkElement && ((FrameworkElement)child).Name == name) return child;
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        private static void Bubble(UIElement element, string eventName, RoutedEventArgs e)
        {
            for (var current = element; current != null && !e.Handled; current = ((FrameworkElement)current).Parent as UIElement)
                Raise(current, eventName, e);
        }

        // Toolkit gestures go to each listener on the way up, with the listener's element as sender.
        private static void Drag(UIElement element, string eventName, RoutedEventArgs e)
        {
            for (var current = element; current != null && !e.Handled; current = ((FrameworkElement)current).Parent as UIElement)
            {
                var listener = GestureService.GetGestureListener(current);
                if (listener != null) Raise(listener, eventName, e, current);
            }
        }

        private static void Raise(object target, string eventName, EventArgs e, object sender = null)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field == null) continue;
                var handler = field.GetValue(target) as Delegate;
                try
                {
                    if (handler != null) handler.DynamicInvoke(sender ?? target, e);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
                return;
            }
        }

        private static void Show(DependencyObject element, string indent)
        {
            var fe = element as FrameworkElement;
            var line = indent + element.GetType().Name;
            if (fe != null && !string.IsNullOrEmpty(fe.Name)) line += " #" + fe.Name;
            var text = element.GetType().GetProperty("Text") ?? element.GetType().GetProperty("Title");
            if (text != null && text.GetValue(element) != null) line += " \"" + text.GetValue(element) + "\"";
            if (fe != null) line += " " + fe.Visibility;
            var translate = fe != null ? fe.RenderTransform as TranslateTransform : null;
            if (translate != null) line += " x=" + translate.X + " y=" + translate.Y;
            Console.WriteLine(line);
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                Show(VisualTreeHelper.GetChild(element, i), indent + "  ");
        }
    }
}
