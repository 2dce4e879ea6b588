using Windows.UI.Xaml.Controls;

namespace win8_game
{
    /// <summary>
    /// What the XAML compiler makes of GamePage.xaml
    /// </summary>
    partial class GamePage
    {
        internal Grid LayoutRoot;

        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
            Button backButton = new Button();
            backButton.Click += MySettingsBackClicked;
            LayoutRoot.Children.Add(backButton);
            Children.Add(LayoutRoot);
        }
    }
}
