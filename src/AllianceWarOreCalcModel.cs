/*
 * Declares a class that holds four private long fields and no methods.
 */
using UnityEngine;
using Kingdom;
using Newtonsoft.Json.Utilities;
using UI;

public class AllianceWarOreCalcModel
{
    private long acOreBase;
    private long acOreDelta;
    private long acOwnerAllianceID;
    private long acUtime;
}
