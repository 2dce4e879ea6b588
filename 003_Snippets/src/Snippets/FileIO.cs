/*
 * Wraps the roaming, local and installed-package storage folders in blocking whole-file helpers
 * that read into, or write from, a MemoryStream. Each public method picks a folder and calls a
 * private sync wrapper. That wrapper runs the matching async method on a thread-pool task and
 * waits on its Result. The async methods open files through OpenStreamReadAsync or
 * OpenStreamWriteAsync, swallow exceptions, and report failure as null or false.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Snippets
{
	static class FileIO
	{
		static StorageFolder RoamingFolder { get { return ApplicationData.Current.RoamingFolder; } }
		static StorageFolder LocalFolder { get { return ApplicationData.Current.LocalFolder; } }
		static StorageFolder InstalledLocation { get { return Windows.ApplicationModel.Package.Current.InstalledLocation; } }

		public static void initialize()
		{
		}

		/// <summary>
		/// Turns forward slashes into backslashes so callers can write paths like "a/b.txt".
		/// Returns null when the file is missing or unreadable.
		/// </summary>
		static async Task<Stream> OpenStreamReadAsync(StorageFolder folder, string fn)
		{
			fn = fn.Replace('/', '\\');
			try
			{
				var file = await folder.GetFileAsync(fn);
				var randAccess = await file.OpenReadAsync();
				return randAccess.AsStreamForRead();
			}
			catch { return null; }
		}
		static async Task<Stream> OpenStreamWriteAsync(StorageFolder folder, string fn)
		{
			fn = fn.Replace('/', '\\');
			// ReplaceExisting truncates any earlier file, so each write starts from an empty file.
			var file = await folder.CreateFileAsync(fn, CreationCollisionOption.ReplaceExisting);
			return await file.OpenStreamForWriteAsync();
		}

		static async Task<MemoryStream> readWholeFileAsync(StorageFolder folder, string fn)
		{
			try
			{
				using (var stream = await OpenStreamReadAsync(folder, fn))
				if (stream != null)
				{
					// The buffer is sized from the stream length, and the int cast keeps the read
					// within int range.
					var data = new byte[stream.Length];

					await stream.ReadAsync(data, 0, (int)stream.Length);
					await stream.FlushAsync();

					return new MemoryStream(data);
				}
			}
			catch { }

			return null;
		}

		static MemoryStream readWholeFile(StorageFolder folder, string fn)
		{
			// Running the async call inside Task.Run lets its awaits resume on pool threads rather
			// than the caller's context, which this blocking Result wait would hold.
			return Task.Run(delegate()
			{
				return readWholeFileAsync(folder, fn).Result;
			}).Result;
		}

		static async Task<bool> writeWholeFileAsync(StorageFolder folder, string fn, MemoryStream ms)
		{
			try
			{
				using (var stream = await OpenStreamWriteAsync(folder, fn))
				{
					var data = ms.ToArray();

					await stream.WriteAsync(data, 0, data.Length);
					await stream.FlushAsync();

					return true;
				}
			}
			catch { }

			return false;
		}

		static bool writeWholeFile(StorageFolder folder, string fn, MemoryStream ms)
		{
			return Task.Run(delegate()
			{
				return writeWholeFileAsync(folder, fn, ms).Result;
			}).Result;
		}

		static async Task<bool> fileExistsAsync(StorageFolder folder, string fn)
		{
			try
			{
				using (var stream = await OpenStreamReadAsync(folder, fn))
				{
					// A file counts as existing when it can be opened for reading.
					if (stream == null)
						return false;

					await stream.FlushAsync();

					return true;
				}
			}
			catch { }

			return false;
		}

		static bool fileExists(StorageFolder folder, string fn)
		{
			return Task.Run(delegate()
			{
				return fileExistsAsync(folder, fn).Result;
			}).Result;
		}

		static async Task<bool> eraseFileAsync(StorageFolder folder, string fn)
		{
			try
			{
				// OpenIfExists returns a file whether or not one existed. So a missing name is
				// created, then deleted, and true is still returned.
				var file = await folder.CreateFileAsync(fn, CreationCollisionOption.OpenIfExists);
				await file.DeleteAsync(StorageDeleteOption.PermanentDelete);

				return true;
			}
			catch
			{

			}

			return false;
		}

		static bool eraseFile(StorageFolder folder, string fn)
		{
			return Task.Run(delegate()
			{
				return eraseFileAsync(folder, fn).Result;
			}).Result;
		}

		public static MemoryStream readContentFile(string fn)
		{
			// Tries the name at the package root and falls back to the Content subfolder, so
			// "a.png" is tried, then "Content/a.png".
			return readWholeFile(InstalledLocation, fn) ?? readWholeFile(InstalledLocation, "Content/" + fn);
		}
		public static MemoryStream readRoamingFile(string fn)
		{
			return readWholeFile(RoamingFolder, fn);
		}
		public static MemoryStream readLocalFile(string fn)
		{
			return readWholeFile(LocalFolder, fn);
		}

		public static void writeRoamingFile(string fn, MemoryStream ms)
		{
			writeWholeFile(RoamingFolder, fn, ms);
		}
		public static void writeLocalFile(string fn, MemoryStream ms)
		{
			writeWholeFile(LocalFolder, fn, ms);
		}

		public static bool eraseLocalFile(string fn)
		{
			return eraseFile(LocalFolder, fn);
		}
		public static bool eraseRoamingFile(string fn)
		{
			return eraseFile(RoamingFolder, fn);
		}

		public static bool roamingFileExists(string fn)
		{
			return fileExists(RoamingFolder, fn);
		}
		public static bool localFileExists(string fn)
		{
			return fileExists(LocalFolder, fn);
		}
		/// <summary>
		/// Checks only the package root, without the Content fallback that readContentFile uses.
		/// </summary>
		public static bool contentFileExists(string fn)
		{
			return fileExists(InstalledLocation, fn);
		}
	}
}
