/*
 * Creates TextMeshPro labels in world space with a font looked up once and kept in a static field.
 * Create fetches the font first and returns null when none exists. Otherwise it builds the object
 * inactive under the parent, applies font, size, alignment, color and text, then activates it. An
 * exception is logged, the half-built object is destroyed and null is returned.
 */
using TMPro;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Texte 3D avec la police du jeu. Créé désactivé, réglages posés, puis
    /// affiché, centré autour de son origine.
    /// </summary>
    public static class WorldText
    {
        /// <summary>
        /// Filled lazily by Font; it stays null until a lookup succeeds, so a failed lookup is
        /// tried again on the next call.
        /// </summary>
        private static TMP_FontAsset _font;

        /// <summary>Crée un texte 3D sous parent aux coordonnées locales demandées.</summary>
        public static TextMeshPro Create(Transform parent, Vector3 localPosition, float size, Color color, string text)
        {
            GameObject go = null;
            try
            {
                TMP_FontAsset font = Font();
                if (font == null)
                {
                    return null;
                }
                go = new GameObject("WorldText");
                go.SetActive(false);
                // false keeps localPosition relative to the parent.
                go.transform.SetParent(parent, false);
                go.transform.localPosition = localPosition;
                TextMeshPro tmp = go.AddComponent<TextMeshPro>();
                tmp.font = font;
                tmp.fontSize = size;
                tmp.alignment = TextAlignmentOptions.Center;
                tmp.color = color;
                tmp.text = text;
                go.SetActive(true);
                return tmp;
            }
            catch (System.Exception e)
            {
                Log.Warning("[WorldText] Texte impossible : " + e.Message);
                if (go != null)
                {
                    Object.Destroy(go);
                }
                return null;
            }
        }

        private static TMP_FontAsset Font()
        {
            if (_font != null)
            {
                return _font;
            }
            // Tries the game's UI font through the action shortcut label, then TMP's default font
            // asset, then any TMP font asset loaded in memory; a later step runs only when the
            // earlier ones found nothing.
            GameUI gameUi = GameManager.Instance != null ? GameManager.Instance.gameUI : null;
            TextMeshProUGUI label = gameUi != null && gameUi.actionShortcut != null ? gameUi.actionShortcut.GetComponent<TextMeshProUGUI>() : null;
            _font = label != null ? label.font : null;
            if (_font == null)
            {
                _font = TMP_Settings.defaultFontAsset;
            }
            if (_font == null)
            {
                TMP_FontAsset[] loaded = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
                // The order of FindObjectsOfTypeAll results is not defined, so this last step may
                // pick any loaded font.
                _font = loaded.Length > 0 ? loaded[0] : null;
            }
            return _font;
        }
    }
}
