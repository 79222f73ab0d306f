using System;
using System.Collections.Generic;
using System.Net;
using Core.Server.Request;
using Core.Server.Response;
using Newtonsoft.Json.Linq;

namespace Core.Server.Handlers {
    /// <summary>
    /// A server call that answers JSON. DoRequest sends it off the main thread through
    /// SlotWebClient; the listeners are called on that thread with the parsed response, or with a
    /// ParseResponseException built from the server's error answer, or with the transport's
    /// exception.
    /// </summary>
    public abstract class BaseJsonHandler<TRequest, TResponse> : BaseHandler
        where TRequest : BaseRequest
        where TResponse : BaseResponse {

        private readonly List<Action<TResponse>> okListeners = new List<Action<TResponse>>();
        private readonly List<Action<Exception>> errorListeners = new List<Action<Exception>>();

        protected BaseJsonHandler(TRequest request) {
            Request = request;
        }

        public TRequest Request { get; private set; }

        public abstract string GetUrl();

        public abstract RequestType GetRequestType();

        protected abstract TResponse Deserialize(JObject o);

        public BaseJsonHandler<TRequest, TResponse> AddOkListener(Action<TResponse> listener) {
            okListeners.Add(listener);
            return this;
        }

        public BaseJsonHandler<TRequest, TResponse> AddErrorListener(Action<Exception> listener) {
            errorListeners.Add(listener);
            return this;
        }

        /// <summary>
        /// The address, parameters and headers are taken on the calling thread; the exchange runs
        /// on a Loom thread. Before login the stored credential is sent, after it the session one.
        /// </summary>
        public override void DoRequest() {
            var session = SessionData.Instance;
            var variables = JsonUtil.DeserializeFromFile<SlotVariables>("variables");
            var url = (variables != null ? variables.ServerUrl : string.Empty) + GetUrl();
            var type = GetRequestType();
            var httpRequest = new HttpRequest();
            Request.FillRequest(httpRequest);
            var body = httpRequest.ToFormBody();
            var inSession = session.IsLoggedIn;
            var credential = inSession ? session.SessionTokenCredential : session.Credential;
            var userAgent = session.UserAgentHeaderVal;
            LogUtil.D(this, string.Format("{0} {1}", type, url));
            Loom.StartSingleThread(() => Send(url, type, body, credential, userAgent, inSession));
        }

        private void Send(string url, RequestType type, string body, string credential, string userAgent, bool inSession) {
            WebException transportError = null;
            string answer;
            try {
                using (var client = new SlotWebClient(e => transportError = e)) {
                    if (!string.IsNullOrEmpty(credential)) {
                        client.Headers[HttpRequestHeader.Authorization] = credential;
                    }
                    client.Headers[HttpRequestHeader.UserAgent] = userAgent;
                    answer = type == RequestType.Get
                        ? client.DownloadString(url)
                        : client.UploadString(url, type == RequestType.Post ? "POST" : "PUT", body);
                }
            }
            catch (Exception e) {
                NotifyError(transportError ?? e, inSession);
                return;
            }
            if (transportError != null) {
                NotifyError(ParseError(answer, transportError), inSession);
                return;
            }
            TResponse response;
            try {
                response = Deserialize(string.IsNullOrEmpty(answer) ? new JObject() : JObject.Parse(answer));
            }
            catch (Exception e) {
                NotifyError(new ParseResponseException("Unreadable server answer", 0, null, e), inSession);
                return;
            }
            foreach (var listener in okListeners) {
                Call(() => listener(response));
            }
        }

        /// <summary>
        /// An error answer {"code", "sysName", "message"} becomes a ParseResponseException whose
        /// message is the server's message, or its sysName when it sends none.
        /// </summary>
        private static Exception ParseError(string answer, WebException transportError) {
            try {
                var o = JObject.Parse(answer);
                var sysName = JsonUtil.GetString(o, "sysName");
                var message = JsonUtil.GetString(o, "message") ?? sysName;
                return new ParseResponseException(message, (int)JsonUtil.GetInt(o, "code"), sysName, transportError);
            }
            catch (Exception) {
                return transportError;
            }
        }

        private void NotifyError(Exception exception, bool inSession) {
            LogUtil.W(this, "Request failed: " + exception.Message);
            OpenInvalidSessionPopup(exception, inSession);
            foreach (var listener in errorListeners) {
                Call(() => listener(exception));
            }
        }

        /// <summary>
        /// A request that reaches no server loses the connection; one whose session the server no
        /// longer knows (401 on the session credential) breaks the session. Either opens the popup
        /// of that name, whose Reconnect logs in again.
        /// </summary>
        private static void OpenInvalidSessionPopup(Exception exception, bool inSession) {
            var serverError = exception as ParseResponseException;
            var transportError = exception as WebException;
            var type = serverError != null && serverError.ServerCode == 401 && inSession ? InvalidSessionType.RuptureSession
                : transportError != null && transportError.Response == null ? InvalidSessionType.LostConnection
                : InvalidSessionType.None;
            if (type != InvalidSessionType.None) {
                Loom.DispatchToMainThread(() => {
                    if (PopupManager.Instance != null) {
                        SessionData.Instance.InvalidSessionType = type;
                        PopupManager.Open(type.ToString());
                    }
                });
            }
        }

        private void Call(Action action) {
            try {
                action();
            }
            catch (Exception e) {
                LogUtil.E(this, "Listener failed: " + e);
            }
        }
    }
}
