using System;
using Windows.UI.Xaml.Controls;

namespace TordeNo.CharmSettings
{
    /// <summary>
    /// The settings flyout page of an Options charm entry: its title, and a stack panel that the
    /// entry's populate function fills
    /// </summary>
    public sealed class SimpleSettingsNarrow : UserControl
    {
        TextBlock title = new TextBlock { FontSize = 26 };
        StackPanel stackPanel = new StackPanel();

        public SimpleSettingsNarrow(Action<Panel> populateFunc)
        {
            StackPanel root = new StackPanel();
            root.Children.Add(title);
            root.Children.Add(stackPanel);
            Content = root;

            // The panel is filled during construction; a null function leaves it empty.
            if (populateFunc != null)
                populateFunc(stackPanel);
        }

        public void setTitle(string text)
        {
            title.Text = text;
        }

        /// <summary>
        /// Other code can find the populated controls through this after the flyout closes.
        /// </summary>
        public StackPanel getStackPanel()
        {
            return stackPanel;
        }
    }
}
