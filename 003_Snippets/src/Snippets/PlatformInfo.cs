/*
 * Reports fixed platform facts for the Windows Runtime build and derives a device ID and a
 * language code from system APIs.
 */
using Windows.Storage.Streams;
using Windows.System.Profile;
using Windows.System.UserProfile;

namespace Snippets
{
	public static class PlatformInfo
	{
		public static GamePlatformEnum getPlatform()
		{
			return GamePlatformEnum.WindowsRT;
		}

		public static string getPlatformSmallName()
		{
			return "win8";
		}

		public static string getStoreSmallName()
		{
			return "win8";
		}

		public static bool isWindowsPhone()
		{
			// Always false here, since getPlatform returns WindowsRT.
			return (getPlatform() == GamePlatformEnum.WindowsPhone);
		}

		public static int getOSMajorVersion()
		{
			return 8;
		}

		public static string getOSVersion()
		{
			return "WinRT";
		}

		public static string getHardwareUniqueID()
		{
			// The bytes of the package-specific hardware token are hashed with MD5, giving one
			// hash string per device and app package.
			HardwareToken token = Windows.System.Profile.HardwareIdentification.GetPackageSpecificToken(null);
			IBuffer buffer = token.Id;

			DataReader dataReader = DataReader.FromBuffer(buffer);
			byte[] data = new byte[buffer.Length];
			dataReader.ReadBytes(data);

			return MD5.MD5Core.GetHashString(data);
		}
		
		public static string getGPU()
		{
			return "?";
		}

		public static string getPhoneManufacturer()
		{
			return "?";
		}

		public static string getPhoneModel()
		{
			string output = "?";
			return output;
		}

		public static string getPhoneCodename()
		{
			string output = "?";
			return output;
		}

		public static string getTwoLetterLanguage()
		{
			try
			{
				// Takes the part before the first hyphen of the first preferred language, so
				// "pt-BR" gives "pt". Any exception, such as one from an empty list, yields "en".
				return GlobalizationPreferences.Languages[0].Split('-')[0];
			}
			catch
			{
				return "en";
			}
		}
	}
}
