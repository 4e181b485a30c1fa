using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// String settings kept in PlayerPrefs.
    /// </summary>
    public sealed class PlayerPrefsManager : ClassSingleton<PlayerPrefsManager>
    {
        private PlayerPrefsManager()
        {
        }

        /// <summary>
        /// The stored value, or an empty string when the key was never set.
        /// </summary>
        public string GetValue(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public void SetValue(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
