/*
 * Named states with implicit values zero through five, in declaration order.
 */
namespace Snippets
{
    public enum FetchStatus
    {
        Initializing,
        Fetching,
        Fetched,
        NoAd,
        Served,
        Dismissed
    }

}
