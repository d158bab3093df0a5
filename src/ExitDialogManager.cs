/*
 * Runs the same popup flow as DialogManager, plus a button that forwards to
 * InGameManager.OnClickMoreGame. OpenDialog sets the texts and visible buttons and stores the
 * callbacks. The button and back-key handlers run a stored callback, then a virtual hook, then
 * hide the object.
 */
using System;
using UnityEngine;

public class ExitDialogManager : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel contextLabel;
	public UIGrid buttonGrid;
	public GameObject confirmButton;
	public GameObject closeButton;
	public GameObject moreGameButton;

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
		System.Action confirmAction = null, System.Action closeAction = null)
	{
		if (null != titleLabel)
		{
			// titleStr and contextStr must be non-null. Contains(string.Empty) holds for any
			// non-null string, so an assigned label always takes the passed text.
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
			// The button labels are always the localized confirm and cancel defaults; there is no
			// per-call override.
			confirmButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Confirm");
			closeButton.GetComponentInChildren<UILabel>().text = StringDatabase.GetString("UI_DialogBox_Cancel");

			// Only MB_OKCancle shows the close button; every other type shows the confirm button
			// alone.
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
	/// MB_OKCancle closes. MB_OK confirms if a confirm callback is stored and closes otherwise. Any
	/// other type closes.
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
	/// Calls OnCloseDialog afterwards, so the stored close callback and the close hook also run.
	/// </summary>
	public void OnMoreGame()
	{
		InGameManager.instance.OnClickMoreGame();

		OnCloseDialog();
	}
}
