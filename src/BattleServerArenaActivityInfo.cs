/*
 * Names the arena phases as string keys and turns a server Hashtable into sign-up status, with the
 * sign-up countdown worked out against the server clock each time it is read.
 */
using System.Collections;
using I2.Loc;

public static class PeakednessBattleServerPhase
{
    public static string Register = "register";
    public static string Preliminaries = "preliminaries";
    public static string Quarter_finals = "quarter_finals";
    public static string Semi_finals = "semi_finals";
    public static string Finals = "finals";
}

public class SignUpInformation
{
    public long KingdomCount;
    public bool AlreadySignUp;
    public string CurrentPhase;
    public bool RegisterEnd;
    public long SignUpCdTime;

    public long SignUpCd
    {
        get
        {
            // Seconds left, for example 1000 - 940 = 60; this goes negative once the cooldown time
            // has passed.
            return SignUpCdTime - NetServerTime.inst.ServerTimestamp;
        }
    }

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "world_num", ref KingdomCount);
        DB.DatabaseTools.UpdateData(data, "registered", ref AlreadySignUp);
        DB.DatabaseTools.UpdateData(data, "current_phase", ref CurrentPhase);
        DB.DatabaseTools.UpdateData(data, "register_cd_time", ref SignUpCdTime);
        string nextPhase = string.Empty;
        DB.DatabaseTools.UpdateData(data, "next_phase", ref nextPhase);
        // Registration counts as ended whenever the data carries any non-empty next_phase.
        RegisterEnd = !string.IsNullOrEmpty(nextPhase);
    }
}
