/*
 * Stores the current uid, secret and session strings as a JSON-backed object, each defaulting to
 * an empty string when missing. The key names in DeserializeFromDict and SerializeToDict must
 * match for the values to survive a save and reload.
 */
using System;
using System.Collections.Generic;

public class PlayerPrefsUserJson : JsonObject
{
    public PlayerPrefsUserJson(string jsonString) : base(jsonString) { }
    public PlayerPrefsUserJson(Dictionary<string, object> jsonObject) : base(jsonObject){}

    public string currentUid = String.Empty;
    public string currentSecret = String.Empty;
    public string currentSession = String.Empty;

    public override void DeserializeFromDict(Dictionary<string, object> dict)
    {
        TryGetString("currentUid", out currentUid, String.Empty);
        TryGetString("currentSecret", out currentSecret, String.Empty);
        TryGetString("currentSession", out currentSession, String.Empty);
    }
    public override Dictionary<string, object> SerializeToDict()
    {
        return new Dictionary<string, object>() { 
            { "currentUid", currentUid }, 
            { "currentSecret", currentSecret }, 
            { "currentSession", currentSession },
        };
    }
}
