/*
 * Keeps one on-screen message with an end time: Show stores the text and Time.time plus seconds,
 * and on first use creates one driver object that survives scene loads, whose OnGUI draws the box
 * at the top centre only while Time.time is below that end time.
 */
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Court message à l'écran ; un nouveau remplace celui qui s'affiche.
    /// </summary>
    public static class ModToast
    {
        private static string _text;
        private static float _until;
        private static Driver _driver;

        /// <summary>Affiche text pendant seconds secondes.</summary>
        public static void Show(string text, float seconds)
        {
            _text = text;
            // Calling Show("Saved", 2f) at time 10 keeps the box up until 12; a later Show
            // overwrites both text and end time.
            _until = Time.time + seconds;
            if (_driver == null)
            {
                _driver = new GameObject("LycansModToast").AddComponent<Driver>();
                Object.DontDestroyOnLoad(_driver.gameObject);
            }
        }

        private sealed class Driver : MonoBehaviour
        {
            private void OnGUI()
            {
                if (Time.time < _until)
                {
                    GUI.Box(new Rect(Screen.width * 0.5f - 150f, 80f, 300f, 30f), _text);
                }
            }
        }
    }
}
