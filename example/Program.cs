/*
 * Stands in for the host: it creates the plug-in object, then builds a ship, a player steering it
 * and a HUD, and feeds each command-line word to the ship. After every word it runs one physics
 * pass and one HUD update. It then prints the speed setting, the ship's forces and the state of
 * the last two children under the HUD root.
 */
using System;
using System.Runtime.CompilerServices;
using SpeedBoat;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays the host's part: loads the plug-in as the loader does, then drives one ship with the words given.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        new GameObject("BepInEx").AddComponent<SpeedBoatPlugin>();
        Run(args);
    }

    // Compiled only once the plug-in has patched the game.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Run(string[] args)
    {
        Ship ship = new GameObject("Ship").AddComponent<Ship>();
        Player player = new GameObject("Player").AddComponent<Player>();
        player.m_controlledShip = ship;
        Hud hud = new GameObject("Hud").AddComponent<Hud>();

        foreach (string word in args)
        {
            if (word == "forward")
            {
                ship.RPC_Forward();
            }
            else if (word == "backward")
            {
                ship.RPC_Backward();
            }
            else if (word == "disable")
            {
                // Turning the ship off and on sends OnDisable to the ship and its components
                // without destroying anything.
                ship.gameObject.SetActive(false);
                ship.gameObject.SetActive(true);
            }
            // These two steps run for every word, including words that match no command, so an
            // unknown word just reprints the current state.
            ship.CustomFixedUpdate();
            hud.UpdateShipHud(player, 0.02f);

            Transform root = hud.m_shipHudRoot.transform;
            // The last two children are whatever was parented under the ship HUD root most
            // recently, after the three that Hud.Awake creates.
            Console.WriteLine(
                $"{word,-8} {ship.GetSpeedSetting(),-4} force {ship.m_force,-5} sail {ship.m_sailForceFactor} " +
                $"backward {ship.m_backwardForce}  {Badge(root.GetChild(root.childCount - 2))}  " +
                Badge(root.GetChild(root.childCount - 1)));
        }
    }

    private static string Badge(Transform badge)
    {
        // Each badge is expected to carry a text component, on itself or below it, even while
        // hidden.
        TMP_Text text = badge.GetComponentInChildren<TMP_Text>(true);
        string shown = badge.gameObject.activeSelf ? "shown" : "hidden";
        return $"\"{text.text}\" {shown} at ({badge.position.x}, {badge.position.y})";
    }
}
