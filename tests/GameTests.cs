/*
 * Drives the game through one `Scene` per test by sending it typed command lines such as "wait",
 * "key", "press", "fire" and "hit". The tests then check the HUD texts, the static `Data` and
 * `Player` fields, the camera and the status text. The `Do` helper fails a test when the scene
 * replies that it cannot read a command. The `Eye` and `Pos` properties read the player's camera
 * height and body position after the commands have run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts a new scene and plays it with the host's typed commands. One class, so the tests
// run one at a time: the game's state is static.
public class GameTests {
	
	/// <summary>
	/// Each test gets a fresh scene from this initializer; tests that reassign `s` start a second
	/// run within the same test.
	/// </summary>
	Scene s = new Scene();
	
	/// <summary>
	/// Sends each line in order and fails as soon as a reply contains "can't read", so a mistyped
	/// command cannot pass silently.
	/// </summary>
	void Do (params string[] lines) {
		foreach (string line in lines)
			Assert.DoesNotContain("can't read", s.Do(line));
	}
	
	/// <summary>
	/// Camera height, read from the controller transform, which the crouch test expects to be 1
	/// after `StandBtn` and 1.7 after `SquatBtn`.
	/// </summary>
	float Eye { get { return s.Player.PlayerCtrl.transform.position.y; } }
	Vector3 Pos { get { return s.PlayerObj.transform.position; } }
	
	[Fact]
	public void StartShowsTheHudTimerAndTutorialOnlyOnce () {
		// Waiting 1.1 seconds lets the timer show a whole second, "00:01".
		Do("wait 1.1");
		Assert.Equal(Data.GState.GAME_PLAY, Data.YouxiZhuangTai);
		Assert.True(s.Hud.GameInUI.activeSelf);
		Assert.Equal("00:01", s.Hud.TimeText.text);
		Assert.True(s.Hud.SimpleTutorial.activeSelf);
		Do("wait 4");
		Assert.False(s.Hud.SimpleTutorial.activeSelf);
		// The second scene is started with `true` and set to Custom mode; in it neither the
		// tutorial nor the timer is expected to show.
		s = new Scene(true);
		Do("set mode Custom", "wait 1");
		Assert.False(s.Hud.SimpleTutorial.activeSelf);
		Assert.False(s.Hud.TimeText.gameObject.activeInHierarchy);
	}
	
	[Fact]
	public void MoveSwaysTheGunAndStopsInTheDeadZone () {
		// One second holding W is expected to move between 3 and 5 units forward; right after
		// release the gun is still off its rest position of 0.5, and 0.1 seconds later it has
		// settled.
		Do("wait 1", "key w 1");
		Assert.InRange(Pos.z, 3, 5);
		Assert.Contains("FootStepClip", s.Status());
		Assert.NotEqual(0.5f, s.Player.WeaponObject.transform.localPosition.z);
		Do("wait 0.1");
		Assert.Equal(0.5f, s.Player.WeaponObject.transform.localPosition.z, 4);
		// A stick input of 0.1 on both axes is expected to add no movement, so z stays in the same
		// range.
		Do("stick 0.1 0.1 1");
		Assert.InRange(Pos.z, 3, 5);
		Do("press StandBtn", "stick 0.5 0 1");
		Assert.InRange(Pos.x, 1, 2.5f);
	}
	
	[Fact]
	public void CrouchDropsTheEyeAndStandingRestoresItExactly () {
		Do("wait 1", "press StandBtn");
		Assert.Equal(1f, Eye, 4);
		Do("press SquatBtn");
		Assert.Equal(1.7f, Eye);
	}
	
	[Fact]
	public void JumpRisesAndLandsButNotWhileCrouched () {
		// After 0.2 seconds the player is above 0.5, and one more second brings them back to 0;
		// jumping after `StandBtn` is expected to leave y at 0.
		Do("wait 1", "press JumpBtn", "wait 0.2");
		Assert.True(Pos.y > 0.5f);
		Do("wait 1");
		Assert.Equal(0, Pos.y);
		Do("press StandBtn", "press JumpBtn", "wait 0.2");
		Assert.Equal(0, Pos.y);
	}
	
	[Fact]
	public void FireHitsTheHeadStandingAndTheBodyCrouched () {
		// One second of fire while standing is expected to spend 6 of the 30 rounds, leaving
		// "24/3", with all 6 hits counted as head shots.
		Do("wait 1", "fire 1");
		Assert.Equal(6, Data.HeadShotCount);
		Assert.Equal(6, Data.SheZhongShu);
		Assert.Equal("24/3", s.Hud.GunClipText.text);
		Assert.Contains("flash off", s.Status());
		// After `StandBtn`, a single shot is expected to add a body hit but no head shot: hits go
		// from 6 to 7, head shots stay at 6, and the scene holds 7 body-hit effects.
		Do("press StandBtn", "fire 0.05");
		Assert.Contains("flash on", s.Status());
		Assert.Equal(6, Data.HeadShotCount);
		Assert.Equal(7, Data.SheZhongShu);
		Assert.Equal(7, Engine.Objects.Count(o => o.name == "HitBodyEffect(Clone)"));
	}
	
	[Fact]
	public void PistolFiresEveryQuarterSecond () {
		// Weapon 12 fires every quarter second, so one second of fire gives 4 shots.
		Data.ShiYongQiang = 12;
		Do("wait 1", "fire 1");
		Assert.Equal(4, Data.SheJiShu);
	}
	
	[Fact]
	public void ReloadIsRefusedWhenFullRefillsFromAClipAndSoundsEmptyWithout () {
		// Reloading a full magazine leaves the clip count at 3; after one shot, a reload uses one
		// clip and gives "30/2".
		Do("wait 1", "press ReloadBtn", "wait 2");
		Assert.Equal("30/3", s.Hud.GunClipText.text);
		Do("fire 0.05", "press ReloadBtn", "wait 2");
		Assert.Equal("30/2", s.Hud.GunClipText.text);
		// Emptying the magazine by hand and then firing starts a reload by itself, using another
		// clip.
		Data.QiangZiDan[0] = 0;
		Do("fire 0.05", "wait 2");
		Assert.Equal("30/1", s.Hud.GunClipText.text);
		Data.QiangZiDan[0] = 0;
		Data.DanHeShangXian[0] = 0;
		Do("fire 0.05");
		Assert.Contains("ShotEmptyClip", s.Status());
		Assert.Equal(0, Data.QiangZiDan[0]);
	}
	
	[Fact]
	public void ScopeZoomsWithTheSliderAndDropsForAShot () {
		// Weapon 9 has a scope: pressing `SlightBtn` sets the FOV to 28.5. A slider value of 0.54
		// keeps it there, while 1 gives 47 once the scope comes back 0.2 seconds after a shot,
		// which drops it to 60.
		Data.ShiYongQiang = 9;
		Do("wait 1", "press SlightBtn");
		Assert.Equal(28.5f, Camera.main.fov);
		Assert.True(GameController.instance.SniperSight.activeSelf);
		Assert.False(s.Player.WeaponObject.activeSelf);
		Assert.True(s.Hud.CameraFovSlider.gameObject.activeSelf);
		Assert.False(s.Hud.SwitchBtn.activeSelf);
		Do("slider 0.54");
		Assert.Equal(28.5f, Camera.main.fov);
		Do("slider 1", "fire 0.05");
		Assert.False(Player.isSight);
		Assert.Equal(60, Camera.main.fov);
		Do("wait 0.2");
		Assert.True(Player.isSight);
		Assert.Equal(47, Camera.main.fov);
	}
	
	[Fact]
	public void CrosshairShowsTheSecondTextureAfterAShot () {
		Do("wait 1", "fire 0.05");
		Assert.True(GameController.instance.AimTexture2.enabled);
		Assert.False(GameController.instance.AimTexture1.enabled);
		Do("wait 0.3");
		Assert.True(GameController.instance.AimTexture1.enabled);
	}
	
	[Fact]
	public void SwitchCyclesOnceASecondAndNotAfterGameOver () {
		// The grenade is selected, then the first switch goes to weapon 0 and the second switch,
		// pressed within the same second, is ignored.
		Do("wait 1.1", "press GrenadeBtn", "press SwitchBtn", "press SwitchBtn");
		Assert.Equal(0, Data.ShiYongQiang);
		// Right after the reload and switch, a 0.3 second W press is expected not to move the
		// player at all.
		Do("wait 1.1", "fire 0.2", "press ReloadBtn", "press SwitchBtn", "key w 0.3");
		Assert.Equal(9, Data.ShiYongQiang);
		Assert.Equal(0, Pos.z);
		Do("wait 1.1", "press SwitchBtn");
		Assert.Equal(12, Data.ShiYongQiang);
		// Weapon 9 is expected to still hold its 3 clips after the switch.
		Assert.Equal(3, Data.DanHeShangXian[9]);
		Do("wait 1.1", "press SwitchBtn");
		Assert.Equal(0, Data.ShiYongQiang);
		// After a hit of 100 ends the game, switching leaves the weapon unchanged.
		Do("hit 100", "wait 1.1", "press SwitchBtn");
		Assert.Equal(0, Data.ShiYongQiang);
	}
	
	[Fact]
	public void GrenadeIsSelectedBoughtAndThrown () {
		// The first press selects the grenade as weapon 11; the second press buys one for 50 of
		// the 100 coins, raising the count from 4 to 5.
		Do("wait 1", "press GrenadeBtn");
		Assert.Equal(11, Data.ShiYongQiang);
		Assert.Equal("4", s.Hud.GrenadeCountText.text);
		Do("press GrenadeBtn", "wait 1");
		Assert.Equal("5", s.Hud.GrenadeCountText.text);
		Assert.Equal(50, Data.JinBiShu);
		// One second after firing, the count is back to 4 but no grenade exists yet; it appears by
		// 1.5 seconds and moves forward along z.
		Do("fire 0.05", "wait 1");
		Assert.Equal("4", s.Hud.GrenadeCountText.text);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Grenade(Clone)");
		Do("wait 0.5");
		Assert.True(Engine.Objects.Single(o => o.name == "Grenade(Clone)").rigidbody.velocity.z > 0);
	}
	
	[Fact]
	public void BuyTakesAllPartOrNothingWithAMessage () {
		// At 20 coins each, the starting 100 coins buy 5 clips, taking the count from 3 to 8. With
		// 70 coins, 3 more clips are bought, leaving 10 coins and 11 clips. With 10 coins, nothing
		// is bought and the price is shown.
		Do("wait 1", "press ClipBtn");
		Assert.Equal(0, Data.JinBiShu);
		Assert.Equal(8, Data.DanHeShangXian[0]);
		Do("set coins 70", "press ClipBtn");
		Assert.Equal(10, Data.JinBiShu);
		Assert.Equal("30/11", s.Hud.GunClipText.text);
		Do("press ClipBtn");
		Assert.Equal("There is not enough coins.Price:20", s.MessageText.text);
		// The message is expected to be hidden after 3.1 seconds.
		Do("wait 3.1");
		Assert.False(s.MessageText.gameObject.activeSelf);
		Data.YaoXiangShu = 0;
		Do("set coins 100", "press MedicalBtn");
		Assert.Equal("5", s.Hud.MedicalCountText.text);
	}
	
	[Fact]
	public void MedkitHealsFortyUpToAHundredButNotAtFullHealth () {
		// At full health the medkit is not used. A hit of 70 leaves 30, and one medkit gives 70. A
		// second medkit would give 110, but health is capped at 100.
		Do("wait 1", "press MedicalBtn");
		Assert.Equal(2, Data.YaoXiangShu);
		Do("hit 70", "press MedicalBtn");
		Assert.Equal(70, Player.CurLifeValue);
		Do("press MedicalBtn");
		Assert.Equal(100, Player.CurLifeValue);
		Assert.Equal("0", s.Hud.MedicalCountText.text);
	}
	
	[Fact]
	public void EmptySuppliesBlinkAndTurnWhiteWhenBought () {
		// With no clips or medkits left, both sprites show red at first and white 0.3 seconds
		// later; after a clip is bought, the clip sprite is expected to stay white.
		Data.DanHeShangXian[0] = 0;
		Data.YaoXiangShu = 0;
		Do("wait 1");
		Assert.Equal(Color.red, s.Hud.ClipSprite.color);
		Assert.Equal(Color.red, s.Hud.MedicalSprite.color);
		Do("wait 0.3");
		Assert.Equal(Color.white, s.Hud.ClipSprite.color);
		Do("wait 0.3", "press ClipBtn");
		Assert.Equal(Color.white, s.Hud.ClipSprite.color);
	}
	
	[Fact]
	public void DamageIsScaledAndCutAndDeathOffersReviveOnlyOnce () {
		// With a defense rate of 0.5, a hit of 25 is expected to leave 87 of 100 health.
		Data.FangYuLv = 0.5f;
		Do("wait 1", "hit 25");
		Assert.Equal("87/100", s.Hud.BloodVauleText.text);
		Do("hit 200");
		Assert.True(Player.isGameOver);
		Assert.True(s.RevivePanel.activeSelf);
		// Only the first death offers the revive panel; after one revive, the next death ends the
		// game with the panel closed.
		Do("video yes", "hit 200");
		Assert.True(Player.isGameOver);
		Assert.False(s.RevivePanel.activeSelf);
	}
	
	[Fact]
	public void ReviveVideoBringsThePlayerBackOrEndsTheGame () {
		Do("wait 1", "hit 100", "video yes");
		Assert.Equal(100, Player.CurLifeValue);
		Assert.False(Player.isGameOver);
		Assert.Equal(1, ShowRevive.ReviveTimes);
		s = new Scene();
		Do("wait 1", "hit 100", "video no");
		Assert.False(s.RevivePanel.activeSelf);
		Assert.True(Player.isGameOver);
	}
	
	[Fact]
	public void HudShowsThePlayData () {
		Do("wait 1");
		Assert.Equal(new[] { "100/100", "30/3", "4", "2", "100", "0/10" }, new[] { s.Hud.BloodVauleText, s.Hud.GunClipText,
			s.Hud.GrenadeCountText, s.Hud.MedicalCountText, s.Hud.CoinCountText, s.Hud.KillCountText }.Select(l => l.text));
	}
	
	[Fact]
	public void PauseStopsPlayAfterTheAdAndResumeRestoresIt () {
		// Pausing is expected to take effect after a delay: play goes on at first, then after 0.5
		// seconds the panel shows, movement stops and the ambient sound stops.
		Do("wait 1", "press PauseBtn");
		Assert.Equal(Data.GState.GAME_PLAY, Data.YouxiZhuangTai);
		Do("wait 0.5", "key w 1");
		Assert.True(s.PausePanel.activeSelf);
		Assert.Equal(Data.GState.GAME_PAUSE, Data.YouxiZhuangTai);
		Assert.Equal(0, Pos.z);
		Assert.DoesNotContain("ambient", s.Status());
		Do("resume");
		Assert.Equal(Data.GState.GAME_PLAY, Data.YouxiZhuangTai);
	}
	
	[Fact]
	public void ExitDialogCancelRestoresThePriorStateAndExitQuits () {
		Do("wait 1", "back");
		Assert.True(s.ExitPanel.activeSelf);
		Assert.Equal(Data.GState.GAME_EXIT, Data.YouxiZhuangTai);
		Do("exit Cancel");
		Assert.Equal(Data.GState.GAME_PLAY, Data.YouxiZhuangTai);
		// Two presses of back open the dialog from the pause state, and Cancel is expected to
		// return to pause rather than to play.
		Do("press PauseBtn", "wait 1", "back", "back", "exit Cancel");
		Assert.Equal(Data.GState.GAME_PAUSE, Data.YouxiZhuangTai);
		Do("back", "exit Exit");
		Assert.True(Application.Quitted);
	}
	
	[Fact]
	public void AmbientSoundPlaysUnlessSoundIsOff () {
		Do("wait 1");
		Assert.Contains("ambient", s.Status());
		s = new Scene();
		Do("set sound off", "wait 1");
		Assert.Contains("sounds none", s.Status());
	}
	
	[Fact]
	public void SimpleMoveGoesForward () {
		Do("wait 1");
		// One second of simple movement is expected to reach z of 5, checked to two decimals.
		Assert.Equal(5, s.Mover.transform.position.z, 2);
	}
	
	[Fact]
	public void FallBelowTenOnMapTwoEndsTheGame () {
		// Holding A for 7 seconds ends the game only on map 2, and it ends without the revive
		// panel.
		Do("wait 1", "key a 7");
		Assert.False(Player.isGameOver);
		s = new Scene();
		Do("set map 2", "wait 1", "key a 7");
		Assert.True(Player.isGameOver);
		Assert.False(s.RevivePanel.activeSelf);
	}
}
