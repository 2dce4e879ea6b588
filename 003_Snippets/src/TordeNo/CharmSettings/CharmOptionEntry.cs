using System;
using Windows.UI.Xaml.Controls;

namespace TordeNo.CharmSettings
{
    /// <summary>
    /// One command of the Options charm: what fills its flyout and what runs when the flyout closes
    /// </summary>
    class CharmOptionEntry
    {
        public string commandID;
        public string label;
        public Action<Panel> populateFunc;
        /// <summary>
        /// Receives the closed Popup as sender, so it can reach the flyout's controls. Null means
        /// nothing runs on close.
        /// </summary>
        public EventHandler<object> onClose;

        public CharmOptionEntry(string _commandID, string _label, Action<Panel> _populateFunc, EventHandler<object> _onClose = null)
        {
            commandID = _commandID;
            label = _label;
            populateFunc = _populateFunc;
            onClose = _onClose;
        }
    }
}
