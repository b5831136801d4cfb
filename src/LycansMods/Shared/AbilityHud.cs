using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Affichage d'une capacité en cours : icône, titre, consigne et barre de progression, pour
    /// l'image où il est demandé.
    /// </summary>
    public static class AbilityHud
    {
        public enum Placement
        {
            /// <summary>À droite de la barre d'endurance du jeu, en bas au centre.</summary>
            StaminaRight,
        }

        private static string _glyph, _title, _hint;
        private static Color _color;
        private static float _progress;
        private static Sprite _sprite;
        private static int _frame = -1;
        private static Driver _driver;

        /// <summary>Montre la capacité pendant cette image ; sprite, s'il est donné, remplace glyph.</summary>
        public static void Show(string glyph, string title, string hint, Color color, float progress, Sprite sprite, Placement placement)
        {
            // StaminaRight is the only placement so far, so nothing else is kept of it.
            _glyph = glyph;
            _title = title;
            _hint = hint;
            _color = color;
            _progress = Mathf.Clamp01(progress);
            _sprite = sprite;
            _frame = Time.frameCount;
            if (_driver == null)
            {
                _driver = new GameObject("LycansAbilityHud").AddComponent<Driver>();
                Object.DontDestroyOnLoad(_driver.gameObject);
            }
        }

        private sealed class Driver : MonoBehaviour
        {
            private void OnGUI()
            {
                if (_frame != Time.frameCount)
                {
                    return;
                }
                float x = Screen.width * 0.5f + 170f, y = Screen.height - 90f;
                if (_sprite != null)
                {
                    GUI.DrawTexture(new Rect(x, y, 40f, 40f), _sprite.texture);
                }
                else
                {
                    GUI.Label(new Rect(x, y, 40f, 40f), _glyph);
                }
                GUI.Label(new Rect(x + 48f, y, 200f, 20f), _title);
                GUI.Label(new Rect(x + 48f, y + 20f, 200f, 20f), _hint);
                Color previous = GUI.color;
                GUI.color = _color;
                GUI.Box(new Rect(x + 48f, y + 42f, 160f * _progress, 8f), (int)(_progress * 100f) + " %");
                GUI.color = previous;
            }
        }
    }
}
