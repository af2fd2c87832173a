/*
 * Base for the alliance war screen states: each state redraws its labels through UpdateUI once a
 * second while it is subscribed, and it can fetch fresh activity data from the server. A
 * successful reply is decoded into the shared activity record and passed to the state manager. The
 * panel is activated and the subclass rebuilds its contents only when Show asked for the request.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Linq;

public abstract class AllianceWarBaseState : MonoBehaviour
{
    public UILabel state;
    public UILabel instruction;

    protected AllianceWarActivityData allianceWarData;

    private AllianceWarStateManager stateManager;

    /// <summary>
    /// Set by Show, so the reply handler knows whether it must activate the panel. A later
    /// RequestData call keeps whatever value Show set.
    /// </summary>
    private bool needRequestData;

    public const string INSTRUCTION = "alliance_warfare_event_description";

    /// <summary>
    /// IMPORTANT !!!!!!!!:
    /// All callback when data updated for showing 
    /// will be activate via OnTimeTick per sec event.
    /// </summary>
    public abstract void UpdateUI();

    public virtual void Show(bool requestData = false)
    {
        needRequestData = requestData;

        // With a request, the panel stays inactive until the reply arrives. The per-second handler
        // below is subscribed at once in both cases.
        if (requestData)
            RequestData();
        else
            Init();

        AddEventHandler();
    }

    private void Init()
    {
        gameObject.SetActive(true);

        UpdateUI();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);

        RemoveEventHandler();
    }

    public void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += Process;
    }

    public void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= Process;
    }

    public void Process(int time = 0)
    {
        UpdateUI();
    }

    /// <summary>
    /// Request alliance war data from server.
    /// </summary>
    /// <param name="blockScreen"></param>
    public void RequestData(bool blockScreen = true)
    {
        RequestData(OnRequestDataCallback, blockScreen);
    }

    public void SetStateManager(AllianceWarStateManager manager)
    {
        stateManager = manager;
    }

    public void SetAllianceWarData(AllianceWarActivityData data)
    {
        allianceWarData = data;
    }

    public virtual void RefreshDataAfterReqeustCallback()
    {
    }

    private void RequestData(System.Action<bool, object> callback, bool blockScreen = true)
    {
        var port = MessageHub.inst.GetPortByAction("AC:getActivityInfo");
        // Failed replies stop here, so OnRequestDataCallback is only reached on success and a
        // requested panel is not activated when the fetch fails.
        port.SendRequest(null, (bool ret, object data) =>
        {
            if (ret && callback != null)
                callback(ret, data);
        }, blockScreen);
    }

    private void OnRequestDataCallback(bool ret, object data)
    {
        if (ret)
        {
            // May cause some problem when reqeust back = current time
            // And this component is Destroy.
            if (null == this)
                return;

            ActivityManager.Intance.allianceWar.Decode(data as Hashtable);

            // SetStateManager must have been called before the reply arrives, because the manager
            // is used below without a check.
            allianceWarData = ActivityManager.Intance.allianceWar;

            // May cause unexcepted behavior for some specific situation.
            stateManager.UpdateData(allianceWarData);

            if (needRequestData)
            {
                Init();

                RefreshDataAfterReqeustCallback();
            }
        }
    }
}
