using UnityEngine;

namespace UI
{
    /// <summary>
    /// A screen: UIManager gives it an ID and runs its lifecycle. Showing and hiding turn its
    /// object on and off.
    /// </summary>
    public class UIControler : MonoBehaviour
    {
        public class UIParameter
        {
        }

        public int ID { get; internal set; }

        internal UIParameter openParam;

        public virtual void OnCreate(UIParameter orgParam)
        {
        }

        public virtual void OnOpen(UIParameter orgParam)
        {
        }

        public virtual void OnShow(UIParameter orgParam)
        {
            gameObject.SetActive(true);
        }

        public virtual void OnHide(UIParameter orgParam)
        {
            gameObject.SetActive(false);
        }

        public virtual void OnClose(UIParameter orgParam)
        {
        }

        public virtual void OnFinalize(UIParameter orgParam)
        {
        }
    }
}
