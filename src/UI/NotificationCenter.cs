using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the notifications pushed during the game, newest last, for the notification list.
/// </summary>
public class NotificationCenter
{
    public List<HintNotification> Notifications { get; } = new List<HintNotification>();

    public void PushNotification(HintNotification notification)
    {
        Notifications.Add(notification);
    }
}

public class HintNotification
{
    public HintNotification(string titleKey, string text, Sprite icon)
    {
        TitleKey = titleKey;
        Text = text;
        Icon = icon;
    }

    public string TitleKey { get; private set; }
    public string Text { get; private set; }
    public Sprite Icon { get; private set; }
}
