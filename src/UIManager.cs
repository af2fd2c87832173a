/*
 * Keeps two lists of open screens, dialogs and popups. Every screen is created by Create from a
 * prefab and given a rising id. Dialogs form a stack with only the top one shown: opening hides
 * the one beneath, and BackToPreDlg closes the top and reshows the next. Popups are separate from
 * the dialogs, close by id, and raise onPopupOpened and onPopupClosed. The constructor builds the
 * UI root with its camera, toast and cloud children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Opens and closes the screens. A screen's prefab is loaded through AssetManager from
    /// "Prefab/UI/" + its path and instantiated under the UI root. Open calls OnCreate, OnOpen,
    /// OnShow; close calls OnHide, OnClose, OnFinalize (with the parameter the screen was opened
    /// with when none is given) and destroys it.
    /// </summary>
    public class UIManager
    {
        public static UIManager inst;

        public const string PrefabRoot = "Prefab/UI/";
        public const string ConfirmationBoxPath = "Common/ChooseConfirmationBox";

        public Camera ui2DCamera;
        public UIManager_Toast toast;
        public UIManager_Cloud Cloud;

        public event Action onPopupOpened;
        public event Action onPopupClosed;

        private GameObject root;
        private List<Dialog> dialogs = new List<Dialog>();
        private List<Popup> popups = new List<Popup>();
        /// <summary>
        /// Last id handed out. Ids start at 1 and never repeat within one manager, so 0 never names
        /// a screen.
        /// </summary>
        private int nextId;

        public UIManager()
        {
            root = new GameObject("UIRoot");
            ui2DCamera = new GameObject("Camera").AddComponent<Camera>();
            ui2DCamera.transform.SetParent(root.transform);
            GameObject toastObject = new GameObject("Toast");
            toastObject.transform.SetParent(root.transform);
            toast = toastObject.AddComponent<UIManager_Toast>();
            toast.label = toastObject.AddComponent<UILabel>();
            GameObject cloudObject = new GameObject("Cloud");
            cloudObject.transform.SetParent(root.transform);
            Cloud = cloudObject.AddComponent<UIManager_Cloud>();
            // Toast and cloud are deactivated only after their components are added, so both start
            // hidden.
            toastObject.SetActive(false);
            cloudObject.SetActive(false);
        }

        public void OpenDlg(string path, UIControler.UIParameter param, bool a, bool b, bool c)
        {
            // The new dialog is created before the one below is hidden. A missing prefab therefore
            // returns here and leaves the stack and the current top untouched.
            Dialog dialog = Create<Dialog>(path, param);
            if (dialog == null)
            {
                return;
            }
            if (dialogs.Count > 0)
            {
                Dialog below = dialogs[dialogs.Count - 1];
                // The dialog below gets OnHide with its own open parameter. It stays in the list
                // and is not destroyed, so BackToPreDlg can show it again.
                below.OnHide(below.openParam);
            }
            dialogs.Add(dialog);
            Open(dialog, param);
        }

        public void OpenPopup(string path, UIControler.UIParameter param)
        {
            Popup popup = Create<Popup>(path, param);
            if (popup == null)
            {
                return;
            }
            popups.Add(popup);
            Open(popup, param);
            if (onPopupOpened != null)
            {
                onPopupOpened();
            }
        }

        public void ClosePopup(int id, UIControler.UIParameter param = null)
        {
            // Looks up by id, not by position, so any popup can close, not only the top one. An
            // unknown id does nothing and raises no event.
            Popup popup = popups.Find(p => p.ID == id);
            if (popup == null)
            {
                return;
            }
            popups.Remove(popup);
            Close(popup, param);
            if (onPopupClosed != null)
            {
                onPopupClosed();
            }
        }

        /// <summary>
        /// Closes from the top down through ClosePopup, so onPopupClosed fires once per popup.
        /// Every popup gets the same param, or its own open param when param is null.
        /// </summary>
        public void CloseAllPopup(UIControler.UIParameter param)
        {
            while (popups.Count > 0)
            {
                ClosePopup(popups[popups.Count - 1].ID, param);
            }
        }

        /// <summary>
        /// Closes the top dialog and shows the one below it.
        /// </summary>
        public void BackToPreDlg(UIControler.UIParameter param = null, Action callback = null)
        {
            // With no dialogs, nothing closes and the callback still runs. With exactly one, it
            // closes and nothing is reshown.
            if (dialogs.Count > 0)
            {
                Dialog top = dialogs[dialogs.Count - 1];
                dialogs.RemoveAt(dialogs.Count - 1);
                Close(top, param);
            }
            if (dialogs.Count > 0)
            {
                Dialog below = dialogs[dialogs.Count - 1];
                below.OnShow(below.openParam);
            }
            if (callback != null)
            {
                callback();
            }
        }

        public bool IsTopPopup(int id)
        {
            // False when no popup is open.
            return popups.Count > 0 && popups[popups.Count - 1].ID == id;
        }

        public void ShowConfirmationBox(string title, string content, string leftText, string rightText, ChooseConfirmationBox.ButtonState state, Action leftHandler = null, Action rightHandler = null)
        {
            // Goes through OpenPopup, so the box joins the popup list, takes the next id and
            // raises onPopupOpened. The button handlers travel inside the parameter.
            OpenPopup(ConfirmationBoxPath, new ChooseConfirmationBox.Parameter
            {
                title = title,
                content = content,
                leftText = leftText,
                rightText = rightText,
                state = state,
                leftHandler = leftHandler,
                rightHandler = rightHandler
            });
        }

        private T Create<T>(string path, UIControler.UIParameter param) where T : UIControler
        {
            GameObject prefab = AssetManager.Instance.Load(PrefabRoot + path) as GameObject;
            // The prefab itself is checked for the screen component first. A prefab without T is
            // logged and never instantiated.
            T screen = prefab != null ? prefab.GetComponent<T>() : null;
            if (screen == null)
            {
                D.error("UIManager: no screen at {0}", path);
                return null;
            }
            GameObject go = NGUITools.AddChild(root, prefab);
            // The component is taken again from the instance, because the one found above belongs
            // to the prefab asset.
            screen = go.GetComponent<T>();
            screen.ID = ++nextId;
            screen.openParam = param;
            return screen;
        }

        private void Open(UIControler screen, UIControler.UIParameter param)
        {
            screen.OnCreate(param);
            screen.OnOpen(param);
            screen.OnShow(param);
        }

        private void Close(UIControler screen, UIControler.UIParameter param)
        {
            if (param == null)
            {
                param = screen.openParam;
            }
            screen.OnHide(param);
            screen.OnClose(param);
            screen.OnFinalize(param);
            // Destroy comes after OnFinalize, so every close hook still runs on a live object.
            UnityEngine.Object.Destroy(screen.gameObject);
        }
    }
}
