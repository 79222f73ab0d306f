namespace Core.Server {
    /// <summary>
    /// HTTP method of a server call.
    /// </summary>
    public enum RequestType {
        Get,
        Post,
        Put
    }
}
