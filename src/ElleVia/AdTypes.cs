namespace ElleVia
{
    public enum AdNetwork
    {
        NONE,
        ADMOB,
        UNITYADS
    }

    public enum UserVideoAction
    {
        USER_WATCH_SUCCESS,
        USER_SKIP,
        FAIL,
        VIDEO_UNAVAILABLE
    }

    public delegate void WatchVideoResult(AdNetwork adNetwork, UserVideoAction result);

    /// <summary>
    /// shown is true when the show was started.
    /// </summary>
    public delegate void InterAdShowResult(AdNetwork adNetwork, bool shown);
}
