/*
 * Explicit values zero to seven keep each platform's number fixed even if members are reordered.
 */
namespace Snippets
{
	public enum GamePlatformEnum
    {
        WindowsPhone	= 0,
        Windows		= 1,
        WindowsRT 		= 2,
        IPhone  			= 3,
        Android 		= 4,
		PSM				= 5,
		WindowsPhone81 	= 6,
		WindowsUWP 		= 7,
    }
}
