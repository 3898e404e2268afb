/*
 * Merges all .txt files in folderDir into one .csv file from the context menu; an empty targetDir
 * becomes folderDir plus a slash, and an empty targetFileName becomes a fixed name.
 */
using UnityEngine;
using System.IO;

public class Concatermer : MonoBehaviour {

	public string folderDir;
	public string targetDir;
	public string targetFileName;

	[ContextMenu ("ConcateAllFile")]
	public void ConcateAllFile(){
		string[] t = Directory.GetFiles(("" + folderDir), "*.txt");
		for (int i = 0; i < t.Length; i++){
			Debug.Log(t[i]);
		}
		if (targetDir == null || string.IsNullOrEmpty(targetDir))
			targetDir = folderDir + "/";

		if (targetFileName == null || string.IsNullOrEmpty(targetFileName))
			targetFileName = "NewConcateFile";

		for (int i = 0; i < t.Length; i++){
			// AppendAllText keeps any earlier content of the output file.
			File.AppendAllText(targetDir + targetFileName + ".csv", File.ReadAllText(t[i]));
		}
	}
}
