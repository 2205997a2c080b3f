// Stand-in for the Unity engine: the social platforms namespace (src imports it; nothing in it is called).
namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
