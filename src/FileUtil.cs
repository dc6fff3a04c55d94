/*
 * Copies files and whole directory trees on disk. CopyFileOrFolder sends a single file to CopyFile
 * and a directory to CopyFolder. CopyFolder creates the target directory if needed, copies that
 * level's files through CopyFile, then recurses into each subdirectory. Existing target files are
 * overwritten.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class FileUtil
{
    public FileUtil()
	{
	}

	public static void CopyFolder(string srcPath, string tarPath)
	{
		if (!Directory.Exists(tarPath)) {
			Directory.CreateDirectory (tarPath);
		}

		CopyFile (srcPath, tarPath);

		foreach (string str in Directory.GetDirectories (srcPath)) {
			// Cuts the source prefix and its separator from the child's path. For example, source
			// "a" and child "a/b" give "b", which is appended to tarPath.
			string tarChildFolderPath = tarPath + "/" + str.Substring (srcPath.Length + 1);
			CopyFolder (str, tarChildFolderPath);
		}
	}

	public static void CopyFile(string srcPath, string tarPath)
	{
		ArrayList filePathArr = new ArrayList ();
		if (File.Exists (srcPath)) {
			filePathArr.Add (srcPath);
		} else if (Directory.Exists (srcPath)) {
			foreach(string str in Directory.GetFiles (srcPath)) {
				filePathArr.Add (str);
			}
		}

		Dictionary<string, string> path = new Dictionary<string, string>();
		// Targets are built only when tarPath is an existing directory. Otherwise the map stays
		// empty and nothing is copied, so a single-file copy needs a directory as its target.
		if (Directory.Exists (tarPath)) {
			foreach(string str in filePathArr) {
				// The target name is the file's name, after the platform's last separator.
				path [str] = tarPath + "/" + Path.GetFileName (str);
			}
		}

		foreach(var pair in path) {
			if (File.Exists (pair.Value)) {
				File.Copy (pair.Key, pair.Value, true);
			} else {
				File.Copy (pair.Key, pair.Value);
			}
		}
	}

	public static void CopyFileOrFolder(string srcPath, string tarPath)
	{
		if (File.Exists (srcPath)) {
			CopyFile (srcPath, tarPath);
		} else if (Directory.Exists (srcPath)) {
			CopyFolder (srcPath, tarPath);
		}
	}
}
