namespace API.Data
{
    /// <summary>
    /// Outcome of an API call; 1 to 5 are the server's result codes.
    /// </summary>
    public enum ApiStatus
    {
        ERROR = 0, SUCCESS = 1, PARAMS_ERROR = 2, NOT_SYNC = 3, SESSION_ERROR = 4,
        API_NOT_FINISH = 5, JSON_FAIL = 6
    }
}
