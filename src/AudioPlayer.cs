/*
 * Gives other components parameterless public methods, each forwarding one fixed request to
 * AudioManager: effect and UI sound calls go through AudioManager.instance, and one call goes to
 * the static PlayCharacterAudio. The instance-based methods read AudioManager.instance each time
 * they run, so it must be non-null by then.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {

	public void PlayChickenDie()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.ChickenDie);
	}
	
	public void PlayBoyLanding()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BoyLanding);
	}

	public void PlayBoyFlying()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BoyFlying);
	}

	public void PlaySharkCrunch()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.SharkCrunch);
	}

	public void PlayWeaponSwing()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.WeaponSwing);
	}

	public void PlayWeaponConnect()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Weaponconnect);
	}

	public void PlayBigGun()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.BigGun);
	}

	public void PlayGroundExplosion()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.GroundExplosion);
	}
	
	public void PlayBoyDyingTheme()
	{
		AudioManager.instance.DyingAudio();
	}

	public void PlayScoreBoardRise()
	{
		// The score board methods map to menu UI sounds: rising, falling, smack, and
		// MenuHeighScore for counting.
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuRising);
	}

	public void PlayScoreBoardFalling()
	{
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuFalling);
	}

	public void PlayScoreBoardSmack()
	{
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuSmack);
	}

	public void PlayScoreBoardScoreCounting()
	{
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuHeighScore);
	}

	public void PlayReviveSuck()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.ReviveBottleSuck);
	}

	public void PlayReviveGetUp()
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.ReviveGetup);
	}

	public void PlayCardUnlock()
	{
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuCardUnlock);
	}

	public void PlaySafeUnlock()
	{
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.MenuSafeUnlock);
	}

	public void PlayLogoAudio()
	{
		AudioManager.instance.PlayLogo();
	}

	/// <summary>
	/// Calls the static PlayCharacterAudio directly rather than through instance, passing
	/// string.Empty.
	/// </summary>
	public void PlayCharacterAudio_Active()
	{
		AudioManager.PlayCharacterAudio(string.Empty);
	}
}
