/*
 * Plays the base scale and colour animation, then shows the localized "Perfect" text; a combo of 2
 * or more appends it, for example 5 gives "Perfect x5".
 */
using ArabicSupport;
using UnityEngine;

public class PerfectHint : ScaleAndColorAnim
{
	public void PlayAnim(Vector3 position, Quaternion rotation, int combo)
	{
		if (Facade.LogEnabled)
		{
			Debug.LogError(ArabicFixer.Fix(SimpleLocalization.Instance.GetTextFixArabic("Perfect")));
		}
		PlayAnim(position, rotation);

		if (combo < 2)
		{
			textMesh.text = ArabicFixer.Fix(SimpleLocalization.Instance.GetTextFixArabic("Perfect"));
		}
		else
		{
			textMesh.text = ArabicFixer.Fix(SimpleLocalization.Instance.GetTextFixArabic("Perfect")) + " x" + combo;
		}
	}

}
