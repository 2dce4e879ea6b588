/*
 * Decides whether a control is covered by other elements on its page by hit-testing four marker
 * elements. IsElementObstructed finds the enclosing Page and Frame, then checks the markers one
 * after another. For each marker, its inset bounds are mapped into frame coordinates and
 * hit-tested against the page. A marker counts as visible only when the topmost hit is the marker
 * or one of its descendants. When a marker is covered, the covering element is returned through an
 * out parameter. In test mode, that element is climbed to its outermost covering ancestor and
 * painted over with a red overlay.
 */
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace TelvoVan.Helpers
{
    internal static class ObstructionDetector
    {
        /// <summary>
        /// Maps the element's own bounds into window-content coordinates and compares the sizes
        /// after rounding. It reports scaling only when the rounded height and the rounded width
        /// both differ.
        /// </summary>
        public static bool IsElementScaled(FrameworkElement uiElement)
        {
            var t = uiElement.TransformToVisual(Window.Current.Content);
            var result = t.TransformBounds(
                new Rect(0, 0, uiElement.ActualWidth, uiElement.ActualHeight));
            bool isScaled = System.Math.Round(uiElement.ActualHeight) != System.Math.Round(result.Height) &&
                            System.Math.Round(uiElement.ActualWidth) != System.Math.Round(result.Width);
            return isScaled;
        }

        /// <summary>
        /// Walks visual parents upward, starting above the target itself. It returns the nearest
        /// Page ancestor, or null once the root is passed without finding one.
        /// </summary>
        public static Page GetPage(DependencyObject target)
        {
            for (var parent = VisualTreeHelper.GetParent(target);
                parent != null;
                parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is Page)
                {
                    return parent as Page;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same upward walk as GetPage but returns the nearest Frame ancestor, or null.
        /// </summary>
        private static Frame GetFrame(DependencyObject target)
        {
            for (var parent = VisualTreeHelper.GetParent(target);
                parent != null;
                parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is Frame)
                {
                    return parent as Frame;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a page and frame are found and at least one marker is covered. A
        /// missing page or frame, or any exception, gives false.
        /// </summary>
        public static bool IsElementObstructed(FrameworkElement target, FrameworkElement visibilityCheckMarker1, FrameworkElement visibilityCheckMarker2, FrameworkElement visibilityCheckMarker3, FrameworkElement visibilityCheckMarker4, out FrameworkElement culpritElement, bool isTest)
        {
            culpritElement = null;
            try
            {
                var page = GetPage(target);
                if (page != null)
                {
                    var frame = GetFrame(target);
                    if (frame != null)
                    {
                        try
                        {
                            // The && stops at the first covered marker, so culpritElement holds
                            // that marker's culprit and later markers are never tested.
                            if (IsElementOnTop(frame, page, visibilityCheckMarker1, out culpritElement, isTest) &&
                                IsElementOnTop(frame, page, visibilityCheckMarker2, out culpritElement, isTest) &&
                                IsElementOnTop(frame, page, visibilityCheckMarker3, out culpritElement, isTest) &&
                                IsElementOnTop(frame, page, visibilityCheckMarker4, out culpritElement, isTest))
                                return false; // none of them are obstructed
                            else
                            {
                                return true; // one of them is obstructed
                            }
                        }
                        catch
                        {
                            return false; // something did go wrong, we'll assume there's no problem
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts from the element that was hit over the target and climbs visual parents while the
        /// parent still ranks on top of the target by the two-element comparison. It returns the
        /// last element reached.
        /// </summary>
        private static FrameworkElement GetRootCoveringElement(Frame frame, Page page, FrameworkElement target, DependencyObject culpritElement)
        {
            var el = culpritElement;
            while (IsElementOnTop(frame, page, target, (FrameworkElement)VisualTreeHelper.GetParent(el)))
            {
                el = VisualTreeHelper.GetParent(el);
            }
            return (FrameworkElement)el;
        }

        /// <summary>
        /// Hit-tests each element's own frame-mapped bounds against the page separately. It returns
        /// true when firstElement sits at a higher index in its hit list than secondElement does in
        /// its own list.
        /// </summary>
        private static bool IsElementOnTop(Frame frame, Page page, FrameworkElement firstElement, FrameworkElement secondElement)
        {
            var t1 = firstElement.TransformToVisual(frame);
            var t2 = secondElement.TransformToVisual(frame);
            var result1 = t1.TransformBounds(new Rect(0, 0, firstElement.ActualWidth, firstElement.ActualHeight));
            var result2 = t2.TransformBounds(new Rect(0, 0, secondElement.ActualWidth, secondElement.ActualHeight));

            // FindElementsInHostCoordinates lists hits topmost first, so a higher index means
            // further back in that list.
            var uiElements1 = VisualTreeHelper.FindElementsInHostCoordinates(result1, page);
            var uiElements2 = VisualTreeHelper.FindElementsInHostCoordinates(result2, page);

            var uiElements1RealList = uiElements1.ToList();
            var uiElements2RealList = uiElements2.ToList();

            if (uiElements1RealList.Count > 0 && uiElements2RealList.Count > 0)
            {
                // IndexOf gives -1 for an element missing from its list. So if the second element
                // is absent while the first is present, the method returns true.
                var firstElementIndex = uiElements1RealList.IndexOf(firstElement);
                var secondElementIndex = uiElements2RealList.IndexOf(secondElement);//order in the visual tree
                if (firstElementIndex > secondElementIndex)//order in the visual tree
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks one marker. It returns true when the marker is the topmost content over its area,
        /// and false when the marker is off the visual tree or covered.
        /// </summary>
        private static bool IsElementOnTop(Frame frame, Page page, FrameworkElement marker, out FrameworkElement culpritElement, bool isTest)
        {
            culpritElement = null;
            var t1 = marker.TransformToVisual(frame);
            // The rectangle is inset by one unit on each side, so elements that only touch the
            // border are not hit. For example, a 10x10 marker is tested as (1,1,8,8).
            var result = t1.TransformBounds(new Rect(1, 1, marker.ActualWidth - 2, marker.ActualHeight - 2));
            var uiElements = VisualTreeHelper.FindElementsInHostCoordinates(result, page);
            var uiElementsRealList = uiElements.ToList();
            // A marker with no hits is reported as not on top. This makes IsElementObstructed
            // return true with a null culprit.
            if (uiElementsRealList.Count == 0) //element not on visual tree
            {
                return false;
            }
            // IsElementChildOf climbs from the hit element, so a hit on the marker itself or on
            // content nested inside it does not count as covering.
            bool isChild = IsElementChildOf(uiElementsRealList.First(), marker);
            if (!isChild)
            {
                // The reported culprit is the element that was hit directly. The climbed root is
                // used only for the test overlay.
                culpritElement = (FrameworkElement)uiElementsRealList.First();
                var rootCulprit = GetRootCoveringElement(frame, page, marker, (FrameworkElement)uiElementsRealList.First());

                if (isTest)
                    AddCollisionMarker(rootCulprit);
            }
            return isChild;
        }

        /// <summary>
        /// Places a semi-transparent red Border (alpha 200) over the culprit. It copies the
        /// culprit's size, margin, alignment, transforms and grid cell and puts the Border in the
        /// same parent.
        /// </summary>
        private static void AddCollisionMarker(FrameworkElement culpritFrameworkElement)
        {
            var border = new Border()
            {
                Background = new SolidColorBrush(Windows.UI.Color.FromArgb(200, 255, 0, 0)),
                Margin = culpritFrameworkElement.Margin,
                Width = culpritFrameworkElement.ActualWidth,
                Height = culpritFrameworkElement.ActualHeight,
                VerticalAlignment = culpritFrameworkElement.VerticalAlignment,
                HorizontalAlignment = culpritFrameworkElement.HorizontalAlignment,
                RenderTransform = culpritFrameworkElement.RenderTransform,
                RenderTransformOrigin = culpritFrameworkElement.RenderTransformOrigin
            };

            border.SetValue(Grid.RowProperty, culpritFrameworkElement.GetValue(Grid.RowProperty));
            border.SetValue(Grid.ColumnProperty, culpritFrameworkElement.GetValue(Grid.ColumnProperty));
            // A ZIndex one higher than the culprit's draws the overlay in front of it within that
            // panel.
            border.SetValue(Canvas.ZIndexProperty, (int)culpritFrameworkElement.GetValue(Canvas.ZIndexProperty) + 1);

            // The overlay is added only when the culprit's logical parent is a Panel. Otherwise
            // nothing is drawn.
            if (culpritFrameworkElement.Parent is Panel)
            {
                var panel = (Panel)culpritFrameworkElement.Parent;
                panel.Children.Add(border);
            }
        }

        /// <summary>
        /// The walk starts at element itself, so an element counts as a child of itself.
        /// </summary>
        private static bool IsElementChildOf(DependencyObject element, DependencyObject parent)
        {
            for (DependencyObject parent2 = element; parent2 != null; parent2 = VisualTreeHelper.GetParent(parent2))
            {
                if (parent2 == parent)
                    return true;
            }

            return false;
        }
    }
}
