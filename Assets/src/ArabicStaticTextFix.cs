/*
 * Reshapes the attached Text's content once, at Start, for Arabic display.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

[RequireComponent(typeof(Text))]
public class ArabicStaticTextFix : MonoBehaviour
{
	void Start()
	{
		Text myText = GetComponent<Text>();
		myText.text = ArabicFixer.Fix(myText.text);
	}
}
