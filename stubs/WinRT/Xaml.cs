// Stand-in for UWP XAML (Windows.UI.Xaml and its namespaces). Plain: properties keep their values,
// events are raised where the host would raise them, collections are lists, nothing is drawn.
// There is no layout: an element's actual size is the Width/Height it was given, its position that
// of its parent. Only what this project calls.
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.UI.Xaml
{
    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
    }

    public class FrameworkElement : UIElement
    {
    }

    public sealed class Window
    {
        private static Window current;
        public static Window Current { get { return current ?? (current = new Window()); } }

        /// <summary>The size of the app's window; 1366x768 until the host sets it.</summary>
        public Rect Bounds { get; set; } = new Rect(0, 0, 1366, 768);
    }
}

namespace Windows.UI.Xaml.Media
{
    public class ImageSource : DependencyObject
    {
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapSource : Windows.UI.Xaml.Media.ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
    }
}
