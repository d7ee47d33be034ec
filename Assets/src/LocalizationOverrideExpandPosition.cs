/*
 * Moves target to a position chosen by language, using the first matching overrideList entry or
 * defaultPosition otherwise. The able argument is never used.
 */
using UnityEngine;

public class LocalizationOverrideExpandPosition : LocalizationOverrideExpand {

	[System.Serializable]
	public struct Pairs {
		public SystemLanguage language;
		public Vector3 position;
	}
	/// <summary>
	/// When true, positions are set relative to the parent through localPosition; when false, they
	/// are world-space coordinates.
	/// </summary>
	public bool local = true;
	public Transform target;
	public Vector3 defaultPosition;
	public Pairs[] overrideList;
	public override void OnLanguageChange(SystemLanguage language, ILocalizationTextOverrideAble able)
	{
		if (overrideList != null)
		{
			foreach (var pair in overrideList)
			{
				if (pair.language == language)
				{
					if (local)
					{
						target.localPosition = pair.position;
					}
					else
					{
						target.position = pair.position;
					}
					return;
				}
			}
		}
		if (local)
		{
			target.localPosition = defaultPosition;
		}
		else
		{
			target.position = defaultPosition;
		}
	}
}
