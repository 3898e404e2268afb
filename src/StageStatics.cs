/*
 * Editor tool that simulates the patterns a stage would lay out for level and counts how often
 * each element, monster and loot would appear, then prints the totals. It cycles through the
 * stage's pattern list and picks a file for each pattern. It reads that file's CSV rows into
 * counts through SetElement and adds the pattern's length, stopping once the total reaches ten
 * times the stage's endDistance. Results vary between runs because file, monster and loot choices
 * are random.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Globalization;

public class StageStatics: MonoBehaviour
{

    public Vector3 level;
	private Dictionary<string, int> dic=new Dictionary<string, int>();  
	
	[ContextMenu("Statics")]
	public void Statics() {
        print("Start statics.");
		
		// Counts start from zero on every run.
		dic.Clear();


        Stage stage = StageDatabase.GetStage(level);
		float endDis = 0;
		string[] pattens = stage.patterns;
		if (pattens == null || pattens.Length < 1) {
			Debug.LogError("Patten for level " + level + " is null.");
			return;
		}
		int index = 0;
		float cycleStartDis = 0;

		while (endDis < stage.endDistance * 10) {
			// After each full pass through the list, the loop stops with an error if that pass
			// added no distance, so a list of unusable patterns cannot loop forever.
			if (index > 0 && index % pattens.Length == 0) {
				if (endDis <= cycleStartDis) {
					Debug.LogError("Patterns for level " + level + " add no distance.");
					break;
				}
				cycleStartDis = endDis;
			}
			string p = pattens[index++ % pattens.Length];
			string assetFolder;
			// The pattern's first letter selects the asset folder. Unknown letters add no
			// distance, and a full pass that adds none ends the loop.
			switch (p[0]) {
			case 'S':
				assetFolder = stage.S;
				break;
			case 'P':
				assetFolder = stage.P;
				break;
			case 'K':
				assetFolder = stage.K;
				break;
			case 'R':
				assetFolder = stage.R;
				break;
			case 'A':
				assetFolder = stage.A;
				break;
			default:
				assetFolder = null;
				break;
			}
			if (assetFolder != null) {
				string[] files= assetFolder.Split(new char[]{'|'});
				string file = String.Empty;
				// Each file in turn is taken with a 25% chance, and the last file is the fallback.
				// With three files, the odds are 25%, 18.75% and 56.25%.
				for (int i = 0; i < files.Length; i++) {
					file = files[i];
					if (UnityEngine.Random.Range (0f, 1f) < 0.25f)
					break;
				}
					
				string s = "Pattern/"+file;

				TextAsset tp = AssetBundleManager.LoadPatternTextAsset(file, true);
				if (tp == null)
				{
					Debug.LogError("Cannot find pattern " + s);
					// A missing file also adds no distance; a full pass that adds none ends the
					// loop.
					continue;
				}
				

				string[] rows = CSVHelper.SplitCsvToRows(tp as TextAsset, true, false);
				// Row 0 is skipped and element rows run up to rows.Length-3; row rows.Length-2
				// holds the pattern length in its second column. With 10 rows, rows 1 to 7 are
				// elements and row 8 gives the length.
				int rc = rows.Length-2;
				for(int i = 1; i < rc; i++)
				{
					string[] data = CSVHelper.SplitCsvRow(rows[i]);

					if (data == null) continue;

					string type = data[0];
					// Each row needs at least twelve columns; column 11 marks monster rows.
					string dropItem = data[11];
					dropItem = dropItem.Trim();
					GameObject body = null;
					if (dropItem == "Monsters")
					{
						//follow protocol monster name = monster_type
						string[] ifo = type.Split(new char[] { '_' });
						// A monster name needs three underscore-separated parts. The third part
						// picks one of the stage's monster lists (L, A, F, B or R), and any other
						// value is counted as a monster name itself.
						if (ifo.Length != 3)
						{
							Debug.LogError("Incorect pattern monster: \"" + type + "\" in pattern: \"" + file + "\"");
						}
						else
						{
							type = ifo[2];
							string[] afo;
							string monster = null;
							switch (type)
							{
							case "L":
								afo = stage.monsters;
								break;
							case "A":
								afo = stage.monstersAir;
								break;
							case "F":
								afo = stage.monstersFloat;
								break;
							case "B":
								afo = stage.monstersBig;
								break;
							case "R":
								afo = stage.monstersRun;
								break;
							default:
								monster = type;
								afo = null;
								break;
							}
							if (afo != null)
								monster = afo[UnityEngine.Random.Range(0, afo.Length)];

							if (monster != null)
							{
								SetElement(monster);
								// Each counted monster also counts one random loot, with
								// probability dropRate.
								if (UnityEngine.Random.value < stage.dropRate)
                                {
                                    SetElement(stage.loots[UnityEngine.Random.Range(0, stage.loots.Length)].ToString());
                                }
							}
						}
					}
					else
					{
						if (type.Contains("Bridge")){
							// if it is bridge
							continue;
						}

						if (dropItem == null || dropItem.Length<1) {
							SetElement(type);
						}
						else {
							SetElement(type);
						}
					}
				}
				string[] a = CSVHelper.SplitCsvRow(rows[rows.Length-2]);
				
				float endf = float.Parse(a[1], CultureInfo.InvariantCulture);
				endDis += endf;

			}
		}

		foreach(var k in dic.Keys){
			print("@@@ "+k+"  "+dic[k]);
		}
	}
	
	/// <summary>
	/// Adds one to the count for name, starting it at 1 the first time the name is seen.
	/// </summary>
	public void SetElement(string name){
		if (dic.ContainsKey(name)){
			dic[name]=dic[name]+1;
		}
		else{
			dic.Add(name,1);
		}
	}
}
