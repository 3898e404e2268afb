/*
 * Reads CSV data for a database subclass. Awake loads the Resources text asset named by
 * filenameDatabase and then each bundle named in bundles, passing every row's columns to
 * ReadDatabaseColumn. PostDatabaseRead runs after each file, and once more after all bundles.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Database : MonoBehaviour
{
	public bool debugMode;
	
	protected abstract List<string> bundles { get; }
	protected abstract string filenameDatabase { get; }
	
	protected virtual void Awake()
	{
		ReadDatabase(Resources.Load(filenameDatabase) as TextAsset);
		ReadBundles();
	}
	
	public virtual void ReadDatabase(TextAsset csv, string bundleName = "")
	{
		string[] csvRows = CSVHelper.SplitCsvToRows(csv);
		// The header row is skipped only for the main file, where bundleName is empty; bundle
		// files are read from their first row.
		for (int i = string.IsNullOrEmpty(bundleName) ? 1 : 0; i < csvRows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(csvRows[i]);
			ReadDatabaseColumn(cols, bundleName);
		}
		PostDatabaseRead();
	}
	
	protected void ReadBundles()
	{
		if (debugMode)
		{
			Debug.Log(GetType() + ":ReadBundles():" + bundles.Count);
		}
		if (bundles.Count > 0)
		{
			foreach(string bundleName in bundles)
			{
				ReadBundle(bundleName);
			}
			// Called once more after every bundle is read, in addition to the calls inside each
			// ReadDatabase.
			PostDatabaseRead();
		}
	}
	
	public virtual void ReadBundle(string bundleName)
	{
		var assetBundle = AssetBundleManager.LoadTextAsset(bundleName, filenameDatabase);
		ReadDatabase(assetBundle, bundleName);
	}
	
	protected abstract void ReadDatabaseColumn(string[] cols, string bundleName = "");
	protected virtual void PostDatabaseRead() {}
}
