// Stand-in for UWP XAML (Windows.UI.Xaml and its namespaces). Plain: properties keep their values,
// events are raised where the host would raise them, collections are lists, nothing is drawn.
// There is no layout: an element's actual size is the Width/Height it was given, its position that
// of its parent. An element that joins the window gets its template (Controls.cs) and then Loaded.
// Only what this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center, Left, Start = Left, Right, End = Right, Justify }

    public struct Thickness
    {
        public Thickness(double uniformLength) { Left = Top = Right = Bottom = uniformLength; }
        public double Left, Top, Right, Bottom;
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs { }

    public sealed class DependencyPropertyChangedEventArgs
    {
        public object OldValue { get; internal set; }
        public object NewValue { get; internal set; }
    }

    public class PropertyMetadata
    {
        internal readonly object defaultValue;
        internal readonly PropertyChangedCallback changed;
        public PropertyMetadata(object defaultValue) { this.defaultValue = defaultValue; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(defaultValue) { changed = propertyChangedCallback; }
    }

    public sealed class DependencyProperty
    {
        internal PropertyMetadata metadata;

        /// <summary>
        /// The name, property type and owner type are not kept; only the metadata is, with a null
        /// default when none is given.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { metadata = typeMetadata ?? new PropertyMetadata(null) };
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.metadata.defaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp] = value;
            if (!Equals(old, value) && dp.metadata.changed != null)
                dp.metadata.changed(this, new DependencyPropertyChangedEventArgs { OldValue = old, NewValue = value });
        }
    }

    public class UIElement : DependencyObject
    {
        internal DependencyObject parent;
        internal bool isLoaded;

        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public RectangleGeometry Clip { get; set; }

        public event TappedEventHandler Tapped;
        /// <summary>
        /// PointerEntered and PointerExited have no raiser in this stub, so their handlers never
        /// run, unlike the platform, which raises them as the pointer enters or leaves the element.
        /// </summary>
        public event PointerEventHandler PointerEntered;
        public event PointerEventHandler PointerExited;
        public event PointerEventHandler PointerPressed;

        /// <summary>
        /// Does nothing in this stub; the platform's UpdateLayout runs measure and arrange so that
        /// actual sizes are current afterwards.
        /// </summary>
        public void UpdateLayout() { }

        /// <summary>No layout: every element stands where its parent stands, so nothing moves.</summary>
        public GeneralTransform TransformToVisual(UIElement visual) { return new GeneralTransform(); }

        internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

        /// <summary>Joins the window: templates are applied, then Loaded is raised.</summary>
        internal virtual void Load()
        {
            if (isLoaded)
                return;
            isLoaded = true;
            foreach (var child in VisualChildren.ToList())
                child.Load();
        }

        internal virtual void Unload()
        {
            if (!isLoaded)
                return;
            isLoaded = false;
            foreach (var child in VisualChildren.ToList())
                child.Unload();
        }

        /// <summary>Adopts a child; it joins the window if this element is in it.</summary>
        internal void Adopt(UIElement child)
        {
            if (child == null)
                return;
            child.parent = this;
            if (isLoaded)
                child.Load();
        }

        internal void Release(UIElement child)
        {
            if (child == null)
                return;
            child.parent = null;
            child.Unload();
        }

        // What the user does through the host: a tap, the pointer.
        internal void RaiseTapped() { if (Tapped != null) Tapped(this, new TappedRoutedEventArgs()); }
        internal void RaisePointerPressed() { if (PointerPressed != null) PointerPressed(this, new PointerRoutedEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public DependencyObject Parent { get { return parent; } }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        internal override void Load()
        {
            if (isLoaded)
                return;
            base.Load();
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        internal override void Unload()
        {
            if (!isLoaded)
                return;
            base.Unload();
            if (Unloaded != null)
                Unloaded(this, new RoutedEventArgs());
        }
    }

    /// <summary>A list of children whose members join and leave the window with their parent.</summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); owner.Adopt(item); }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            owner.Release(item);
        }
    }

    public delegate void WindowActivatedEventHandler(object sender, WindowActivatedEventArgs e);

    public sealed class Window
    {
        private static Window current;
        private UIElement content;

        public static Window Current { get { return current ?? (current = new Window()); } }

        /// <summary>The size of the app's window; 1366x768 until the host sets it.</summary>
        public Rect Bounds { get; set; } = new Rect(0, 0, 1366, 768);
        public CoreWindow CoreWindow { get; } = new CoreWindow();

        public UIElement Content
        {
            get { return content; }
            set
            {
                if (content != null)
                    content.Unload();
                content = value;
                if (content != null)
                    content.Load();
            }
        }

        public event WindowActivatedEventHandler Activated;

        /// <summary>
        /// Does nothing and raises no Activated event here, whereas the platform's Activate shows
        /// the window, brings it to the foreground and reports that through Activated.
        /// </summary>
        public void Activate() { }
    }

    /// <summary>Ticks from a timer thread at each Interval while enabled.</summary>
    public class DispatcherTimer
    {
        private global::System.Threading.Timer timer;
        private TimeSpan interval;

        public TimeSpan Interval
        {
            get { return interval; }
            set { interval = value; if (timer != null) timer.Change(Period, Period); }
        }

        public bool IsEnabled { get { return timer != null; } }
        public event EventHandler<object> Tick;

        private TimeSpan Period { get { return interval > TimeSpan.Zero ? interval : TimeSpan.FromMilliseconds(1); } }

        public void Start()
        {
            Stop();
            // Tick runs on a thread-pool thread, not on the UI thread as with the platform's
            // DispatcherTimer, and a zero Interval becomes a 1 ms period.
            timer = new global::System.Threading.Timer(_ => { if (Tick != null) Tick(this, null); }, null, Period, Period);
        }

        public void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// Always returns false and changes nothing, unlike the platform, which moves the control
        /// into the named state and returns true when it finds that state.
        /// </summary>
        public static bool GoToState(Controls.Control control, string stateName, bool useTransitions) { return false; }
    }
}

namespace Windows.ApplicationModel
{
    public static class DesignMode
    {
        public static bool DesignModeEnabled { get { return false; } }
    }
}

namespace Windows.UI.Xaml.Input
{
    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);
    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
    public sealed class TappedRoutedEventArgs : RoutedEventArgs { }
    public sealed class PointerRoutedEventArgs : RoutedEventArgs { }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }
}

namespace Windows.UI.Core
{
    public enum CoreCursorType { Arrow, Cross, Custom, Hand }
    public enum CoreWindowActivationState { CodeActivated, Deactivated, PointerActivated }
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }
    public delegate void DispatchedHandler();

    public sealed class WindowActivatedEventArgs
    {
        public CoreWindowActivationState WindowActivationState { get; internal set; }
    }

    public sealed class CoreCursor
    {
        /// <summary>
        /// The id is not stored and only Type is kept; the platform's CoreCursor also exposes the
        /// id.
        /// </summary>
        public CoreCursor(CoreCursorType type, uint id) { Type = type; }
        public CoreCursorType Type { get; private set; }
    }

    public sealed class CoreWindow
    {
        public CoreCursor PointerCursor { get; set; }
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
    }

    /// <summary>Runs the handler on the game's thread at its next update (XamlGame); with no game, at once.</summary>
    public sealed class CoreDispatcher
    {
        /// <summary>
        /// The priority is ignored, so every handler is queued in the same way, unlike the platform
        /// dispatcher, which orders queued work by priority.
        /// </summary>
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var context = Windows.UI.Xaml.UIContext.current;
            if (context == null)
            {
                agileCallback();
                return AsyncOperation<bool>.From(true);
            }
            var done = new global::System.Threading.Tasks.TaskCompletionSource<bool>();
            context.Post(_ =>
            {
                try
                {
                    agileCallback();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                    throw;
                }
            }, null);
            return new AsyncOperation<bool>(done.Task);
        }
    }
}

namespace Windows.UI.Xaml.Markup
{
    public interface IXamlType
    {
        string FullName { get; }
        Type UnderlyingType { get; }
        bool IsConstructible { get; }
    }

    public interface IXamlMember
    {
    }

    public interface IXamlMetadataProvider
    {
        IXamlType GetXamlType(Type type);
        IXamlType GetXamlType(string fullName);
    }
}

namespace Microsoft.Advertising.WinRT.UI.XamlAdControl_XamlTypeInfo
{
    /// <summary>Microsoft Advertising's metadata provider: the stand-in holds none of its controls.</summary>
    public sealed class XamlMetaDataProvider : Windows.UI.Xaml.Markup.IXamlMetadataProvider
    {
        public Windows.UI.Xaml.Markup.IXamlType GetXamlType(Type type) { return null; }
        public Windows.UI.Xaml.Markup.IXamlType GetXamlType(string fullName) { return null; }
    }
}
