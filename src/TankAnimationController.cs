/*
 * Drives the tank's sprite animation and gun from the main character's state. While enabled it
 * forces walkSpeed to 80 and sets the RocketMaker's shot sound. Rising in a jump plays "jump" and
 * stops firing, falling plays "fall", and any other state plays "runAndShoot" with the original
 * fire rate. OnDisable returns the character to its normal state, restores walkSpeed and stops the
 * tank sounds.
 */
using UnityEngine;

public class TankAnimationController : MonoBehaviour
{
    private tk2dSpriteAnimator spriteAnimator;
    private RocketMaker rocketMaker;

    private float fireRateInit;
    private float walkSpeedInit;

    private AudioManager.GamingSoundEffect shotAudio = AudioManager.GamingSoundEffect.TankGun;

    void Awake()
    {
        spriteAnimator = GetComponent<tk2dSpriteAnimator>();

        rocketMaker = GetComponentInChildren<RocketMaker>();
        // The fire rate is captured once so landing can restore it after a jump sets it to zero.
        fireRateInit = rocketMaker.fireRate;
    }

    void OnEnable()
    {
        walkSpeedInit = MainCharacter.bc.walkSpeed;
        MainCharacter.bc.walkSpeed = 80f;

        rocketMaker.shotAudio = shotAudio;

        AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.TankEngine);
    }
	
	void Update ()
	{
        if (spriteAnimator != null)
        {
            if (MainCharacter.bc._characterState == CharacterState.Jumping)
            {
                if (!MainCharacter.bc.jumpingReachedApex)
                {
                    if (!spriteAnimator.IsPlaying("jump"))
                    {
                        rocketMaker.fireRate = 0f;
                        spriteAnimator.Play("jump");
                    }
                }
                else
                {
                    spriteAnimator.Play("fall");
                }
            }
            else
            {
                // The landing sound and fire-rate restore run only when "runAndShoot" is not
                // already playing, so once per return to running.
                if (!spriteAnimator.IsPlaying("runAndShoot"))
                {
                    AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.TankLand);
                    spriteAnimator.Play("runAndShoot");
                    rocketMaker.fireRate = fireRateInit;
                }
            }
        }
	}

    void OnDisable()
    {
        MainCharacter.bc.BackToNormalState();

        // Any change to walkSpeed made while the tank was active is kept on top of the saved
        // speed. Saved 60 and now 90 gives 60 + 10 = 70.
        MainCharacter.bc.walkSpeed = walkSpeedInit + (MainCharacter.bc.walkSpeed - 80f);

        // stop all the sound from the tank. (Engine / GUN / Land)
        AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.TankEngine);
        AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.TankGun);
        AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.TankLand);
    }

    #region Sound stuff
    void PlayTankGunShot()
    {
        AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.TankGun);
    }
    #endregion
}
