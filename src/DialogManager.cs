/*
 * Shows a reusable popup. OpenDialog fills the title, body and button labels, picks the visible
 * buttons from the PopupType, stores the two callbacks and activates the object. The button
 * handlers and the Android back key then run the stored callback, then the matching virtual hook
 * for subclasses, and then hide the object. Each OpenDialog call overwrites the stored type and
 * callbacks, so only the latest call's callbacks run.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel contextLabel;
	public UIGrid buttonGrid;
	public GameObject confirmButton;
	public GameObject closeButton;
    public GameObject adCoinButton;

	public UISprite confirmButtonIcon;
	public UISprite confirmButtonCoinIcon;

	System.Action closeAction;
	System.Action confirmAction;

	PopupType popupType = PopupType.Size;


	protected virtual void _OnOpenDialog ()
	{

	}

	protected virtual void _OnCloseDialog ()
	{
		
	}

	protected virtual void _OnConfirmDialog ()
	{
		
	}

	protected void Awake ()
	{
	}

	public void OpenDialog (PopupType popupType, string titleStr = "", string contextStr = "", 
		System.Action confirmAction = null, System.Action closeAction = null, string confirmButtonName = "", bool isAdCoinButton = false)
	{
		if (null != titleLabel)
		{
			// titleStr and contextStr must not be null. Contains(string.Empty) is true for every
			// non-null string, so an assigned label takes the passed text, including the empty
			// default.
			if (titleStr.Contains(string.Empty))
				titleLabel.text = titleStr;
		}

		if (null != contextLabel)
		{
			if (contextStr.Contains(string.Empty))
				contextLabel.text = contextStr;
		}

		if (confirmButton != null && closeButton != null)
		{
            // With isAdCoinButton set, the ad-coin button shows UI_FreeCoinDesc filled with
            // adRewardCoin formatted with grouping, so 1500 shows as "1,500". The confirm button
            // then shows its coin icon.
            if (isAdCoinButton)
            {
                adCoinButton.SetActive(true);
                confirmButtonIcon.gameObject.SetActive(false);
                confirmButtonCoinIcon.gameObject.SetActive(true);
                adCoinButton.GetComponentInChildren<UILabel>().text = string.Format(StringDatabase.GetString("UI_FreeCoinDesc"), GameDataManager.GetInstance().adRewardCoin.ToString("#,##0"));
            }
            else
            {
                confirmButtonIcon.gameObject.SetActive(true);
                confirmButtonCoinIcon.gameObject.SetActive(false);
                adCoinButton.SetActive(false);
            }

            // An empty confirmButtonName falls back to the localized UI_DialogBox_Confirm text.
            if (confirmButtonName != string.Empty)
            {
                confirmButton.GetComponentInChildren<UILabel>().text = confirmButtonName;
            }
            else
            {
            	confirmButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Confirm");
            }


			closeButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Cancel");

			// Only MB_OKCancle shows the close button; MB_OK and every other type show the confirm
			// button alone.
			if (PopupType.MB_OK == popupType)
			{
				confirmButton.SetActive(true);
				closeButton.SetActive(false);
			}
			else if (PopupType.MB_OKCancle == popupType)
			{
				confirmButton.SetActive(true);
				closeButton.SetActive(true);
			}
			else
			{
				confirmButton.SetActive(true);
				closeButton.SetActive(false);
			}

			buttonGrid.Reposition();
		}

		this.popupType = popupType;
		this.closeAction = closeAction;
		this.confirmAction = confirmAction;

		this.gameObject.SetActive(true);

		UIHelper.ResetForwardTweener(gameObject, true, true);

		_OnOpenDialog();
	}

	/// <summary>
	/// The close callback runs before the subclass hook, and the object is hidden last. If the
	/// callback reopens this dialog, that final step hides it again.
	/// </summary>
	public void OnCloseDialog()
	{
		if (null != closeAction)
			closeAction();
		
		_OnCloseDialog();

		this.gameObject.SetActive(false);
	}
	
	public void OnConfirmDialog()
	{
		if(null != confirmAction)
			confirmAction();

		_OnConfirmDialog();

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The back key maps to the visible button. MB_OKCancle cancels. MB_OK confirms when a confirm
	/// callback is stored and closes otherwise. Any other type closes. Each path plays the back
	/// sound first.
	/// </summary>
	public void AndroidBackKey()
	{
		if (PopupType.MB_OKCancle == popupType)
		{
			SoundManager.Instance.PlaySFX("sys_back_button");

			OnCloseDialog();
		}
		else if (PopupType.MB_OK == popupType)
		{
			SoundManager.Instance.PlaySFX("sys_back_button");

			if (null != confirmAction)
			{
				OnConfirmDialog();
			}
			else
			{
				OnCloseDialog();
			}
		}
		else
		{
			SoundManager.Instance.PlaySFX("sys_back_button");

			OnCloseDialog();
		}
	}



    /// <summary>
    /// Asks InGameManager for the ad coin reward and hides the dialog without running either stored
    /// callback or hook.
    /// </summary>
    public void OnRewardCoinAd()
    {
        InGameManager.instance.OnRewardADCoin();

        this.gameObject.SetActive(false);
    }
}
