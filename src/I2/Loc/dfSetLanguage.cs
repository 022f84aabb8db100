/*
 * Sets the localization manager's current language to an Inspector-assigned name on click, if the
 * manager reports having it, and logs a warning either way.
 */
using UnityEngine;

namespace I2.Loc
{
    public class dfSetLanguage : MonoBehaviour
    {
        [SerializeField]
        private string Language;

        public void OnClick()
        {
            if (LocalizationManager.HasLanguage(Language, true, true))
            {
                LocalizationManager.CurrentLanguage = Language;
                Debug.LogWarning("Language is set to " + Language);
            }
            else
            {
                // The current language is left unchanged in this branch.
                Debug.LogWarning("Localization manager is missing language " + Language);
            }

        }

    }
}
