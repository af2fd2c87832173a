/*
 * A popup listing the player's Merlin trial war logs. On show it sets up an object pool under the
 * table and requests the logs, then builds one slot per log entry. An empty-state object is
 * toggled by whether any slot was built. Slots are returned to the pool when the popup hides or
 * the list is refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class MerlinTrialsHistoryPopup : Popup
{
	[SerializeField]
	private GameObject _objNoHistory;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UITable _table;

	[SerializeField]
	private GameObject _itemPrefab;

	/// <summary>
	/// Slots keyed by their position in the logs array.
	/// </summary>
	private Dictionary<int, MerlinTrialsHistorySlot> _itemDict = new Dictionary<int, MerlinTrialsHistorySlot>();

	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_itemPool.Initialize(_itemPrefab, _table.gameObject);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	public void OnClosePress()
	{
		UIManager.inst.ClosePopup(base.ID);
	}

	/// <summary>
	/// Each slot is deactivated and released before the pool itself is cleared.
	/// </summary>
	private void ClearData()
	{
		foreach (KeyValuePair<int, MerlinTrialsHistorySlot> item in _itemDict)
		{
			GameObject go = item.Value.gameObject;
			go.SetActive(false);
			_itemPool.Release(go);
		}
		_itemDict.Clear();
		_itemPool.Clear();
	}

	private void Reposition()
	{
		_table.repositionNow = true;
		_table.Reposition();
		_scrollView.ResetPosition();
	}

	private MerlinTrialsHistorySlot GenerateSlot(MerlinTrialsPayload.HistoryData historyData)
	{
		GameObject go = _itemPool.AddChild(_table.gameObject);
		go.SetActive(true);
		MerlinTrialsHistorySlot slot = go.GetComponent<MerlinTrialsHistorySlot>();
		slot.SetData(historyData);
		return slot;
	}

	private void UpdateUI()
	{
		ClearData();
		// The empty-state object shows until a successful response replaces it.
		NGUITools.SetActive(_objNoHistory, true);
		MerlinTrialsPayload.Instance.GetWarLogs(delegate(bool ret, object data)
		{
			if (ret)
			{
				// Clears again inside the callback so that a response arriving after another
				// refresh does not duplicate slots.
				ClearData();
				if (data is Hashtable response && response.ContainsKey("logs"))
				{
					ArrayList logs = response["logs"] as ArrayList;
					if (logs != null)
					{
						for (int i = 0; i < logs.Count; i++)
						{
							MerlinTrialsHistorySlot slot = GenerateSlot(new MerlinTrialsPayload.HistoryData(logs[i] as Hashtable));
							_itemDict.Add(i, slot);
						}
					}
				}
				NGUITools.SetActive(_objNoHistory, _itemDict.Count <= 0);
				Reposition();
			}
		});
	}
}
