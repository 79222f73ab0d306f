/*
 * Base class for scene controllers that set up a server session. InitSessionToken loads the stored
 * credential and asks for a token. On success it stores a Basic header built from the saved login
 * and the returned uuid, then fetches user data and the FTP URL. Any failure falls back to
 * RestorePassword, which saves a new password and retries the token, or calls RegisterUser when
 * the server answers NOT_FOUND. RegisterUser registers the device login and retries the token as
 * well, so the three methods can call each other in a loop. Start frees unused assets, and
 * subclasses must implement Init.
 */
using UnityEngine;
using Core.Server;
using System;
using Frankfort.Threading;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using UnitySlot;
using System.Text;


/// <summary>
/// Base controller. Cannot be used in idle.
/// </summary>
public abstract class BaseController : MonoBehaviour {

	#region Error constants

	private const string ERROR_NOT_FOUND = "NOT_FOUND";
	private const string ERROR_USER_ALREADY_EXISTS = "USER_ALREADY_EXISTS";
	private const string ERROR_MAY_NOT_BE_EMPTY = "may not be empty";

	#endregion

	#region Connection fields

	/// <summary>
	/// Counts registration retries for the "may not be empty" error only; it belongs to this
	/// instance and is never reset.
	/// </summary>
	private int NUM_REINITIATE_REGISTER = 0;

	#endregion

	#region Override functions
	public abstract void Init();
	#endregion

	#region Unity life circle

	void Start () {
		Resources.UnloadUnusedAssets();
	}

	#endregion

	#region Main functions

	protected void InitSessionToken() {

		// Marks the session as logged out before the request, with the stored credential used for
		// it.
		SessionData.Instance.IsLoggedIn = false;
		SessionData.Instance.Credential = GamePrefs.GetString("credential");

		BaseJsonHandler<EmptyRequest, SessionTokenResponse> handler = new SessionTokenHandler(new EmptyRequest());
		handler.AddOkListener(delegate(SessionTokenResponse response) {
			Loom.DispatchToMainThread(delegate {
				string login = GamePrefs.GetString("credentialLogin");

				if (response.Uuid != null) {
					// The uuid stands in for the password: login "a" with uuid "u" gives "Basic "
					// + base64("a:u").
					SessionData.Instance.SessionTokenCredential = EncodeBasicAuthorization(login, response.Uuid);
				}

				ServerHelper.GetUserData();

				ServerHelper.GetFtpUrl();
			});
		});
		// Any token failure starts the password restore path.
		handler.AddErrorListener(delegate(Exception exception) {
			Loom.DispatchToMainThread(delegate {
				RestorePassword();
			});
		});
		handler.DoRequest();
	}

	protected void RestorePassword() {
		string login = GamePrefs.GetString("credentialLogin");
		if (string.IsNullOrEmpty(login)) {
			// Falls back to the device login when none is stored; with neither available, a new
			// user is registered.
			login = PhoneUtils.GetLogin();
		}


		if (!string.IsNullOrEmpty(login)) {
			RestorePasswordRequest request = new RestorePasswordRequest(login);
			BaseJsonHandler<RestorePasswordRequest, PasswordResponse> handler = new RestorePasswordHandler(request);
			handler.AddOkListener(delegate(PasswordResponse response) {
				Loom.DispatchToMainThread(delegate {

					if (response.Password != null) {
						LogUtil.D(this, "New password received");
						SaveCredentials(login, response.Password);
						InitSessionToken();
					}
				});
			});
			handler.AddErrorListener(delegate(Exception exception) {
				Loom.DispatchToMainThread(delegate {
					// Only an exact ParseResponseException is handled; other errors end the chain
					// silently.
					if (exception.GetType()==typeof(ParseResponseException)) {
						LogUtil.D(this, "Failed restore password = " + exception.Message);
						ParseResponseException parseEx = (ParseResponseException)exception;
						if(ERROR_NOT_FOUND.Equals(parseEx.SysName)) {
							RegisterUser();
						}
						else {
							LogUtil.W(this, string.Format("Restores password error received: {0}", parseEx.SysName));
						}
					}
				});
			});
			handler.DoRequest();
		}
		else {
			RegisterUser();
		}
	}

	protected void RegisterUser() {
		string login = PhoneUtils.GetLogin();
		RegisterUserRequest request = new RegisterUserRequest(login);
		BaseJsonHandler<RegisterUserRequest, RegistrationResponse> handler = new Core.Server.Handlers.Real.RegistrationHandler(request);
		handler.AddOkListener(delegate(RegistrationResponse response) {
			Loom.DispatchToMainThread(delegate {
				// A null response does nothing, so the session is not initialised.
				if (response != null) {
					LogUtil.D(this, "Register success");
					SaveCredentials(login, response.Password);
					InitSessionToken();

					GamePrefs.Add("firstRegistration", true);					
				}
			});
		});
		handler.AddErrorListener(delegate(Exception exception) {
			Loom.DispatchToMainThread(delegate {
				if (exception.GetType()==typeof(ParseResponseException)) {
					LogUtil.D(this, "Failed register = " + exception.Message);
					ParseResponseException parseEx = (ParseResponseException)exception;
					switch (parseEx.SysName)
					{
					// An existing account is treated as registered, so the token request is
					// retried.
					case ERROR_USER_ALREADY_EXISTS:
						InitSessionToken();
						break;
					case ERROR_MAY_NOT_BE_EMPTY:
						// Account is not registered, and so need to start 10 attempts to register the user
						if (NUM_REINITIATE_REGISTER < 10) {
							InitSessionToken();
							NUM_REINITIATE_REGISTER++;
						}
						break;
					default :
						LogUtil.W(this, string.Format("User register error received: {0}", parseEx.SysName));
						break;
					}
				}
			});
		});
		handler.DoRequest();
	}

	protected void SaveCredentials(string login, string password) {
		string credentials = EncodeBasicAuthorization(login, password);
		GamePrefs.Add("credential", credentials);
		GamePrefs.Add("credentialLogin", login);
	}
	protected string EncodeBasicAuthorization(string login, string password) {
		// The login and password are joined as "login:password" and Base64-encoded as ASCII, so
		// non-ASCII characters are encoded as '?'.
		return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(login + ":" + password));
	}

	#endregion

}
