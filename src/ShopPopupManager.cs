using UnityEngine;

public class ShopPopupManager : MonoBehaviour
{
	public GameObject noAdItemObject;

	/// <summary>
	/// 광고 제거 상품은 구매한 뒤에는 숨긴다.
	/// </summary>
	public void UpdateNoAdItemObject()
	{
		noAdItemObject.SetActive(!UserInfoManager.GetInstance().isNoAdPurchased);
	}
}
