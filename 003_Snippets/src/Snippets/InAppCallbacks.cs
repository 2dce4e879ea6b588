/*
 * Two delegate types: one receives a message string, the other takes no arguments.
 */
namespace Snippets
{
    public delegate void     InAppErrorMessageCallback(string msg);
    public delegate void     InAppPurchasesRefreshedCallback();
}
