/*
 * Drives one race screen through a phase machine: LOADING, GAME, RACE_DONE and DISCONNECTED. When
 * the view walks in, PreloadGame builds the playground, interface and players step by step while
 * reporting local progress. Its last step installs a GamePlayHandler whose callbacks feed the
 * countdown, disconnect and finish paths. FixedUpdate dispatches on the phase: it polls load
 * status in LOADING and forwards ticks to the handler in GAME. The match is read from the view
 * parameters in OnPreLoading, which must run before the walk-in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Gameplay_View : View {
	public enum Phase {
		NONE,
		LOADING,
		GAME,
		RACE_DONE,
		DISCONNECTED
	}

	protected override ViewIndex _GetViewIndex() { return ViewIndex.GAMEPLAY; }
	public PlaygroundControl playgroundControl { get { return Game.GetActivity().playgroundControl; } }
	public	GameObject		loadingPanel_Prefab;
	private	Gameplay_Loading loadingPanel;
	public	Transform		loadingContainer_T;


	public	Data.Match		match;
	private	Phase			phase = Phase.NONE;
	private GameLoadingHandler	gameloadingHandler;
	/// <summary>
	/// The interval, in seconds, between progress reports sent while waiting for every player to
	/// finish loading.
	/// </summary>
	public	float			loadingPackageInterval = 0.2f;	
	private	float			loadingPackageElapsedTime;


	public	Transform		gameInterfaceContainer_T;
	private	Gameplay_Interface	gameInterface;

	//
	// 讀取畫面
	//
	public override void OnPreLoading(Action onComplete) {
		match = _viewData.GetParam<Data.Match>("match");
		gameloadingHandler = new GameLoadingHandler(match);
		base.OnPreLoading(onComplete);
	}

	// 讀取等候
	private void OnLoadingUpdate() {
		// Progress sends are throttled. Elapsed time builds up on ticks that do not send and
		// resets on the tick that does; with 0.2 s and 0.02 s steps, about ten ticks pass between
		// sends.
		if (loadingPackageElapsedTime >= loadingPackageInterval) {
			loadingPackageElapsedTime = 0f;
			gameloadingHandler.SendMyProgress();
		} else loadingPackageElapsedTime += Time.deltaTime;
		// One last report goes out before the phase switches to GAME. The handler reference is
		// then dropped, so OnLoadingUpdate stops running.
		if (match.isAllPlayerLoadComplete) {
			gameloadingHandler.SendMyProgress();	
			phase = Phase.GAME;
			gameloadingHandler = null;
		}
		if (loadingPanel != null) 
			loadingPanel.Refresh();
	}
	
	// 讀取結束
	private void OnCountDown(int counter = 10) {
		if (counter == 5) {
			phase = Phase.GAME;
			gameloadingHandler = null;
		} else if (counter == 4) {
			loadingPanel.WalkOut(delegate() {
				if (loadingPanel != null)
					DestroyObject(loadingPanel.gameObject);
			}, 1.0f);
		} else if (counter == 3) {
			AudioManager.sfx.Play(SfxIds.UI_COUNT_DOWN_321);
			gameInterface.ShowCounter(3);
		} else if (counter == 2) {
			AudioManager.sfx.Play(SfxIds.UI_COUNT_DOWN_321);
			gameInterface.ShowCounter(2);
		} else if (counter == 1) {
			AudioManager.sfx.Play(SfxIds.UI_COUNT_DOWN_321);
			gameInterface.ShowCounter(1);
		} else if (counter == 0) {
			AudioManager.sfx.Play(SfxIds.UI_COUNT_DOWN_GO);
			gameInterface.ShowCounter(0);
			match.gamePlayHandler.RpcSimplePlayerEvent(match.me, EventPackageType.START_RUN);
			match.GameStart();
		}
	}
	
	// 斷線 
	private void OnDisconnected() {
		// Setting DISCONNECTED stops FixedUpdate from ticking the handler while the dialog is
		// shown.
		phase = Phase.DISCONNECTED;
		gameInterface.SetMaskAlpha(0.7f, delegate() {
			DialogSetting ds = new DialogSetting();
			ds.SetTitle("@error.game.disconnected.title");
			ds.SetSubTitle("@error.game.disconnected.description");
			ds.AddButton("@error.game.disconnected.action", delegate() {
				StartQuitGameFlow(delegate() {
					ViewController.SwitchView(ViewIndex.HOME);		
				});
			});
			DialogController.Show(ds);

		});
	}

	/// <summary>
	/// Fades the mask to fully opaque and tears down the interface and playground behind it. It
	/// then fades back to clear before onComplete switches the view.
	/// </summary>
	private void StartQuitGameFlow(Action onComplete) {
		gameInterface.SetMaskAlpha(1f, delegate() {
			gameInterface.ForceUnloadUI();
			playgroundControl.CleanUp();
			gameInterface.SetMaskAlpha(0f, onComplete);
		});
	}

	//
	// 遊戲主流程
	//
	public override void OnWalkedIn() {
		phase = Phase.LOADING;
		StartCoroutine(PreloadGame());
		base.OnWalkedIn();
	}

	/// <summary>
	/// Each yield of the bool returned by SetLoadingProgress waits one frame, which spreads the
	/// setup steps over frames. Reported progress runs 1, 2, 2, 10, 60, 70, 80, 85, 95, 100.
	/// </summary>
	public IEnumerator PreloadGame() {	
		playgroundControl.Setup(match);
		yield return SetLoadingProgress(1);
	
		loadingPanel = InstantiateAt<Gameplay_Loading>(loadingPanel_Prefab, loadingContainer_T);
		loadingPanel.Setup();
		yield return SetLoadingProgress(2);

		loadingPanel.WalkIn(delegate() {
		}, 0.45f);
		yield return new WaitForSeconds(0.5f);
		yield return SetLoadingProgress(2);
		
		// CleanUp runs after Setup, clearing the playground before the stage and players are built
		// on it.
		playgroundControl.CleanUp();
		yield return SetLoadingProgress(10);
		playgroundControl.SetStage();
		yield return SetLoadingProgress(60);
		gameInterface = Gameplay_Interface.Create(gameInterfaceContainer_T);
		// The interface must exist before the handler is created, because the countdown and finish
		// callbacks call into it.
		match.gameplayInterface = gameInterface;
		yield return SetLoadingProgress(70);
		playgroundControl.SetPlayers();
		yield return SetLoadingProgress(80);
		playgroundControl.ReorderPlayers();
		yield return new WaitForSeconds(0.5f);
		yield return SetLoadingProgress(85);
		playgroundControl.SetCamera();
		yield return SetLoadingProgress(95);
		match.gamePlayHandler = new GamePlayHandler(match, OnCountDown, OnDisconnected, delegate() {
			// RACE_DONE stops FixedUpdate from ticking the handler and blocks button forwarding to
			// the interface while the 1.5 s delay runs.
			phase = Phase.RACE_DONE;
			AudioManager.sfx.Play(SfxIds.UI_GAME_FINISH);
			gameInterface.ShowCounter(4);
			Common.RunDelayAction(delegate() {
				StartQuitGameFlow(delegate() {
					ViewController.SwitchView(ViewIndex.RESULT);
				});
			}, 1.5f);
		});
		yield return new WaitForSeconds(0.5f);
		yield return SetLoadingProgress(100);
	}
		
	/// <summary>
	/// Only the local, AI and disconnected players receive the value here; other players' progress
	/// is left untouched. The method always returns true so that its result can be yielded.
	/// </summary>
	bool SetLoadingProgress(int progress) {
		foreach(Data.Player p in match.players) {
			if (p.isMe || p.isAI || p.isDisconnected)
				p.loadingProgress = progress;
		}
		return true;
	}
	
	//
	// 遊戲主時間 FixedUpdate
	//
	private void FixedUpdate() {
		switch(phase) {
		case Phase.LOADING: 
			OnLoadingUpdate(); break;	
		case Phase.GAME: 	
			match.gamePlayHandler.OnFixedUpdate(); break;
		}
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
        if(buttonEventId == ButtonEventId.DOWN){
			// Interface input is forwarded only after the race has started and before RACE_DONE.
			if (match.isRaceStarted && gameInterface != null && phase != Phase.RACE_DONE)
				gameInterface.OnButtonEvent(button, buttonEventId, touchEvent);
            // The emotion panel gets the touch only once the match, the local player and that
            // player's control all exist.
            if(match == null) return;
            if(match.me == null) return;
            if(match.me.playerControl == null) return;
		    gameInterface.emotionPanel.OnTouchDown(button);        
        }
		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}
}
