/*
 * Delegate type in the usual sender-plus-event-arguments shape, taking ControlEventArgs.
 */
namespace Snippets
{
    public delegate void     OnControlFinished(object sender, ControlEventArgs e);
}
