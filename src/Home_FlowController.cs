/*
 * Runs the home-screen start steps in order from the constructor. It runs the daily update first,
 * then claims unclaimed rewards one at a time, then calls onFlowComplete. If the daily update
 * fails, a restart dialog is shown and onFlowComplete is never called.
 */
using System;
using System.Linq;

public class Home_FlowController
{
		public Home_FlowController (System.Action onFlowComplete)
		{
				DailyUpdateFlow (() => { 
						ClaimRewardFlow (() => { 
								onFlowComplete();
						});
				});
		}





		public void DailyUpdateFlow (Action onComplete)
		{
				// Logs in again with the stored account only when the daily timer has expired.
				// Every callback path except a successful account setup leads to the failure
				// dialog.
				if(Game.runtimeData.dailyUpdateTimer.isExpired){
						Data.AccountData data = new Data.AccountData ();

						new API.User.Login (data.uid, data.secret, (bool isAccountSetup) => {
								if (isAccountSetup) {
										onComplete ();
								} else {
										OnDailyUpdateFail ();
								}
						}, () => {
								OnDailyUpdateFail ();
						}, () => {
								OnDailyUpdateFail ();
						}, (string url) => {
								OnDailyUpdateFail ();
						}, (string url) => {
								OnDailyUpdateFail ();
						}).Request (true);
				}else{
						onComplete ();
				}
		}

		void OnDailyUpdateFail ()
		{
				DialogSetting dialog = new DialogSetting ();
				dialog.SetTitle ("@error.apireject.title");
				dialog.SetSubTitle ("@error.system.message");
				dialog.AddButton ("@button.restart", () => {
						// Reloads scene index 0.
						UnityEngine.Application.LoadLevel (0);
				});
				DialogController.Show (dialog);
		}

		/// <summary>
		/// Claims the first unclaimed key and calls itself again from the claim callback. It
		/// repeats until haveUnclaimedReward is false, so claims run one after another.
		/// </summary>
		void ClaimRewardFlow (System.Action onComplete)
		{
				if (Game.runtimeData.rewardController.haveUnclaimedReward) {
						Game.runtimeData.rewardController.ClaimReward (Game.runtimeData.rewardController.unclaimedRewards.Keys.First (), () => {
								ClaimRewardFlow (onComplete);
						});
				} else {
						onComplete ();
				}
		}
}
