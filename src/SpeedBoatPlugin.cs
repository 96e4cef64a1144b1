/*
 * Adds two speed levels above Full and a fast reverse by keeping a per-ship extra level beside the
 * game's own speed setting. Harmony prefixes on the ship's forward and backward RPCs step that
 * level through SpeedSteps and skip the stock handler when a step was taken. Around each
 * CustomFixedUpdate, the sail and backward forces are scaled from the level and the config
 * multipliers, then restored. A HUD postfix draws badges beside the rudder icons, and the level is
 * dropped when a ship is disabled.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SpeedBoat
{
    /// <summary>
    /// Extra ship speed controls: levels beyond Full selected with the stock
    /// forward key, and a fast reverse selected with the backward key.
    /// </summary>
    [BepInPlugin("com.seltavel.speedboat", "SpeedBoat", "0.1.0")]
    public class SpeedBoatPlugin : BaseUnityPlugin
    {
        private const float LabelFontSize = 18f;

        private static readonly Vector2 LabelOffset = new Vector2(4f, 0f);
        private static readonly Color LabelColor = new Color(1f, 0.85f, 0.4f);

        /// <summary>
        /// Bound in Awake before any patch is applied, so the patches can read Value without a null
        /// check.
        /// </summary>
        private static ConfigEntry<float> fullPlusOne;
        private static ConfigEntry<float> fullPlusTwo;
        private static ConfigEntry<float> fastReverse;
        private static ConfigEntry<float> rowForward;
        private static ConfigEntry<float> rowBackward;

        /// <summary>
        /// Extra level per ship: 1 or 2 above Full, -1 for fast reverse, 0 or absent for none.
        /// </summary>
        private static readonly Dictionary<Ship, int> Extras = new Dictionary<Ship, int>();

        /// <summary>
        /// Created once on the first HUD update and then reused for every ship.
        /// </summary>
        private static TMP_Text sailLabel;
        private static TMP_Text reverseLabel;
        /// <summary>
        /// Shared buffer for GetWorldCorners, so positioning a label allocates no array.
        /// </summary>
        private static readonly Vector3[] Corners = new Vector3[4];

        private void Awake()
        {
            fullPlusOne = Multiplier(
                "FullPlusOne", 2f,
                "Sail force at the first speed above Full, as a multiple of Full.");
            fullPlusTwo = Multiplier(
                "FullPlusTwo", 3f,
                "Sail force at the second speed above Full, as a multiple of Full.");
            fastReverse = Multiplier(
                "FastReverse", 2f,
                "Rowing force in fast reverse, as a multiple of reverse.");
            rowForward = Multiplier(
                "RowForward", 1f,
                "Rowing force going forward, as a multiple of the game's.");
            rowBackward = Multiplier(
                "RowBackward", 1f,
                "Rowing force in reverse, as a multiple of the game's.");

            // Applies only the patch methods declared on this class.
            new Harmony("com.seltavel.speedboat").PatchAll(typeof(SpeedBoatPlugin));
        }

        private ConfigEntry<float> Multiplier(string key, float value, string description)
        {
            // Stored under section "Speed"; the acceptable range limits each multiplier to 0.1
            // through 10.
            return Config.Bind(
                "Speed",
                key,
                value,
                new ConfigDescription(description, new AcceptableValueRange<float>(0.1f, 10f)));
        }

        private static Setting SettingOf(Ship ship)
        {
            return ship.GetSpeedSetting();
        }

        private static int ExtraOf(Ship ship)
        {
            // A ship with no entry yields 0; Settle then clears a level its current setting no
            // longer allows, e.g. +2 after the stock control drops to Half.
            Extras.TryGetValue(ship, out int extra);
            return SpeedSteps.Settle(SettingOf(ship), extra);
        }

        // Forward and backward pressed before the game handles them.
        [HarmonyPrefix]
        [HarmonyPatch(typeof(Ship), "RPC_Forward")]
        static bool BeforeForward(Ship __instance)
        {
            int extra = ExtraOf(__instance);
            // In Full the press is always taken, so at +2 a further press changes nothing and the
            // stock forward never runs.
            bool handled = SpeedSteps.Forward(SettingOf(__instance), ref extra);
            Extras[__instance] = extra;
            // Returning false makes Harmony skip the stock RPC, so the game's setting is left
            // unchanged when a level changed.
            return !handled;
        }

        [HarmonyPrefix]
        [HarmonyPatch(typeof(Ship), "RPC_Backward")]
        static bool BeforeBackward(Ship __instance)
        {
            int extra = ExtraOf(__instance);
            // In Back every backward press is taken and sets fast reverse, so the stock backward
            // handler never runs there.
            bool handled = SpeedSteps.Backward(SettingOf(__instance), ref extra);
            Extras[__instance] = extra;
            return !handled;
        }

        private struct Forces
        {
            public float Sail;
            public float Backward;
        }

        // The stock pass reads these two fields, so they are scaled before it
        // and restored after it.
        [HarmonyPrefix]
        [HarmonyPatch(typeof(Ship), "CustomFixedUpdate")]
        static void BeforeMove(Ship __instance, out Forces __state)
        {
            __state = new Forces
            {
                Sail = __instance.m_sailForceFactor,
                Backward = __instance.m_backwardForce
            };

            // Writing the settled value back clears stale levels even when no key is pressed.
            int extra = ExtraOf(__instance);
            Extras[__instance] = extra;

            if (extra == 1)
            {
                // With the default FullPlusOne of 2, the sail factor is doubled for this pass
                // only.
                __instance.m_sailForceFactor *= fullPlusOne.Value;
            }
            else if (extra == 2)
            {
                __instance.m_sailForceFactor *= fullPlusTwo.Value;
            }

            Setting setting = SettingOf(__instance);
            // The same backward-force field is scaled in Slow by RowForward and in Back by
            // RowBackward.
            if (setting == Setting.Slow)
            {
                __instance.m_backwardForce *= rowForward.Value;
            }
            else if (setting == Setting.Back)
            {
                // With defaults, fast reverse gives 1 × 2, doubling the backward force; normal
                // reverse gives 1 × 1.
                __instance.m_backwardForce *=
                    rowBackward.Value * (extra < 0 ? fastReverse.Value : 1f);
            }
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(Ship), "CustomFixedUpdate")]
        static void AfterMove(Ship __instance, Forces __state)
        {
            // Restoring the saved values keeps the multipliers from compounding on every fixed
            // update.
            __instance.m_sailForceFactor = __state.Sail;
            __instance.m_backwardForce = __state.Backward;
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(Ship), "OnDisable")]
        static void Forget(Ship __instance)
        {
            // Disabling a ship removes its level, so re-enabling it starts at no extra speed.
            Extras.Remove(__instance);
        }

        // Badges beside the rudder icons for the current extra speed.
        [HarmonyPostfix]
        [HarmonyPatch(typeof(Hud), "UpdateShipHud")]
        static void ShowLevel(Hud __instance, Player player)
        {
            Ship ship = player.GetControlledShip();
            // With no controlled ship the level is 0, so both badges are hidden.
            int extra = ship != null ? ExtraOf(ship) : 0;

            if (sailLabel == null)
            {
                sailLabel = CreateLabel(__instance);
                reverseLabel = CreateLabel(__instance);
            }

            // The sail badge reads "+1" or "+2"; the reverse badge reads "fast".
            SetLabel(sailLabel, __instance.m_rudderFastForward, extra > 0 ? SpeedSteps.Label(extra) : "");
            SetLabel(reverseLabel, __instance.m_rudderBackward, extra < 0 ? SpeedSteps.Label(extra) : "");
        }

        private static void SetLabel(TMP_Text label, GameObject icon, string text)
        {
            if (label == null || icon == null)
            {
                return;
            }

            // A badge is hidden when it has no text or when its rudder icon is inactive.
            bool show = text.Length > 0 && icon.activeInHierarchy;
            if (label.gameObject.activeSelf != show)
            {
                label.gameObject.SetActive(show);
            }

            if (!show)
            {
                return;
            }

            // Text is assigned only on change, which avoids needless text updates each frame.
            if (label.text != text)
            {
                label.text = text;
            }

            // Beside the icon, just past its right edge at its vertical centre.
            RectTransform iconRect = (RectTransform)icon.transform;
            iconRect.GetWorldCorners(Corners);
            // Taking the largest x of all four corners still finds the right edge if the icon is
            // rotated or flipped.
            float right = Mathf.Max(
                Mathf.Max(Corners[0].x, Corners[1].x),
                Mathf.Max(Corners[2].x, Corners[3].x));
            float middle = (Corners[0].y + Corners[1].y + Corners[2].y + Corners[3].y) / 4f;

            RectTransform rect = label.rectTransform;
            rect.position = new Vector3(right, middle, rect.position.z);
            // The offset is applied after the world position, nudging the badge 4 units right of
            // the edge.
            rect.anchoredPosition += LabelOffset;
        }

        private static TMP_Text CreateLabel(Hud hud)
        {
            GameObject obj = new GameObject("SpeedBoatLabel", typeof(RectTransform));
            // Starts inactive; SetLabel shows it only when there is text to display.
            obj.SetActive(false);

            RectTransform rect = (RectTransform)obj.transform;
            // Passing false keeps local values, so the anchors set next position it in the ship
            // HUD.
            rect.SetParent(hud.m_shipHudRoot.transform, false);
            Vector2 middle = new Vector2(0.5f, 0.5f);
            rect.anchorMax = middle;
            rect.anchorMin = middle;
            // A left-middle pivot makes the text grow rightward from the icon's edge.
            rect.pivot = new Vector2(0f, 0.5f);
            rect.rotation = Quaternion.identity;
            rect.sizeDelta = new Vector2(60f, 30f);

            TextMeshProUGUI text = obj.AddComponent<TextMeshProUGUI>();
            // Searching inactive children too lets a font be borrowed while the HUD is hidden.
            TMP_Text fontSource = hud.GetComponentInChildren<TMP_Text>(true);
            if (fontSource != null)
            {
                text.font = fontSource.font;
            }
            text.fontSize = LabelFontSize;
            text.fontStyle = FontStyles.Bold;
            text.color = LabelColor;
            text.alignment = TextAlignmentOptions.Left;
            // Not a raycast target, so the badge never takes pointer input from the HUD.
            text.raycastTarget = false;
            text.text = "";
            return text;
        }
    }
}
