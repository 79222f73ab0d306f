/*
 * WebClient subclass that sends UTF-8, form-urlencoded requests with a 20-second timeout. Both
 * GetWebResponse overrides, synchronous and asynchronous, catch a WebException, pass it to the
 * optional error callback and return the exception's response instead of rethrowing, so callers
 * get either an error response or null.
 */
using System;
using System.Net;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Core.Server
{
	internal sealed class SlotWebClient : WebClient
	{
		protected static readonly string AppUrlEncoded = @"application/x-www-form-urlencoded";

		protected readonly Action<WebException> _errorHandler;

		public SlotWebClient(Action<WebException> errorHandler)
		{
			// Replaces the process-wide ServicePointManager callback on every construction, so it
			// affects all HTTPS connections in the app domain; a certificate passes only when
			// there are no SSL policy errors.
			ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
			{
				return sslPolicyErrors == SslPolicyErrors.None;
			};
			_errorHandler = errorHandler;
			Encoding = new UTF8Encoding();
			Headers[HttpRequestHeader.ContentType] = AppUrlEncoded;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			var request = base.GetWebRequest(address);
			var httpRequest = request as HttpWebRequest;

			if (httpRequest != null)
			{
				httpRequest.Timeout = 20 * 1000;
			}

			return request;
		}

		protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
		{
			WebResponse response;
			try
			{
				response = base.GetWebResponse(request, result);
			}
			catch (WebException ex)
			{
				// ex.Response is null when no HTTP reply arrived, for example on a timeout.
				response = ex.Response;
				if (this._errorHandler != null)
				{
					this._errorHandler(ex);
				}
			}
			return response;
		}

		protected override WebResponse GetWebResponse(WebRequest request)
		{
			WebResponse response;
			try
			{
				response = base.GetWebResponse(request);
			}
			catch (WebException ex)
			{
				response = ex.Response;
				if (this._errorHandler != null)
				{
					this._errorHandler(ex);
				}
			}
			return response;
		}
	}
}
