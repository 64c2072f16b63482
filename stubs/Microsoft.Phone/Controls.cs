// Stand-in for Silverlight's System.Windows.Controls and System.Windows.Shapes: elements keep their
// properties, children and parents; a ListBox holds a ScrollViewer in its visual tree.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Portable.Xaml.Markup;

namespace System.Windows
{
    /// <summary>A child list that makes its owner the parent of each element added.</summary>
    public class PresentationFrameworkCollection<T> : Collection<T>
    {
        private readonly DependencyObject owner;
        internal PresentationFrameworkCollection(DependencyObject owner) { this.owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            // Adding an element that already has a parent just moves it here, where Silverlight
            // throws because an element can have only one parent.
            Adopt(item, owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            Adopt(this[index], null);
            Adopt(item, owner);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Adopt(this[index], null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) Adopt(item, null);
            base.ClearItems();
        }

        internal static void Adopt(object child, DependencyObject parent)
        {
            var element = child as FrameworkElement;
            if (element != null) element.Parent = parent;
        }
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection : PresentationFrameworkCollection<UIElement>
    {
        internal UIElementCollection(DependencyObject owner) : base(owner) { }
    }

    public class ItemCollection : PresentationFrameworkCollection<object>
    {
        internal ItemCollection(DependencyObject owner) : base(owner) { }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }

        /// <summary>
        /// Focus always succeeds here and raises no GotFocus; Silverlight's returns false when the
        /// control cannot take focus.
        /// </summary>
        public bool Focus()
        {
            Input.FocusManager.focused = this;
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                PresentationFrameworkCollection<object>.Adopt(content, null);
                content = value;
                PresentationFrameworkCollection<object>.Adopt(content, this);
            }
        }

        internal override IList<DependencyObject> VisualChildren
        {
            // The content is the direct visual child, with no template or ContentPresenter between
            // them as in Silverlight.
            get { return Content is UIElement ? new[] { (DependencyObject)Content } : new DependencyObject[0]; }
        }
    }

    public class UserControl : ContentControl { }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        internal override IList<DependencyObject> VisualChildren { get { return Children.ToArray(); } }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), null);
        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
        public static int GetZIndex(UIElement element) { return (int)element.GetValue(ZIndexProperty); }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                PresentationFrameworkCollection<object>.Adopt(child, null);
                child = value;
                PresentationFrameworkCollection<object>.Adopt(child, this);
            }
        }

        internal override IList<DependencyObject> VisualChildren
        {
            get { return child != null ? new DependencyObject[] { child } : new DependencyObject[0]; }
        }
    }

    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

    public class ScrollViewer : ContentControl
    {
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ScrollViewer), null);

        // Set when this is the scroll host inside a ListBox: the list's items are its children.
        internal ItemsControl itemsOwner;

        public double VerticalOffset { get { return (double)GetValue(VerticalOffsetProperty); } }
        public double ViewportHeight { get { return ActualHeight; } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public void ScrollToVerticalOffset(double offset)
        {
            // Only negative offsets are clamped, to 0; Silverlight also clamps to the scrollable
            // height.
            SetValue(VerticalOffsetProperty, Math.Max(0, offset));
        }

        internal override IList<DependencyObject> VisualChildren
        {
            get { return itemsOwner != null ? itemsOwner.Items.OfType<DependencyObject>().ToArray() : base.VisualChildren; }
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; private set; }
    }

    public class ListBox : ItemsControl
    {
        private readonly ScrollViewer scrollHost;

        public ListBox()
        {
            // Items sit straight under this ScrollViewer in the visual tree, without the
            // ListBoxItem containers and items panel Silverlight puts around each item, so
            // child-index paths differ.
            scrollHost = new ScrollViewer { itemsOwner = this, Parent = this };
        }

        internal override IList<DependencyObject> VisualChildren { get { return new DependencyObject[] { scrollHost }; } }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        /// <summary>
        /// Text is a plain property with no TextChanged event, which Silverlight's TextBox raises
        /// on each change.
        /// </summary>
        public string Text { get; set; } = "";
        public bool IsReadOnly { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
