/*
 * Draws the mods' settings panel with Unity's immediate-mode GUI, from one component created on
 * first EnsureInstalled and kept across scene loads. F8 flips the open flag and reports it to
 * CursorControl under one fixed panel name, so the cursor is freed while the panel is open. Each
 * frame while it is open, OnGUI walks ModConfigRegistry.Mods in order and draws each mod's switch,
 * summary, wiki text and fields. Every change is written back through the mod's or field's own
 * delegate, only on the frame the drawn value differs from the one read.
 */
using System.Globalization;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Panneau des réglages des mods, ouvert et fermé par F8 : pour chaque mod, son interrupteur,
    /// le résumé de son chapitre, son wiki dans la langue du joueur et ses réglages.
    /// </summary>
    public sealed class ModConfigPanel : MonoBehaviour
    {
        public const KeyCode Key = KeyCode.F8;
        private const string PanelName = "ModConfigPanel";

        /// <summary>
        /// Static, so later EnsureInstalled calls see the first component and add no second panel.
        /// </summary>
        private static ModConfigPanel _instance;
        private bool _open;

        /// <summary>Installe le panneau une seule fois, pour toute la partie.</summary>
        public static void EnsureInstalled()
        {
            if (_instance != null)
            {
                return;
            }
            _instance = new GameObject("LycansModConfigPanel").AddComponent<ModConfigPanel>();
            DontDestroyOnLoad(_instance.gameObject);
        }

        private void Update()
        {
            if (Input.GetKeyDown(Key))
            {
                _open = !_open;
                // The same panel name is used for opening and closing, so CursorControl's set
                // gains and loses exactly this entry.
                CursorControl.SetOpen(PanelName, _open);
            }
        }

        private void OnDestroy()
        {
            // Releases the panel if the object goes away while open, so the cursor is not left
            // free and visible.
            CursorControl.SetOpen(PanelName, false);
        }

        private void OnGUI()
        {
            if (!_open)
            {
                return;
            }
            // A column 520 pixels wide, 20 pixels from the left and top, running to 20 pixels
            // above the bottom of the screen.
            GUILayout.BeginArea(new Rect(20f, 20f, 520f, Screen.height - 40f));
            foreach (ModConfigRegistry.Mod mod in ModConfigRegistry.Mods)
            {
                bool enabled = mod.IsEnabled();
                // GUILayout.Toggle returns the state after this frame's click, so comparing with
                // the value read detects a click and SetEnabled is called only then.
                if (GUILayout.Toggle(enabled, mod.Name) != enabled)
                {
                    mod.SetEnabled(!enabled);
                }
                GUILayout.Label(mod.Summary);
                // French for French players, English for everyone else.
                GUILayout.Label(Application.systemLanguage == SystemLanguage.French ? mod.WikiFr : mod.WikiEn);
                foreach (ModConfigRegistry.Field field in mod.Fields)
                {
                    if (field.Type == ModConfigFieldType.Bool)
                    {
                        bool value = (bool)field.Get();
                        if (GUILayout.Toggle(value, field.Label) != value)
                        {
                            field.Set(!value);
                        }
                        continue;
                    }
                    // Any field that is not Bool is read as a float; AddFloat's getter returns the
                    // boxed float this cast unboxes.
                    float number = (float)field.Get();
                    // "0.##" prints at most two decimals: 1.5 shows as "1.5", 2 as "2", 0.333 as
                    // "0.33".
                    GUILayout.Label(field.Label + " : " + number.ToString("0.##", CultureInfo.InvariantCulture));
                    // The slider keeps the value between the field's Min and Max.
                    float next = GUILayout.HorizontalSlider(number, field.Min, field.Max);
                    if (next != number)
                    {
                        field.Set(next);
                    }
                }
            }
            GUILayout.EndArea();
        }
    }
}
