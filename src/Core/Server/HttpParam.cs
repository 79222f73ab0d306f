namespace Core.Server {
    /// <summary>
    /// One form parameter of a server call; a null value is sent empty.
    /// </summary>
    public sealed class HttpParam {
        public string Name { get; private set; }

        public string Value { get; private set; }

        public HttpParam(string name, string value) {
            Name = name;
            Value = value ?? string.Empty;
        }

        public HttpParam(string name, int value) : this(name, value.ToString()) {}
    }
}
