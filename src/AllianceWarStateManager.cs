using System;
using UnityEngine;

/// <summary>
/// Shows one of the alliance war dialog's six states: the one for the war's phase.
/// </summary>
public class AllianceWarStateManager : MonoBehaviour
{
    public AllianceWarNotOpenState notOpenState;
    public AllianceWarSignUpFailedState signUpFailedState;
    public AllianceWarMatchState matchState;
    public AllianceWarPrepareState prepareState;
    public AllianceWarFightStartState fightStartState;
    public AllianceWarFightCompleteState fightCompleteState;

    public Action<AllianceWarBaseState> OnStateChangeTo;

    private AllianceWarActivityData.AllianceWarState currentPhase;
    private AllianceWarBaseState currentState;

    // In the order of AllianceWarActivityData.AllianceWarState.
    private AllianceWarBaseState[] States
    {
        get { return new AllianceWarBaseState[] { notOpenState, signUpFailedState, matchState, prepareState, fightStartState, fightCompleteState }; }
    }

    public void InitData(AllianceWarActivityData data)
    {
        foreach (AllianceWarBaseState state in States)
        {
            state.SetAllianceWarData(data);
            state.SetStateManager(this);
        }
    }

    /// <summary>
    /// The phase and the state are set before the new state shows, so data it asks for on
    /// showing finds that phase in place.
    /// </summary>
    public void SetState(AllianceWarActivityData.AllianceWarState state, bool requestData)
    {
        if (currentState != null)
        {
            currentState.Hide();
        }
        currentPhase = state;
        currentState = States[(int)state];
        currentState.Show(requestData);
        if (OnStateChangeTo != null)
        {
            OnStateChangeTo(currentState);
        }
    }

    public void UpdateData(AllianceWarActivityData data)
    {
        foreach (AllianceWarBaseState state in States)
        {
            state.SetAllianceWarData(data);
        }
        AllianceWarActivityData.AllianceWarState phase = data.GetAllianceWarState();
        if (phase != currentPhase)
        {
            SetState(phase, false);
        }
    }

    public void Release()
    {
        if (currentState != null)
        {
            currentState.Hide();
            currentState = null;
        }
    }
}
