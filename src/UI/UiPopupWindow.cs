/*
 * Writes the title and content texts, stores both answer actions and the hide flag, and shows the
 * window. Each button then goes through Answer. The stored actions stay until the next
 * ShowYesNoPopup replaces them, so pressing a button again calls the same action again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no question; each answer calls its action, when there is one.
/// </summary>
public class UiPopupWindow : UiBaseWindow
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text contentText;

    private Action onYes;
    private Action onNo;
    private bool hideOnAnswer;

    public void ShowYesNoPopup(Action onYes, Action onNo, string title, string text, UiPopupSetupManager.PopupType popupType, bool hideOnAnswer)
    {
        this.onYes = onYes;
        this.onNo = onNo;
        this.hideOnAnswer = hideOnAnswer;
        titleText.text = title;
        contentText.text = text;
        Show();
    }

    public void OnYesButton()
    {
        Answer(onYes);
    }

    public void OnNoButton()
    {
        Answer(onNo);
    }

    private void Answer(Action action)
    {
        // Hiding before the action runs lets the action open a new popup in this window and keep
        // it visible. In the other order, that new popup would be hidden at once.
        if (hideOnAnswer)
        {
            Hide();
        }
        if (action != null)
        {
            action();
        }
    }
}

public class UiPopupSetupManager
{
    public enum PopupType
    {
        taskRefuse
    }
}
