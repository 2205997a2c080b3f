/*
 * Runs the landing screen. A chain of progress-bar steps loads the database and ends in a login
 * attempt, and each step starts the next one from the completion callback of its progress refresh.
 * A login with stored account data leads to the game start and the home view, while no stored data
 * shows the Facebook and guest buttons. Failures go through OnLoginFail to a dialog or to
 * registration, and several dialogs loop back into ReLogin. canInteraction is cleared while the
 * buttons are being dismissed and set once the guest button has grown back in.
 */
using UnityEngine;

public class Landing_FlowController
{
	public enum LoginFailType
	{
		UIDSECRET_FAIL,
		PUNISHMENT,
		MAINTENANCE,
		ACCOUNT_NOT_SETUP,
		VERSION_EXPRIED,
	}

	private Landing_View view;
	/// <summary>
	/// Set true only after the guest button finishes growing, and cleared when the buttons start to
	/// dismiss.
	/// </summary>
	public bool canInteraction;
	/// <summary>
	/// Blocks a second Facebook login request while one is still pending.
	/// </summary>
	private bool facebookApiCalled;

	/// <summary>
	/// Private, so the flow cannot be built without a view.
	/// </summary>
	private Landing_FlowController()
	{}

	public Landing_FlowController(Landing_View view)
	{
		this.view = view;
	}

	// Game init
	public void GameInitFlow()
	{
		// The progress panel walks in over 0.35 seconds, and loading starts when it finishes.
		view.progressPanel.WalkIn(GameInit_LoadDatabase, 0.35f);
	}

	// Game Init - Step 1

	private void GameInit_LoadDatabase()
	{
		view.progressPanel.Refresh(0.05f, "@ui.landing.process.step.getall", () => {
			// The first callback goes on to step 2; the other two receive a detail URL and show
			// the maintenance or expired-version dialog, which ends the chain.
			var apiRequest = new API.Database.GetAll(
				GameInit_SetupLanguage,
				ShowMaintenanceDialog,
				ShowExpiredVersionDialog
			);
			apiRequest.Request(false);
		});
	}

	// Game Init - Step 2

	private void GameInit_SetupLanguage()
	{
		// Steps 2 to 4 only move the bar to 0.3, 0.45 and 0.8 and chain to the next step.
		view.progressPanel.Refresh(0.3f, "@ui.landing.process.step.languages", GameInit_DownloadPackage);
	}

	// Game Init - Step 3

	private void GameInit_DownloadPackage()
	{
		view.progressPanel.Refresh(0.45f, "@ui.landing.process.step.download", GameInit_PreloadObjects);
	}

	// Game Init - Step 4

	private void GameInit_PreloadObjects()
	{
		view.progressPanel.Refresh(0.8f, "@ui.landing.process.step.preloading", GameInit_Login);
	}

	// Game Init - Step 5

	private void GameInit_Login()
	{
		view.progressPanel.Refresh(0.9f, "@ui.landing.process.step.login",
			() => {
				// Every outcome first fills the bar and walks it out, then shows the buttons,
				// starts the game or handles the failure.
				NormalLogin(
					() => {
						LoadingComplete(() => {
							ShowCreateAccount();
						});
					},
					() => {
						LoadingComplete(() => {
							ShowGameStart();
						});
					},
					(LoginFailType loginFailType, string value) => {
						LoadingComplete(() => {
							OnLoginFail(loginFailType, value);
						});
					}
				);
			}
		);
	}

	private void OnLoginFail(LoginFailType loginFailType, string value)
	{
		switch (loginFailType)
		{
			// A login that succeeds for an account that is not set up goes to character selection
			// with fresh register data.
			case LoginFailType.ACCOUNT_NOT_SETUP:
				ViewController.SwitchView(ViewIndex.REGISTER_SELECTCHARACTER, "data", new Data.RegisterData());
				break;

			case LoginFailType.UIDSECRET_FAIL:
				ShowUidSecretFailDialog();
				break;

			case LoginFailType.PUNISHMENT:
				ShowBannedDialog();
				break;

			case LoginFailType.MAINTENANCE:
				ShowMaintenanceDialog(value);
				break;

			case LoginFailType.VERSION_EXPRIED:
				ShowExpiredVersionDialog(value);
				break;
		}
	}

	private void ShowUidSecretFailDialog()
	{
		// Clears and saves the stored account before offering a restart.
		var accountData = new Data.AccountData();
		accountData.ClearData();
		accountData.SaveToPPs();

		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.login.accountFail.title");
		dialogSetting.SetSubTitle("@error.login.accountFail.description");
		dialogSetting.AddButton("@button.restart", () => {
			ReLogin();
		});
		DialogController.Show(dialogSetting);
	}

	private void ShowBannedDialog()
	{
		// No button or callback is added, so the flow does not go on from this dialog.
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.login.accountBanned.title");
		dialogSetting.SetSubTitle("@error.login.accountBanned.description");
		DialogController.Show(dialogSetting);
	}

	private void ShowMaintenanceDialog(string detailUrl)
	{
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.login.serverMaintenance.title");
		dialogSetting.SetSubTitle("@error.login.serverMaintenance.description");
		dialogSetting.AddButton("@error.login.serverMaintenance.action", () => {
			// Opens the detail link, then offers a restart.
			Application.OpenURL(detailUrl);
			ShowReloginDialog();
		});
		DialogController.Show(dialogSetting);
	}

	private void ShowExpiredVersionDialog(string detailUrl)
	{
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.login.versionExpired.title");
		dialogSetting.SetSubTitle("@error.login.versionExpired.description");
		dialogSetting.AddButton("@error.login.versionExpired.action", () => {
			Application.OpenURL(detailUrl);
			// Shows itself again after opening the link, so the dialog stays up and login does not
			// continue.
			ShowExpiredVersionDialog(detailUrl);
		});
		DialogController.Show(dialogSetting);
	}

	private void ShowReloginDialog()
	{
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.login.serverMaintenance.title");
		dialogSetting.AddButton("@button.restart", () => {
			ReLogin();
		});
		DialogController.Show(dialogSetting);
	}

	private void ReLogin()
	{
		// Uses the same handlers as the first login but skips the progress bar, which has already
		// walked out.
		NormalLogin(
			() => {
				ShowCreateAccount();
			},
			() => {
				ShowGameStart();
			},
			OnLoginFail
		);
	}

	// Start game

	public void GuestStartFlow()
	{
		// The buttons are hidden before the confirm dialog, and cancelling shows them again.
		DismissCreateAccount(() => {
			var dialogSetting = new DialogSetting();
			dialogSetting.SetTitle("@dialog.landing.guestlogin.title");
			dialogSetting.SetSubTitle("@dialog.landing.guestlogin.description");
			dialogSetting.SetCancelButton(() => {
				ShowCreateAccount();
			});
			dialogSetting.AddButton("@dialog.landing.guestlogin.confirm", () => {
				CreateAccount(() => {
					ReLogin();
				}, () => {
					ShowCreateAccount();
				});
			});
			DialogController.Show(dialogSetting);
		});
	}

	public void FacebookStartFlow()
	{
		DismissCreateAccount(() => {
			FacebookController.FacebookLogin(() => {
				// Drops repeated success callbacks while a request is in flight; both outcomes of
				// the request clear the flag.
				if (!facebookApiCalled)
				{
					facebookApiCalled = true;
					var apiRequest = new API.Facebook.Login(FB.AccessToken,
						(Data.AccountData loginData) => {
							facebookApiCalled = false;
							loginData.SaveToPPs();
							// Stores the returned account, then logs in with it.
							ReLogin();
						},
						() => {
							facebookApiCalled = false;
							OnFacebookLoginFail();
						}
					);
					apiRequest.Request(true);
				}
			}, () => {
				// A failed Facebook login skips the API call and shows the same failure dialog.
				OnFacebookLoginFail();
			});
		});
	}

	private void OnFacebookLoginFail()
	{
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.facebooklogin.title");
		dialogSetting.SetSubTitle("@error.facebooklogin.message");
		dialogSetting.AddButton("@button.ok", () => {
			ShowCreateAccount();
		});
		DialogController.Show(dialogSetting);
	}

	public void StartGameFlow()
	{
		DismissGameStart(() => {
			ViewController.SwitchView(ViewIndex.HOME);
		});
	}

	// Login tools

	private void NormalLogin(System.Action onNoAccount, System.Action onLoginSuccess, System.Action<LoginFailType, string> onLoginFail)
	{
		var accountData = new Data.AccountData();
		// Without stored login data no request is sent, and onNoAccount runs.
		if (accountData.haveLoginData)
		{
			var apiRequest = new API.User.Login(accountData.uid, accountData.secret,
				(bool isAccountSetup) => {
					if (isAccountSetup)
					{
						onLoginSuccess();
					}
					else
					{
						// A login where isAccountSetup is false is reported as a failure with an
						// empty value.
						onLoginFail(LoginFailType.ACCOUNT_NOT_SETUP, string.Empty);
					}
				},
				() => {
					onLoginFail(LoginFailType.UIDSECRET_FAIL, string.Empty);
				},
				() => {
					onLoginFail(LoginFailType.PUNISHMENT, string.Empty);
				},
				(string detailUrl) => {
					onLoginFail(LoginFailType.MAINTENANCE, detailUrl);
				},
				(string detailUrl) => {
					onLoginFail(LoginFailType.VERSION_EXPRIED, detailUrl);
				}
			);
			apiRequest.Request(false);
		}
		else
		{
			onNoAccount();
		}
	}

	private void CreateAccount(System.Action onComplete, System.Action onFail)
	{
		var apiRequest = new API.User.NewAccount(
			(Data.AccountData accountData) => {
				accountData.SaveToPPs();
				onComplete();
			},
			() => {
				var dialogSetting = new DialogSetting();
				dialogSetting.SetTitle("@error.createAccount.title");
				dialogSetting.SetSubTitle("@error.createAccount.message");
				dialogSetting.AddButton("@button.ok", () => {
					onFail();
				});
				DialogController.Show(dialogSetting);
			},
			ShowMaintenanceDialog,
			ShowExpiredVersionDialog
		);
		apiRequest.Request(true);
	}

	private void LoadingComplete(System.Action onComplete)
	{
		// Fills the bar to 1, waits 0.5 seconds after its tween, then walks the panel out over 0.2
		// seconds before onComplete runs.
		view.progressPanel.Refresh(1f, string.Empty,
			() => {
				view.progressPanel.WalkOut(onComplete, 0.2f);
			},
			delayComplete: 0.5f
		);
	}

	private void ShowGameStart(System.Action onComplete = null)
	{
		// onComplete is not used, and the game starts at once.
		StartGameFlow();
	}

	private void DismissGameStart(System.Action onComplete = null)
	{
		// Runs the callback at once, with no animation.
		onComplete();
	}

	private void ShowCreateAccount(System.Action onComplete = null)
	{
		view.ShowGrowButton(view.facebookButton, null);

		// Wait for appear effect
		Common.RunDelayAction(() => {
			view.ShowGrowButton(view.guestButton, () => {
				canInteraction = true;
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}, 0.05f);
	}

	private void DismissCreateAccount(System.Action onComplete)
	{
		// Cleared at once, before the buttons animate away.
		canInteraction = false;

		view.DismissGrowButton(view.facebookButton, null);

		Common.RunDelayAction(() => {
			view.DismissGrowButton(view.guestButton, () => {
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}, 0.05f);
	}
}
