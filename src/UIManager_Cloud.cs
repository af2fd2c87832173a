using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The cloud that covers a change of scene: covered, then poked away.
    /// </summary>
    public class UIManager_Cloud : MonoBehaviour
    {
        public void CoverCloud(Action onCovered)
        {
            gameObject.SetActive(true);
            if (onCovered != null)
            {
                onCovered();
            }
        }

        public void PokeCloud()
        {
            gameObject.SetActive(false);
        }
    }
}
