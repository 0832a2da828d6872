/*
 * Drives the shared scene from Scene and prints its state to the console. Seeding
 * UnityEngine.Random with 1 fixes the draws that EventManager makes for NGO random events. After
 * each ten-day run, Print writes the day, the player's GDP, each country relation, the
 * notification count and the text of every child under the NGO main window.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the scene: a new game, forty game days with the NGO window open, then an event started
/// from the debug window and the buildings menu.
/// </summary>
public static class Program
{
    public static void Main()
    {
        UnityEngine.Random.InitState(1);
        Scene scene = Scene.Play();
        // Show creates one view per organization under the window, which Print reads back. It also
        // subscribes the window so that each organization's ReloadView runs on state changes
        // during the runs.
        UnityUiRoot.Instance.NgoMainWindow.Show();

        for (int i = 0; i < 4; i++)
        {
            Scene.RunDays(10);
            Print(scene);
        }

        DebugEventStarterWindow debugWindow = UnityUiRoot.Instance.DebugEventStarterWindow;
        debugWindow.eventIdText.text = "NGO_THANKS";
        Console.WriteLine("Debug window starts {0}", debugWindow.EventId);
        debugWindow.TriggerEvent();
        Scene.RunDays(1);
        Print(scene);

        scene.Buildings.SpawnMenu();
        Transform menu = UnityUiRoot.Instance.BuildingInProvinceCircularMenu.transform;
        for (int i = 0; i < menu.childCount; i++)
        {
            Transform entry = menu.GetChild(i);
            Console.WriteLine("Building menu entry {0} at {1}", entry.GetComponent<Text>().text, entry.localPosition);
        }
        Console.WriteLine("Random map colour: {0}", RandomColors.Instance.SetRandomColor(new Color(0, 0, 0)));
    }

    private static void Print(Scene scene)
    {
        GlobalPlayer player = scene.Player;
        Console.WriteLine("Day {0}: GDP {1}, relations {2}, notifications {3}", GlobalManager.Instance.timer.CurrTime, player.Economy.Money.Gdp,
            string.Join(", ", player.Relations.Select(relation => relation.Key + " " + relation.Value)), GlobalManager.Instance.notificationCenter.Notifications.Count);
        Transform window = UnityUiRoot.Instance.NgoMainWindow.transform;
        for (int i = 0; i < window.childCount; i++)
        {
            Console.WriteLine("  {0}", window.GetChild(i).GetComponent<Text>().text);
        }
    }
}
