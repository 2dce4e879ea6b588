/*
 * Two-value enum; Delayed is zero, so it is the default for an unset field.
 */
#region Using Statements
using Snippets;
#endregion
namespace Snippets
{
    public enum SetAdConf
    {
        Delayed = 0,
        SetConfigurationImmediately = 1
    }
}
