using UnityEngine;

public static class UIHelper
{
	/// <summary>
	/// Resets the object's tweeners to their beginning and plays them forward; includeChildren takes
	/// the children's too, includeInactive those on inactive children too.
	/// </summary>
	public static void ResetForwardTweener(GameObject obj, bool includeChildren, bool includeInactive)
	{
		foreach (UITweener tweener in obj.GetComponentsInChildren<UITweener>(includeInactive))
		{
			if (!includeChildren && tweener.gameObject != obj)
				continue;

			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}
}
