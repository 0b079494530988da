/*
 * Provides recursive directory operations: text replacement inside files chosen by extension,
 * renaming of files and folders by substring, and directory copying. Each public method throws
 * DirectoryNotFoundException when its starting directory is absent. Each one finishes the files of
 * the current folder before recursing into subfolders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	public static class DirectoryTools
	{
		private static List<string> TextExtensions = new List<string>{
			LN.H(9715),
			LN.H(9720),
			LN.H(9725),
			LN.H(9732),
			LN.H(9739),
			LN.H(9748),
			LN.H(9761),
			LN.H(9774),
			LN.H(9783),
			LN.H(9790)
		};

		/// <summary>
		/// Every matching file is read whole and written back, even when oldText does not occur in
		/// it.
		/// </summary>
		public static void ReplaceInFiles(string directory, string oldText, string newText)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(directory);
			if (!directoryInfo.Exists)
			{
				throw new DirectoryNotFoundException(LN.H(9483) + directory);
			}

			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				if (IsTextFile(fileInfo.Name))
				{
					string text = File.ReadAllText(fileInfo.FullName);
					text = text.Replace(oldText, newText);
					File.WriteAllText(fileInfo.FullName, text);
				}
			}

			foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
			{
				ReplaceInFiles(directoryInfo2.FullName, oldText, newText);
			}
		}

		/// <summary>
		/// Matching uses Contains, not equality, and ignores case, so an extension matches any list
		/// entry that appears anywhere inside it.
		/// </summary>
		public static bool IsTextFile(string fileName)
		{
			var data = Path.GetExtension(fileName);
			return data != null
				&& TextExtensions.Any(j => data.ToUpper().Contains(j.ToUpper()));
		}

		/// <summary>
		/// Files are renamed first. Then each subfolder is renamed before recursing, and every
		/// occurrence of oldText in a name is replaced.
		/// </summary>
		public static void RenameAll(string directory, string oldText, string newText)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(directory);
			if (!directoryInfo.Exists)
			{
				throw new DirectoryNotFoundException(LN.H(9483) + directory);
			}

			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				if (fileInfo.Name.Contains(oldText))
				{
					fileInfo.MoveTo(Path.Combine(fileInfo.DirectoryName, fileInfo.Name.Replace(oldText, newText)));
				}
			}

			foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
			{
				if (directoryInfo2.Name.Contains(oldText))
				{
					string destDirName = Path.Combine(directoryInfo2.Parent.FullName, directoryInfo2.Name.Replace(oldText, newText));
					// MoveTo updates directoryInfo2 to the new path, so the recursive call below
					// enters the renamed folder.
					directoryInfo2.MoveTo(destDirName);
				}

				RenameAll(directoryInfo2.FullName, oldText, newText);
			}
		}

		public static void CopyDirectory(string sourceDirectory, string destinationDirectory, bool recursive)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(sourceDirectory);
			if (!directoryInfo.Exists)
			{
				throw new DirectoryNotFoundException(LN.H(9590) + sourceDirectory);
			}

			// The subfolder list is taken before the destination is created, so a destination
			// created inside the source is never copied into itself.
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			if (!Directory.Exists(destinationDirectory))
			{
				Directory.CreateDirectory(destinationDirectory);
			}

			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				string destPath = Path.Combine(destinationDirectory, fileInfo.Name);
				// Overwrite is false, so copying onto an existing file throws and stops the copy
				// partway.
				FileInfo fileInfo2 = fileInfo.CopyTo(destPath, false);
			}

			if (recursive)
			{
				foreach (DirectoryInfo directoryInfo2 in directories)
				{
					// Two fixed folder names are skipped at every level of the recursion.
					if (directoryInfo2.Name != LN.H(9701) && directoryInfo2.Name != LN.H(9708))
					{
						string destDirName = Path.Combine(destinationDirectory, directoryInfo2.Name);
						CopyDirectory(directoryInfo2.FullName, destDirName, true);
					}
				}
			}
		}
    }
}
