/*
 * On Russian systems, replaces the sibling Text with text_ru, turning each [enter] into a newline.
 */
using UnityEngine.UI;
using UnityEngine;

public class LocalizeText : MonoBehaviour {
	public string text_ru;

	void Awake () {
		if (Application.systemLanguage == SystemLanguage.Russian)
			GetComponent<Text> ().text = text_ru.Replace ("[enter]", "\n");
	}
}
