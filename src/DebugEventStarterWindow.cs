/*
 * Debug window that registers itself with UnityUiRoot on spawn. It triggers the event whose id is
 * typed in its input field, either directly or after checking the event's conditions.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugEventStarterWindow : UiBaseWindow
{
    public InputField eventIdText;

    public string EventId { get { return eventIdText.text; } }

    public override void OnSpawn()
    {
        base.OnSpawn();
        UnityUiRoot.Instance.DebugEventStarterWindow = this;
    }

    public void TriggerEvent()
    {
        GlobalManager.Instance.events.TriggerEvent(EventId, null, -1);
    }

    public void TriggerEventWithConditionsCheck()
    {
        GlobalManager.Instance.events.TriggerEventWithConditions(EventId, -1);
    }
}
