/*
 * Builds the scene and drives it from typed commands: the constructor resets the engine stub, the
 * messenger, PlayerPrefs and the game's statics, then creates the objects and fills their
 * inspector fields. Do checks a command, Run acts on the scene and runs frames through
 * Engine.Frame, and Status reports. No behaviour has had Awake or Start when the constructor
 * returns, and the first frame of the first command runs them; UIGamePause.instance, which Start
 * sets, exists only after that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part, since Unity can't run here: builds the scene in code with the public fields that
/// Unity's inspector would set, runs frames of 1/30 s and turns typed commands into input.
/// </summary>
public class Scene {
	
	public GameObject PlayerObj;
	public Player Player;
	public UIGameIn Hud;
	public GameController GameCtrl;
	public GameObject FireBtn, PausePanel, ExitPanel, RevivePanel, Mover;
	public UILabel MessageText;
	
	// Each command with the count of its arguments.
	static Dictionary<string, int> commands = new Dictionary<string, int> {
		{"wait", 1}, {"key", 2}, {"stick", 3}, {"fire", 1}, {"press", 1}, {"slider", 1},
		{"resume", 0}, {"back", 0}, {"exit", 1}, {"hit", 1}, {"video", 1}, {"set", 2}
	};
	
	// keepSaves keeps PlayerPrefs, as a second start of the game would have them.
	public Scene (bool keepSaves = false) {
		// Clear empties the objects, pending calls, held keys and the clock, and Cleanup drops the
		// listeners of an earlier Scene's behaviours, so a second Scene in one process starts like
		// the first.
		Engine.Clear();
		Messenger.Cleanup();
		// This must come before the statics are rebuilt, since Data's initialisers read
		// PlayerPrefs.
		if(!keepSaves)
			PlayerPrefs.DeleteAll();
		// The game's statics as a new process has them: cleared, then their initialisers run again
		// (Data loads again from PlayerPrefs).
		foreach (Type t in typeof(Data).Assembly.GetTypes().Where(t => t == typeof(Data) || t.IsSubclassOf(typeof(MonoBehaviour)))) {
			// Every static goes back to zero or null first, so fields without an initialiser, such
			// as Data.SheJiShu or the instance fields, also lose the last run's values.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			// By itself a type initialiser runs only once per process, so it is called here to run
			// the field initialisers again; without this call Data's arrays would stay null.
			if (t.TypeInitializer != null)
				unsafe { ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
		}
		
		Box("Ground", 0, -0.5f, 0, 40, 1, 40);
		// Head and body stand 10 ahead on z. A ray from the camera (height 1.7) along +z meets
		// Head, which spans y 1.45 to 1.95, at z 9.75.
		Box("Head", 0, 1.7f, 10, 0.5f, 0.5f, 0.5f).tag = "GangsterHead";
		Box("Body", 0, 1, 10, 0.5f, 0.5f, 0.5f).tag = "GangsterBody";
		Box("Medkit", 3, 1.7f, 10, 2, 0.5f, 0.5f).tag = "Medical";
		Box("Wall", 0, 5, 15, 40, 10, 1);
		// Objects under this inactive parent get no frame calls, no collisions and no Find.
		// Instantiate's clones are new roots and so are active.
		GameObject prefabs = Make("Prefabs", null, 0, 0, 0);
		prefabs.SetActive(false);
		
		PlayerObj = Make("_Player", null, 0, 0, 0);
		PlayerObj.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		Player = PlayerObj.AddComponent<Player>();
		Fill(PlayerObj.AddComponent<Weapon>(), null);
		Player.PlayerCtrl = Make("PlayerCtrl", PlayerObj, 0, 1.7f, 0);
		Make("Main Camera", Player.PlayerCtrl, 0, 0, 0).AddComponent<Camera>().gameObject.tag = "MainCamera";
		Player.WeaponObject = Make("WeaponObject", Player.PlayerCtrl, 0.3f, -0.3f, 0.5f);
		Player.MuzzlePos = Make("shootPos", Player.PlayerCtrl, 0.3f, -0.2f, 1).transform;
		Player.FireEffect = Make("MuzzleFlash", PlayerObj, 0, 0, 0).AddComponent<ParticleSystem>();
		Player.Grenade = Make("Grenade", prefabs, 0, 0, 0);
		Player.Grenade.AddComponent<Rigidbody>();
		Player.CanShotLayerMask.value = -1;
		
		GameObject ui = Make("UI", null, 0, 0, 0);
		Hud = ui.AddComponent<UIGameIn>();
		Hud.GameInUI = Make("GameInUI", ui, 0, 0, 0);
		Hud.TimeText = Make("TimeText", Make("TimeBg", Hud.GameInUI, 0, 0, 0), 0, 0, 0).AddComponent<UILabel>();
		Hud.ReviveUI = ui.AddComponent<ShowRevive>();
		// Fill only creates fields that are still null, so it comes after the ones set above; what
		// it makes goes under GameInUI.
		Fill(Hud, Hud.GameInUI);
		Hud.CameraFovSlider.sliderValue = 0.5f;
		FireBtn = Make("FireBtn", Hud.GameInUI, 0, 0, 0);
		FireBtn.AddComponent<FireButton>();
		RevivePanel = Hud.ReviveUI.ReviveUIObj = Make("ReviveUI", ui, 0, 0, 0);
		RevivePanel.SetActive(false);
		ExitPanel = ui.AddComponent<UIGameExit>().exitUIObj = Make("ExitUI", ui, 0, 0, 0);
		PausePanel = ui.AddComponent<UIGamePause>().pauseUIObj = Make("PauseUI", ui, 0, 0, 0);
		MessageText = ui.AddComponent<ShowMessageInfo>().MessageText = Make("MessageText", ui, 0, 0, 0).AddComponent<UILabel>();
		
		Fill(Make("AudioManager", null, 0, 0, 0).AddComponent<AudioManager>(), null);
		Make("SceneAudio", null, 0, 0, 0).AddComponent<SceneAudio>().audioClips = new[] { new AudioClip { name = "ambient" } };
		Mover = Make("SimpleMove", null, 0, 0, -5);
		Mover.AddComponent<SimpleMove>();
		
		// Created last, so within each frame its Awake, Start and Update come after those of the
		// player and the HUD.
		GameCtrl = Make("GameController", null, 0, 0, 0).AddComponent<GameController>();
		GameCtrl.HitBodyEffect = Make("HitBodyEffect", prefabs, 0, 0, 0);
		GameCtrl.HitGroundEffect = Make("HitGroundEffect", prefabs, 0, 0, 0);
		Fill(GameCtrl, ui);
	}
	
	static GameObject Make (string name, GameObject parent, float x, float y, float z) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent ? parent.transform : null;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	
	static GameObject Box (string name, float x, float y, float z, float sx, float sy, float sz) {
		GameObject go = Make(name, null, x, y, z);
		go.AddComponent<BoxCollider>().size = new Vector3(sx, sy, sz);
		return go;
	}
	
	// Sets each public field left empty, as the inspector would: an object of the field's name, or a blank clip.
	static void Fill (MonoBehaviour b, GameObject parent) {
		// Only null fields declared by the behaviour's own class are filled; inherited and
		// value-type fields are left alone. A component-type field gets a new object named after
		// it that holds the component: GameController.AimTexture1 becomes an object AimTexture1
		// with a GUITexture.
		foreach (FieldInfo f in b.GetType().GetFields().Where(f => !f.IsStatic && f.DeclaringType == b.GetType() && f.GetValue(b) == null)) {
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(b, new AudioClip { name = f.Name });
			else if (f.FieldType == typeof(GameObject))
				f.SetValue(b, Make(f.Name, parent, 0, 0, 0));
			else
				f.SetValue(b, Make(f.Name, parent, 0, 0, 0).AddComponent(f.FieldType));
		}
	}
	
	static float Number (string s) {
		float v;
		// The invariant culture reads '0.5' the same under any locale; NaN and infinities are
		// refused as well.
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) || !float.IsFinite(v))
			throw new FormatException();
		return v;
	}
	
	// Runs S seconds of frames, one frame at the least.
	static void Frames (float s) {
		// 'wait 1' runs 30 frames and 'wait 0.5' runs 15; 'wait 0.01' (0.3 rounds to 0) or a
		// negative time runs one.
		for (int i = Math.Max(1, (int)Math.Round(s * 30)); i > 0; i--)
			Engine.Frame(1 / 30f);
	}
	
	/// <summary>
	/// Runs one command and returns the status line, or says that it can't read the command and
	/// changes nothing. `set` runs no frame, so typed first it takes effect at the start.
	/// </summary>
	public string Do (string line) {
		// Any run of spaces separates words, and the count must match the table: 'key W 0.5'
		// passes, while 'key W' is refused before anything runs.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int count;
		if (a.Length == 0 || !commands.TryGetValue(a[0], out count) || a.Length != count + 1)
			return "can't read: " + line;
		try {
			Run(a);
		} catch (FormatException) {
			return "can't read: " + line;
		}
		return Status();
	}
	
	// A command that takes no time runs one frame.
	void Run (string[] a) {
		float s;
		switch (a[0]) {
		case "wait":
			Frames(Number(a[1]));
			return;
		case "key":
			s = Number(a[2]);
			Input.Held.Add(a[1]);
			Frames(s);
			Input.Held.Remove(a[1]);
			return;
		case "stick":
			Vector2 stick = new Vector2(Number(a[1]), Number(a[2]));
			s = Number(a[3]);
			RuntimePlatform platform = Application.platform;
			// The platform reads as Android and the stick sits at the given position only for
			// these frames. Afterwards both go back, the stick to zero.
			Application.platform = RuntimePlatform.Android;
			GameCtrl.JoystickS.position = stick;
			Frames(s);
			GameCtrl.JoystickS.position = new Vector2();
			Application.platform = platform;
			return;
		case "fire":
			s = Number(a[1]);
			FireBtn.SendMessage("OnPress", true);
			Frames(s);
			FireBtn.SendMessage("OnPress", false);
			return;
		case "press":
			Hud.GameInBtnClick(a[1]);
			break;
		case "slider":
			Hud.CameraFovSlider.sliderValue = Number(a[1]);
			Hud.DoCameraFovS();
			break;
		case "resume":
			UIGamePause.instance.ShowPauseUI(false);
			break;
		case "back":
			// Engine.Frame clears Down when a frame ends, so Escape reads as pressed in exactly
			// the one frame run below.
			Input.Down.Add("Escape");
			break;
		case "exit":
			UIGameExit.instance.ExitUIBtnClick(a[1]);
			break;
		case "hit":
			PlayerObj.SendMessage("ApplyDamage", Number(a[1]));
			break;
		case "video":
			if (a[1] != "yes" && a[1] != "no")
				throw new FormatException();
			Messenger<bool>.Broadcast("ReviveVideoBack", a[1] == "yes");
			break;
		case "set":
			Set(a[1], a[2]);
			return;
		}
		// Frames(0) runs one frame, so Status shows the state after Update has seen the action.
		Frames(0);
	}
	
	// A Data field, as the menus outside these scripts set it.
	static void Set (string field, string value) {
		// The int cast cuts map and coins toward zero ('set coins 12.9' gives 12), and coins are
		// saved to PlayerPrefs too. mode takes the enum's names in any case.
		if (field == "map")
			Data.CurMapIndex = (int)Number(value);
		else if (field == "coins")
			Data.BaoCunJinbiShu((int)Number(value));
		else if (field == "mode" && Enum.TryParse(value, true, out Data.MoShi)) {
		} else if (field == "sound" && (value == "on" || value == "off"))
			Data.ShenyinKai = value == "on";
		else
			throw new FormatException();
	}
	
	public string Status () {
		Camera cam = Camera.main;
		Func<UILabel, string> shown = l => l.gameObject.activeInHierarchy ? l.text : "-";
		Func<string, int> made = name => Engine.Objects.Count(o => o.name == name + "(Clone)");
		// This uses activeSelf, so a panel counts as shown even under a hidden parent.
		string panels = string.Join(",", new[] { Hud.SimpleTutorial, PausePanel, ExitPanel, RevivePanel }.Where(p => p.activeSelf).Select(p => p.name));
		string sounds = string.Join(",", Engine.Objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(s => s.isPlaying).Select(s => s.clip.name));
		// {26} appends ' over' straight after the game state. aim is 2 while AimTexture2 is
		// enabled, else 1 for AimTexture1, else 0.
		return string.Format(CultureInfo.InvariantCulture,
			"t {0:0.00} pos {1} eye {2:0.00} {3}{26} life {4} clip {5} grenades {6} medkits {7} coins {8} kills {9} timer {10} weapon {11} scope {12} fov {13:0.0} shots {14}/{15}/{16} aim {17} flash {18} msg '{19}' panels {20} effects {21}/{22} thrown {23} sounds {24} mover {25}",
			Time.time, PlayerObj.transform.position, Player.PlayerCtrl.transform.position.y, Data.YouxiZhuangTai,
			shown(Hud.BloodVauleText), shown(Hud.GunClipText), shown(Hud.GrenadeCountText), shown(Hud.MedicalCountText),
			shown(Hud.CoinCountText), shown(Hud.KillCountText), shown(Hud.TimeText), Data.ShiYongQiang,
			Player.isSight ? "on" : "off", cam.fov, Data.SheJiShu, Data.SheZhongShu, Data.HeadShotCount,
			GameCtrl.AimTexture2.enabled ? 2 : GameCtrl.AimTexture1.enabled ? 1 : 0, Player.FireEffect.isPlaying ? "on" : "off",
			shown(MessageText), panels == "" ? "none" : panels, made("HitBodyEffect"), made("HitGroundEffect"), made("Grenade"),
			sounds == "" ? "none" : sounds, Mover.transform.position, Player.isGameOver ? " over" : "");
	}
}
