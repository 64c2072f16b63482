// Stand-in for the Windows Phone toolkit (Microsoft.Phone.Controls.Toolkit): the gesture service's
// attached listener with its drag events, the transition frame and the hub tile. The device
// raises a listener's events with the listener's own element as sender.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class GestureEventArgs : RoutedEventArgs { }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double HorizontalChange { get; set; }
        public double VerticalChange { get; set; }
    }

    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<GestureEventArgs> DragCompleted;
    }

    public static class GestureService
    {
        public static readonly DependencyProperty GestureListenerProperty =
            DependencyProperty.RegisterAttached("GestureListener", typeof(GestureListener), typeof(GestureService), null);

        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            return (GestureListener)obj.GetValue(GestureListenerProperty);
        }

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            obj.SetValue(GestureListenerProperty, value);
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }

    public class HubTile : Control { }
}
