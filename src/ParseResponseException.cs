/*
 * An exception for a failed response parse that keeps the server's numeric code and a system name
 * beside the message and an optional inner exception.
 */
using System;

public class ParseResponseException : Exception {

    public int ServerCode { get; set; }

    public string SysName { get; set; }

    public ParseResponseException(string detailMessage, int serverCode, string sysName)
            : this(detailMessage, serverCode, sysName, null) {}

    public ParseResponseException(string detailMessage, int serverCode, string sysName, Exception exception)
            : base (detailMessage, exception) {
        ServerCode = serverCode;
        SysName    = sysName;
    }

    /// <summary>
    /// Only the server code is appended, for example "…, server code: 500". SysName is not
    /// included.
    /// </summary>
    public override string ToString () {
        return string.Format ("{0}, server code: {1}"
                              , base.ToString ()
                              , ServerCode);
    }
}
