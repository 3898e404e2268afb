// Stands in for I2 Localization's Localize component: it shows the translation of its Term, in the
// current language, on the label of its object (an NGUI UILabel or a tk2dTextMesh) when it is
// enabled and when the language changes. An empty term, or a term with no translation, leaves the
// label as it is.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term = string.Empty;

		void OnEnable()
		{
			OnLocalize();
		}

		public void SetTerm(string primary)
		{
			Term = primary ?? string.Empty;
			OnLocalize();
		}

		public void OnLocalize()
		{
			if (!enabled || string.IsNullOrEmpty(Term))
				return;
			string translation = LocalizationManager.GetTermTranslation(Term);
			if (translation == null)
				return;
			UILabel[] labels = GetComponents<UILabel>();
			if (labels.Length > 0)
			{
				labels[0].text = translation;
				return;
			}
			tk2dTextMesh[] meshes = GetComponents<tk2dTextMesh>();
			if (meshes.Length > 0)
				meshes[0].text = translation;
		}
	}
}
