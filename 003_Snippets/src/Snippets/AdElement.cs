/*
 * Describes one advert (the game it promotes, its image path and two links) and loads its image
 * into a texture on demand. The image is looked up first in the built-in ads content folder by
 * file name alone, then as a local file, then as a roaming file. The same order decides both
 * whether the image is available and which stream is read.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Snippets
{
    [System.Diagnostics.DebuggerDisplay("{gameID} {gameLink}")]
	public class AdElement
	{
		/// <summary>
		/// Stays minus one until set. OwnAds compares it with the running game's ID and with the
		/// clicked list.
		/// </summary>
		public int gameID = -1;
		public string mediaFile = "";
		public string gameLink1 = "";
		public string gameLink2 = "";

		// Gets filename of image add, if it's located on builtInAds directory
		// e.g.: uses only the file name with .png extension from URL
		// --------------------------------------------------------------------
		public string mediaFileOnContent
		{
			get
			{
				string storedImage = mediaFile;

				// Keeps only the text after the last slash, so "ads/img/banner.png" maps to
				// "Content/builtInAds/banner.png"; a name without a slash is used whole.
				int idx = storedImage.LastIndexOf('/');
				if (idx != -1)
				{
					storedImage = storedImage.Substring(idx + 1);
				}

				return String.Format("Content/builtInAds/{0}", storedImage);
			}
		}

		public Texture2D tex = null;
		bool loadingImage = false;
		
		public bool loadImage()
		{
			if (loadingImage)
			{
				return false;
			}

			if (FileIO.contentFileExists(mediaFileOnContent))
			{
				return loadImage(mediaFileOnContent);
			}
			else if (FileIO.localFileExists(mediaFile))
			{
				return loadImage(mediaFile);
			}
			else if (FileIO.roamingFileExists(mediaFile))
			{
				return loadImage(mediaFile);
			}

			return false;
		}

		// --------------------------------------------------------------------------
		bool loadImage(string fn)
		{
			Stream s;
			// The "Content/" prefix marks a built-in path; any other path is tried in local
			// storage first and then in roaming storage.
			if (fn.StartsWith("Content/"))
			{
				s = FileIO.readContentFile(fn);
			}
			else
			{
				s = FileIO.readLocalFile(fn);
				if (s == null)
				{
					s = FileIO.readRoamingFile(fn);
				}
			}
			if (s == null)
			{
				return false;
			}

			// The old texture is disposed only once a new stream has been found, so a failed
			// lookup keeps the current image.
			unloadImage();
			tex = Tools.safeLoadFromStream(s);

			return true;
		}
		// --------------------------------------------------------------------
		public void unloadImage()
		{
			if (tex != null)
			{
				tex.Dispose();
				tex = null;
			}
		}
		// --------------------------------------------------------------------
		public bool isTextureFileAvailable()
		{
			if (FileIO.contentFileExists(mediaFileOnContent))
			{
				return true;
			}

			if (FileIO.localFileExists(mediaFile))
			{
				return true;
			}

			if (FileIO.roamingFileExists(mediaFile))
			{
				return true;
			}

			return false;
		}
	}
}
