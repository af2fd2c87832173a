using UnityEngine;

namespace UI
{
    /// <summary>
    /// A short message on the toast label; it hides once its time is up.
    /// </summary>
    public class UIManager_Toast : MonoBehaviour
    {
        public UILabel label;

        private float hideTime;

        public void Show(string content, object icon = null, float duration = 0f, bool flag = false)
        {
            label.text = content;
            hideTime = Time.time + (duration > 0f ? duration : 2f);
            gameObject.SetActive(true);
        }

        private void Update()
        {
            if (Time.time >= hideTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
