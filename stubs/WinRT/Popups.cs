// Stand-in for the shell's dialogs and settings charm (Windows.UI.Popups, Windows.UI.ApplicationSettings):
// a dialog prints its message and commands, and the stand-in keeps what it showed so that a test or
// the example can act as the user. Only what this project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
        object Id { get; }
    }

    public class UICommand : IUICommand
    {
        public UICommand(string label, UICommandInvokedHandler action) { Label = label; Invoked = action; }
        public UICommand(string label, UICommandInvokedHandler action, object commandId) : this(label, action) { Id = commandId; }
        public string Label { get; set; }
        public UICommandInvokedHandler Invoked { get; set; }
        public object Id { get; set; }
    }

    public sealed class MessageDialog
    {
        /// <summary>The dialogs shown and not yet answered.</summary>
        internal static readonly List<MessageDialog> shown = new List<MessageDialog>();
        private TaskCompletionSource<IUICommand> answer;

        public MessageDialog(string content) { Content = content; Title = ""; }
        public MessageDialog(string content, string title) { Content = content; Title = title; }

        public string Content { get; set; }
        public string Title { get; set; }
        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        /// <summary>
        /// Nothing is displayed and, when Commands is empty, no default Close command is added as
        /// WinRT does; the returned operation stays pending until Choose answers it.
        /// </summary>
        public IAsyncOperation<IUICommand> ShowAsync()
        {
            var labels = new List<string>();
            foreach (var c in Commands)
                labels.Add("[" + c.Label + "]");
            Console.WriteLine("Dialog: " + (Title != "" ? Title + ": " : "") + Content + " " + string.Join(" ", labels));
            answer = new TaskCompletionSource<IUICommand>();
            lock (shown)
                shown.Add(this);
            return new AsyncOperation<IUICommand>(answer.Task);
        }

        /// <summary>The user picks a command (or closes the dialog: null).</summary>
        internal void Choose(IUICommand command)
        {
            lock (shown)
                shown.Remove(this);
            if (command != null && command.Invoked != null)
                command.Invoked(command);
            answer.TrySetResult(command);
        }
    }
}

namespace Windows.UI.ApplicationSettings
{
    public sealed class SettingsCommand : UICommand
    {
        public SettingsCommand(object settingsCommandId, string label, UICommandInvokedHandler handler) : base(label, handler, settingsCommandId) { }
    }

    public sealed class SettingsPaneCommandsRequest
    {
        public IList<SettingsCommand> ApplicationCommands { get; } = new List<SettingsCommand>();
    }

    public sealed class SettingsPaneCommandsRequestedEventArgs
    {
        public SettingsPaneCommandsRequest Request { get; } = new SettingsPaneCommandsRequest();
    }

    /// <summary>Show raises CommandsRequested; the commands shown are kept for a test to invoke as the user.</summary>
    public sealed class SettingsPane
    {
        private static readonly SettingsPane current = new SettingsPane();
        internal static IList<SettingsCommand> shown = new List<SettingsCommand>();

        public static SettingsPane GetForCurrentView() { return current; }
        public event TypedEventHandler<SettingsPane, SettingsPaneCommandsRequestedEventArgs> CommandsRequested;

        public static void Show()
        {
            var args = new SettingsPaneCommandsRequestedEventArgs();
            if (current.CommandsRequested != null)
                current.CommandsRequested(current, args);
            shown = args.Request.ApplicationCommands;
            var labels = new List<string>();
            foreach (var c in shown)
                labels.Add("[" + c.Label + "]");
            Console.WriteLine("Settings: " + string.Join(" ", labels));
        }
    }
}
