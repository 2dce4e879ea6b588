// Stand-in for UWP XAML's controls, media and animation. A Control's template comes from its
// assembly's Themes/Generic.xaml: the stand-in reads the elements, their x:Names and nesting
// (nothing more) when the control joins the window. Only what this project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        private UIElement templateRoot;
        private readonly Dictionary<string, DependencyObject> templateNames = new Dictionary<string, DependencyObject>();

        protected object DefaultStyleKey { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot == null ? Enumerable.Empty<UIElement>() : new[] { templateRoot }; }
        }

        internal override void Load()
        {
            if (!isLoaded && templateRoot == null)
                ApplyTemplate();
            base.Load();
        }

        public bool ApplyTemplate()
        {
            var type = DefaultStyleKey as Type;
            if (type == null || templateRoot != null)
                return false;
            templateRoot = XamlReader.ReadTemplate(type, templateNames);
            if (templateRoot == null)
                return false;
            templateRoot.parent = this;
            OnApplyTemplate();
            return true;
        }

        protected virtual void OnApplyTemplate() { }

        protected DependencyObject GetTemplateChild(string childName)
        {
            DependencyObject child;
            return templateNames.TryGetValue(childName, out child) ? child : null;
        }
    }

    /// <summary>Builds a template from the elements, x:Names and nesting of Themes/Generic.xaml.</summary>
    internal static class XamlReader
    {
        private static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<string, Type> types = typeof(Control).Assembly.GetExportedTypes()
            .Where(t => t.Namespace != null && t.Namespace.StartsWith("Windows.UI.Xaml") && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            .ToDictionary(t => t.Name);

        public static UIElement ReadTemplate(Type controlType, Dictionary<string, DependencyObject> names)
        {
            string resource = controlType.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("Themes.Generic.xaml") || n.EndsWith("Themes/Generic.xaml"));
            if (resource == null)
                return null;
            XDocument doc;
            using (Stream stream = controlType.Assembly.GetManifestResourceStream(resource))
                doc = XDocument.Load(stream);
            var template = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "ControlTemplate"
                && ((string)e.Attribute("TargetType") ?? "").Split(':').Last() == controlType.Name);
            return template == null ? null : Create(template.Elements().First(), names) as UIElement;
        }

        private static object Create(XElement element, Dictionary<string, DependencyObject> names)
        {
            Type type;
            object created = null;
            // Only an element whose type is a public, non-abstract Windows.UI.Xaml type with a
            // parameterless constructor is created, and no attribute but x:Name is read; UWP's
            // XAML parser sets every attribute and fails on an unknown type.
            if (!element.Name.LocalName.Contains('.') && types.TryGetValue(element.Name.LocalName, out type))
                created = Activator.CreateInstance(type);
            string name = (string)element.Attribute(x + "Name");
            if (name != null && created is DependencyObject)
                names[name] = (DependencyObject)created;
            if (name != null && created is FrameworkElement)
                ((FrameworkElement)created).Name = name;
            foreach (var child in element.Elements())
            {
                var ui = Create(child, names) as UIElement;
                // Children of a property element such as ContentControl.Content are still created
                // and their names recorded, but they are attached to nothing, whereas UWP sets
                // them as that property's value.
                if (ui == null || element.Name.LocalName.Contains('.'))
                    continue;
                if (created is Panel)
                    ((Panel)created).Children.Add(ui);
                else if (created is Border)
                    ((Border)created).Child = ui;
                else if (created is ContentControl)
                    ((ContentControl)created).Content = ui;
            }
            return created;
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class Grid : Panel
    {
        public static DependencyProperty RowProperty { get; } = DependencyProperty.Register("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static DependencyProperty ColumnProperty { get; } = DependencyProperty.Register("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
    }

    public class Canvas : Panel
    {
        public static DependencyProperty LeftProperty { get; } = DependencyProperty.Register("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static DependencyProperty TopProperty { get; } = DependencyProperty.Register("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static DependencyProperty ZIndexProperty { get; } = DependencyProperty.Register("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));
    }

    public class StackPanel : Panel { }

    public class SwapChainBackgroundPanel : Grid { }

    public class Border : FrameworkElement
    {
        private UIElement child;
        public Brush Background { get; set; }
        public Thickness BorderThickness { get; set; }

        public UIElement Child
        {
            get { return child; }
            set { Release(child); child = value; Adopt(child); }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return child == null ? Enumerable.Empty<UIElement>() : new[] { child }; } }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set { Release(content as UIElement); content = value; Adopt(content as UIElement); }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return base.VisualChildren.Concat(content is UIElement ? new[] { (UIElement)content } : Enumerable.Empty<UIElement>()); } }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set { Release(content); content = value; Adopt(content); }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return base.VisualChildren.Concat(content == null ? Enumerable.Empty<UIElement>() : new[] { content }); } }
    }

    public class Page : UserControl { }

    public class Frame : ContentControl { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 11;
        public TextAlignment TextAlignment { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>The user clicks the button.</summary>
        internal void RaiseClick() { if (Click != null) Click(this, new RoutedEventArgs()); }
    }

    public class Slider : RangeBase { }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public delegate void RangeBaseValueChangedEventHandler(object sender, RangeBaseValueChangedEventArgs e);

    public sealed class RangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        public double OldValue { get; internal set; }
        public double NewValue { get; internal set; }
    }

    public class RangeBase : Controls.Control
    {
        private double value;
        public event RangeBaseValueChangedEventHandler ValueChanged;

        public double Value
        {
            get { return value; }
            set
            {
                double old = this.value;
                this.value = value;
                // The value is stored as given, with no coercion into a Minimum to Maximum range
                // as UWP's RangeBase applies, and ValueChanged is raised at once, only when the
                // value differs.
                if (old != value && ValueChanged != null)
                    ValueChanged(this, new RangeBaseValueChangedEventArgs { OldValue = old, NewValue = value });
            }
        }
    }

    /// <summary>An open popup joins the window; the stand-in keeps the open ones so a test can close them as the user.</summary>
    public sealed class Popup : FrameworkElement
    {
        internal static readonly List<Popup> open = new List<Popup>();
        private UIElement child;
        private bool isOpen;

        public bool IsLightDismissEnabled { get; set; }
        public event EventHandler<object> Closed;

        public UIElement Child
        {
            get { return child; }
            set { Release(child); child = value; if (isOpen) Adopt(child); else if (child != null) child.parent = this; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value)
                    return;
                isOpen = value;
                if (isOpen)
                {
                    open.Add(this);
                    isLoaded = true;
                    Adopt(child);
                }
                else
                {
                    open.Remove(this);
                    Unload();
                    if (Closed != null)
                        Closed(this, null);
                }
            }
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return child == null ? Enumerable.Empty<UIElement>() : new[] { child }; } }
    }
}

namespace Windows.UI.Xaml.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Windows.UI.Color color) { Color = color; }
        public Windows.UI.Color Color { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public class Transform : DependencyObject { }

    public class CompositeTransform : Transform { }

    public class GeneralTransform : DependencyObject
    {
        /// <summary>
        /// The rectangle comes back unchanged, whereas UWP maps it through the transform between
        /// the two elements.
        /// </summary>
        public Rect TransformBounds(Rect rect) { return rect; }
    }

    public class RectangleGeometry : DependencyObject
    {
        public Rect Rect { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) { var e = reference as UIElement; return e == null ? null : e.parent; }
        public static int GetChildrenCount(DependencyObject reference) { var e = reference as UIElement; return e == null ? 0 : e.VisualChildren.Count(); }
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { return ((UIElement)reference).VisualChildren.ElementAt(childIndex); }

        /// <summary>The visible elements of the subtree whose bounds meet the rectangle, topmost first.</summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Rect intersectingRect, UIElement subtree)
        {
            var found = new List<UIElement>();
            Collect(subtree, intersectingRect, found);
            found.Reverse();
            return found;
        }

        private static void Collect(UIElement element, Rect rect, List<UIElement> found)
        {
            if (element.Visibility != Visibility.Visible)
                return;
            var fe = element as FrameworkElement;
            // Position plays no part: an element counts when its ActualWidth exceeds the
            // rectangle's X and its ActualHeight exceeds its Y, while UWP tests the rectangle
            // against each element's laid-out bounds in host coordinates. For example, a 300 by
            // 250 element meets a rectangle at (10, 10) but not one at (400, 10).
            if (element.IsHitTestVisible && fe != null && fe.ActualWidth > rect.X && fe.ActualHeight > rect.Y)
                found.Add(element);
            foreach (var child in element.VisualChildren)
                Collect(child, rect, found);
        }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal byte[] data;

        public void SetSource(IRandomAccessStream streamSource)
        {
            var ms = new MemoryStream();
            streamSource.AsStream().CopyTo(ms);
            // Only the raw bytes are kept, whereas UWP decodes the stream into an image here.
            data = ms.ToArray();
        }

        public IAsyncAction SetSourceAsync(IRandomAccessStream streamSource)
        {
            SetSource(streamSource);
            return AsyncOperation<bool>.From(true);
        }
    }

    public sealed class BitmapImage : BitmapSource { }

    /// <summary>Nothing is drawn: rendering gives an empty bitmap.</summary>
    public sealed class RenderTargetBitmap : ImageSource
    {
        public IAsyncAction RenderAsync(UIElement element) { return AsyncOperation<bool>.From(true); }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }

    public class Timeline : DependencyObject { }

    /// <summary>Nothing is drawn, so a storyboard has completed as soon as it begins.</summary>
    public sealed class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler<object> Completed;
        /// <summary>
        /// Completed is raised inside Begin, before it returns, whereas UWP raises it later, once
        /// the animations' duration has passed.
        /// </summary>
        public void Begin() { if (Completed != null) Completed(this, null); }
        public void Stop() { }
        /// <summary>
        /// Both setters ignore their arguments, whereas UWP records the target object and the
        /// property path on the timeline.
        /// </summary>
        public static void SetTarget(Timeline timeline, DependencyObject target) { }
        public static void SetTargetProperty(Timeline element, string path) { }
    }

    public class DoubleAnimation : Timeline { }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public List<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) { return new KeyTime { TimeSpan = timeSpan }; }
    }

    public class DoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public sealed class BackEase : EasingFunctionBase { }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
