/*
 * Gives one way to add, insert, remove, count and index the children of ListBox, Panel, Border and
 * ScrollViewer, treating Border and ScrollViewer as holding at most one child, at index 0. Any
 * other parent type, including null, throws. The remaining methods are small helpers for focus,
 * margins, visibility, z-order, finding a descendant of a given type in the visual tree, and
 * running a callback when a ScrollViewer's vertical offset changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ElleVan
{
    public static class UiUtil
    {
        public static object getFocusedUi()
        {
            return FocusManager.GetFocusedElement();
        }

        public static bool isUiFocused(this UIElement ui)
        {
            // Compares references, so if nothing has focus the result is true only when ui is
            // null.
            return UiUtil.getFocusedUi() == ui;
        }

        /**
         * Adds a view to a parent 
         */
        public static void addChild(this FrameworkElement parent, FrameworkElement child)
        {
            // For Border and ScrollViewer, the child replaces any existing content instead of
            // being appended.
            if (parent is ListBox)
            {
                (parent as ListBox).Items.Add(child);
            }
            else if (parent is Panel)
            {
                (parent as Panel).Children.Add(child);
            }
            else if (parent is Border)
            {
                (parent as Border).Child = child;
            }
            else if (parent is ScrollViewer)
            {
                (parent as ScrollViewer).Content = child;
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        /**
         * Adds a view to a parent at the set index
         */
        public static void addChild(this FrameworkElement parent, FrameworkElement child, int idx)
        {
            // Only list-like parents accept a position, so Border and ScrollViewer throw here. idx
            // follows the collection's Insert rules, so it may equal the current count to append.
            if (parent is ListBox)
            {
                (parent as ListBox).Items.Insert(idx, child);
            }
            else if (parent is Panel)
            {
                (parent as Panel).Children.Insert(idx, child);
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        /**
         * Removes a view from its parent
         */
        public static void removeChild(this FrameworkElement parent, FrameworkElement child)
        {
            // Border and ScrollViewer are cleared without checking that child is their current
            // content.
            if (parent is ListBox)
            {
                (parent as ListBox).Items.Remove(child);
            }
            else if (parent is Panel)
            {
                (parent as Panel).Children.Remove(child);
            }
            else if (parent is Border)
            {
                (parent as Border).Child = null;
            }
            else if (parent is ScrollViewer)
            {
                (parent as ScrollViewer).Content = null;
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        public static void removeParent(this FrameworkElement child)
        {
            // If child has no parent, or its parent is not a FrameworkElement, null reaches
            // removeChild, matches none of its type checks, and throws.
            UiUtil.removeChild(child.Parent as FrameworkElement, child);
        }

        public static int indexOfChild(this FrameworkElement parent, FrameworkElement child)
        {
            if (parent is ListBox)
            {
                return (parent as ListBox).Items.IndexOf(child);
            }
            else if (parent is Panel)
            {
                return (parent as Panel).Children.IndexOf(child);
            }
            else if (parent is Border)
            {
                // A single-content container reports 0 when child is its content and -1 otherwise,
                // which matches the ListBox and Panel convention.
                if ((parent as Border).Child != child)
                {
                    return -1;
                }
                return 0;
            }
            else if (parent is ScrollViewer)
            {
                if ((parent as ScrollViewer).Content != child)
                {
                    return -1;
                }
                return 0;
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        public static FrameworkElement getChild(this FrameworkElement parent, int childIdx)
        {
            if (parent is ListBox)
            {
                return (parent as ListBox).Items[childIdx] as FrameworkElement;
            }
            else if (parent is Panel)
            {
                return (parent as Panel).Children[childIdx] as FrameworkElement;
            }
            else if(parent is Border) {
                // Any index other than 0 gives null here, while ListBox and Panel throw on an
                // index out of range.
                if (childIdx != 0)
                {
                    return null;
                }
                return (parent as Border).Child as FrameworkElement;
            }
            else if (parent is ScrollViewer)
            {
                if (childIdx != 0)
                {
                    return null;
                }
                return (parent as ScrollViewer).Content as FrameworkElement;
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        public static int numChildren(this FrameworkElement parent)
        {
            if (parent is ListBox)
            {
                return (parent as ListBox).Items.Count;
            }
            else if (parent is Panel)
            {
                return (parent as Panel).Children.Count;
            }
            else if (parent is Border)
            {
                // Counts 1 only when content is set.
                if ((parent as Border).Child != null)
                {
                    return 1;
                }
                return 0;
            }
            else if (parent is ScrollViewer)
            {
                if ((parent as ScrollViewer).Content != null)
                {
                    return 1;
                }
                return 0;
            }
            else
            {
                throw new Exception("unsupported parent type = " + parent);
            }
        }

        public static void setMargin(this FrameworkElement ui, double? left = null, double? top = null, double? right = null, double? btm = null)
        {
            // Thickness is a struct, so the margin is copied, edited and assigned back; a null
            // argument keeps that side. Example: setMargin(ui, null, 8, null, null) changes only
            // Top, to 8.
            Thickness margin = ui.Margin;
            if (left != null)
            {
                margin.Left = (double) left;
            }
            if (top != null)
            {
                margin.Top = (double) top;
            }
            if (right != null)
            {
                margin.Right = (double) right;
            }
            if (btm != null)
            {
                margin.Bottom = (double)btm;
            }
            ui.Margin = margin;
        }

        public static void setVisible(this FrameworkElement ui, bool visible)
        {
            if (visible)
            {
                ui.Visibility = Visibility.Visible;
            }
            else
            {
                // Collapsed also frees the element's layout space; isVisible below is true only
                // for Visible.
                ui.Visibility = Visibility.Collapsed;
            }
        }

        public static bool isVisible(this FrameworkElement ui)
        {
            return (ui.Visibility == Visibility.Visible);
        }

        public static void addScrollViewerScrollListener(this ScrollViewer scrollViewer, Action<DependencyObject, DependencyPropertyChangedEventArgs> listener)
        {
            // The one-way binding copies VerticalOffset into a newly registered dependency
            // property, so that property's change callback, the listener, runs each time the
            // offset changes.
            var binding = new System.Windows.Data.Binding();
            binding.Source = scrollViewer;
            binding.Path = new PropertyPath("VerticalOffset");
            binding.Mode = System.Windows.Data.BindingMode.OneWay;

            // A new property is registered on every call, which gives each listener its own
            // callback.
            DependencyProperty offsetProperty = DependencyProperty.Register("ListVerticalOffset", typeof(double), typeof(ScrollViewer), new PropertyMetadata(new PropertyChangedCallback(listener)));
            scrollViewer.SetBinding(offsetProperty, binding);
        }

        public static T findChildOfType<T>(this DependencyObject root) where T : class
        {
            // Breadth-first search, so nearer descendants are found before deeper ones. The root
            // itself is never tested, children at each level are visited from last to first, and
            // the result is null when nothing matches.
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                for (int i = VisualTreeHelper.GetChildrenCount(current) - 1; 0 <= i; i--)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    var typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        public static void setZIndex(this FrameworkElement ui, int idx)
        {
            Canvas.SetZIndex(ui, idx);
        }

    }
}
