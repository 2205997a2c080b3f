using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The race ground of the activity: builds the stage from the match's tracks, puts the runners on
/// it, follows the local runner with the race camera and passes the race buttons on.
/// </summary>
public class PlaygroundControl : iMono {
	public GamePlayerCameraControl gamePlayerCameraControl;
	public GameplayItemController itemController;

	[HideInInspector] public Data.Match match;
	[HideInInspector] public Stage stage;
	[HideInInspector] public PlayerControl mainPlayerControl;
	[HideInInspector] public List<Transform> respawnPoints = new List<Transform>();

	/// <summary>
	/// The stage of one race: the sections of the match's tracks laid end to end from x 40, where
	/// Data.Player.currentTrackX starts counting. Runners, fired items and skills live in its space.
	/// </summary>
	public class Stage : iMono {
		public const float startX = 40f;
		public float trackTotalLength;
		public float deepPoint;
		public Vector3 trackEndPoint;
		public List<Vector3> theBoxPoints = new List<Vector3>();
		public List<Pattern> patterns = new List<Pattern>();

		/// <summary>
		/// Unknown section ids are skipped. Each section starts where the last one's endPoint left
		/// off; deepPoint is the lowest height the track reaches.
		/// </summary>
		public void Build(int[] tracks) {
			RSProductionData data = RSProductionData.Get();
			Vector3 origin = new Vector3(startX, 0, 0);
			foreach (int track in tracks) {
				SectionPreset preset;
				if (!data.sectionPresetDict.TryGetValue((StageSectionId)track, out preset)) {
					continue;
				}
				Section section = new Section { sectionPreset = preset };
				foreach (SectionPreset.PatternData patternData in preset.patternDataArray) {
					Pattern pattern = new GameObject("Pattern" + (int)patternData.patternId).AddComponent<Pattern>();
					pattern.transform.parent = transform;
					pattern.transform.localPosition = origin + patternData.position;
					pattern.Setup(section, patternData);
					patterns.Add(pattern);
					deepPoint = Mathf.Min(deepPoint, pattern.localY);
				}
				foreach (SectionPreset.SpecialData special in preset.specialDataArray) {
					Place("Stages/Specials/" + (int)special.specialId, transform, origin + special.position);
				}
				foreach (SectionPreset.ObstructData obstruct in preset.obstructDataArray) {
					Place("Stages/Obstructs/" + (int)obstruct.obstructId, transform, origin + obstruct.position);
				}
				origin += new Vector3(preset.endPoint.x, preset.endPoint.y, 0);
				deepPoint = Mathf.Min(deepPoint, origin.y);
			}
			trackEndPoint = origin;
			trackTotalLength = origin.x - startX;
			// Item boxes in stage space, nearest first, for the AI drivers.
			foreach (StageColliderObject sco in GetComponentsInChildren<StageColliderObject>(true)) {
				if (sco.colliderType == GameplayColliderType.THE_BOX) {
					theBoxPoints.Add(sco.transform.position - transform.position);
				}
			}
			theBoxPoints.Sort((Vector3 x, Vector3 y) => x.x.CompareTo(y.x));
		}
	}

	public class Section {
		public SectionPreset sectionPreset;
	}

	/// <summary>
	/// One pattern of a section, dressed in a theme of that pattern; the colliders of its model
	/// know it as their parentPattern.
	/// </summary>
	public class Pattern : iMono {
		public Section parentSection;
		public PatternThemePreset themePreset;

		public void Setup(Section parentSection, SectionPreset.PatternData patternData) {
			this.parentSection = parentSection;
			RSProductionData data = RSProductionData.Get();
			List<string> themes = new List<string>();
			if (!patternData.isRandomAllStyle) {
				themes.AddRange(patternData.themePresetIds);
			} else if (data.patternThemeMapDict.ContainsKey(patternData.patternId)) {
				themes.AddRange(data.patternThemeMapDict[patternData.patternId]);
			}
			themes = themes.FindAll(id => data.patternThemePresetDict.ContainsKey(id));
			if (themes.Count > 0) {
				themePreset = data.patternThemePresetDict[themes[Random.Range(0, themes.Count)]];
				foreach (PatternThemePreset.DecorationData decoration in themePreset.decorationArray) {
					Place("Stages/Decorations/" + (int)decoration.decorationId, transform, decoration.position);
				}
			}
			Place("Stages/Patterns/" + (int)patternData.patternId, transform, Vector3.zero);
			foreach (StageColliderObject sco in GetComponentsInChildren<StageColliderObject>(true)) {
				sco.parentPattern = this;
			}
		}
	}

	/// <summary>
	/// Places a copy of the stage prefab at the path; a path with no prefab places nothing.
	/// </summary>
	private static void Place(string path, Transform parent, Vector3 localPosition) {
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab != null) {
			prefab.InstantiateAt(parent).transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// A new match drops the handlers of the one before, so they no longer hear the room.
	/// </summary>
	public void Setup(Data.Match match) {
		if (this.match != null && this.match != match) {
			this.match.Clear();
		}
		this.match = match;
	}

	/// <summary>
	/// Removes the stage with its runners and items. The match stays, as the result screen reads it.
	/// </summary>
	public void CleanUp() {
		itemController.StopAllCoroutines();
		if (stage != null) {
			DestroyObject(stage.gameObject);
		}
		stage = null;
		mainPlayerControl = null;
		respawnPoints = new List<Transform>();
	}

	public void SetStage() {
		stage = Child(transform, "Stage").AddComponent<Stage>();
		stage.Build(match.tracks);
		respawnPoints = stage.patterns.ConvertAll(pattern => pattern.transform);
	}

	public void SetPlayers() {
		foreach (Data.Player player in match.players) {
			PlayerControl playerControl = CreatePlayer(player);
			player.playerControl = playerControl;
			playerControl.Setup(match, player);
			if (player.isMe) {
				mainPlayerControl = playerControl;
			}
		}
	}

	/// <summary>
	/// Lines every runner up at the start. Runners share one line, so their models are set apart
	/// in depth by match order, the local runner in front.
	/// </summary>
	public void ReorderPlayers() {
		List<Data.Player> players = match.players.OrderBy(player => player.isMe ? -1 : player.order).ToList();
		for (int i = 0; i < players.Count; i++) {
			players[i].playerControl.physicsControl.transform.localPosition = new Vector3(Stage.startX, 0, 0);
			players[i].playerControl.visableObjectControl.characterObject.transform.localPosition = new Vector3(0, 0, i * 0.6f);
		}
	}

	public void SetCamera() {
		gamePlayerCameraControl.Setup(this);
	}

	/// <summary>
	/// Every runner's START_RUN event lands here; the first one sets all runners running.
	/// </summary>
	public void RaceStart() {
		if (match.isRaceStarted) {
			return;
		}
		match.isRaceStarted = true;
		foreach (Data.Player player in match.players) {
			player.playerControl.SetActionManage(ActionManager.Type.RUNNING);
		}
	}

	public void PlayerActionFire() {
		if (mainPlayerControl != null) {
			mainPlayerControl.ActionFire();
		}
	}

	public void PlayerItemFire() {
		if (mainPlayerControl != null) {
			mainPlayerControl.ItemFire();
		}
	}

	public void PlayerUseSkill() {
		if (mainPlayerControl != null) {
			mainPlayerControl.UseSkill();
		}
	}

	public void PlayerEmotionSend(int emotionId) {
		if (mainPlayerControl == null || match.isDisconnected) {
			return;
		}
		EventPackage eventPackage = new EventPackage(match.me, EventPackageType.EMOTION);
		eventPackage.emotionId = emotionId;
		match.gamePlayHandler.RpcFullPlayerEvent(eventPackage);
	}

	/// <summary>
	/// Puts a runner together: the control on the root; the physics body, the model holder, the
	/// companion joints and the AI driver below it, each joined back to the control.
	/// </summary>
	private PlayerControl CreatePlayer(Data.Player player) {
		PlayerControl pc = Child(stage.transform, "Player" + player.searchKey).AddComponent<PlayerControl>();

		GameObject body = Child(pc.transform, "Physics");
		body.AddComponent<Rigidbody>();
		body.AddComponent<ConstantForce>();
		pc.physicsControl = body.AddComponent<PlayerPhysicsControl>();
		pc.physicsControl.playerControl = pc;
		pc.physicsControl.capsuleCollider = body.AddComponent<CapsuleCollider>();
		pc.physicsControl.positionRoot = Child(body.transform, "Root");
		pc.physicsControl.positionTop = Child(body.transform, "Top");

		pc.visableObjectControl = Child(pc.transform, "Visable").AddComponent<PlayerVisableObjectControl>();
		pc.visableObjectControl.playerControl = pc;
		pc.visableObjectControl.speaker = pc.visableObjectControl.gameObject.AddComponent<AudioSource>();
		pc.visableObjectControl.effectContainer = Child(pc.visableObjectControl.transform, "Effects").transform;
		pc.myArrowSprite = Child(pc.visableObjectControl.transform, "Arrow").AddComponent<tk2dSprite>();

		pc.fairyControl = Child(pc.transform, "Fairy").AddComponent<PlayerFaiyControl>();
		pc.visableObjectControl.faiyControl = pc.fairyControl;
		pc.fairyControl.faiyJoint_T = Child(pc.fairyControl.transform, "FaiyJoint").transform;
		pc.fairyControl.faiyFollowingJoint_T = Child(pc.fairyControl.faiyJoint_T, "Following").transform;
		pc.fairyControl.faiyInnerJoint_T = Child(pc.fairyControl.faiyFollowingJoint_T, "Inner").transform;
		pc.fairyControl.chasingJoint_T = Child(pc.fairyControl.transform, "Chasing").transform;
		pc.fairyControl.chasingPoint_T = Child(pc.fairyControl.chasingJoint_T, "ChasingPoint").transform;
		pc.fairyControl.facingPoint_T = Child(pc.fairyControl.chasingJoint_T, "FacingPoint").transform;

		PlayerAIControl aiControl = Child(pc.transform, "AI").AddComponent<PlayerAIControl>();
		aiControl.playerControl = pc;
		aiControl.playerAIDetection = Child(aiControl.transform, "Detection").AddComponent<PlayerAIDetection>();
		aiControl.playerAIDetection.aiControl = aiControl;
		aiControl.playerAIDetection.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		return pc;
	}

	private static GameObject Child(Transform parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
