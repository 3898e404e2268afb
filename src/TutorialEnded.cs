/*
 * Finishes the tutorial when the main character walks into this trigger. On entry it freezes the
 * character in a safe state, clears the force-intro flag, and shows a confirmation whose confirm
 * and cancel both lead to DoTutorialEnded. That coroutine tears down gameplay UI and skills,
 * returns to the menu and, for a player without an id, waits for internet. It then starts network
 * initialization, waits a bounded time for account setup, and finally destroys the parent object
 * that holds the tutorial.
 */
using UnityEngine;
using System.Collections;

public class TutorialEnded : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		// Only the main character's own GameObject counts; other colliders entering the trigger
		// are ignored.
		if (other.gameObject == MainCharacter.go)
		{
			GameCamera.instance.enabledDadPush = false;
			PlayerPrefs.DeleteKey(Constants.KEY_FORCE_INTRO);
			LandsGenerator.instance.DoFlash();
			MainCharacter.bc.Reset();
			MainCharacter.bc.isInvulerable = true;
			MainCharacter.bc.debugDisable = true;
			// Disabling the trigger keeps a second contact from opening another dialog.
			collider.enabled = false;
			// Both callbacks are the same method, so dismissing the dialog either way ends the
			// tutorial.
			UIConfirm.Show(DoTutorialEnded, DoTutorialEnded, UIConfirm.Type.Normal, StringHelper.Localize("Congratulations"), StringHelper.Localize("The boring tutorial is finally over!"));
			AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.BoySteps);
		}
	}

	public void DoTutorialEnded()
	{
		StartCoroutine(DoTutorialEndedCoroutine());
	}

	IEnumerator DoTutorialEndedCoroutine()
	{
		bool isLoadingShown = false;
		// Forces normal time so the later coroutine waits and UI animations run even if the game
		// was slowed or paused.
		Time.timeScale = 1;
		MissionManager.instance.HidePanels();
		UIGamePlay.ToggleRainbowBar(false);
		SkillManager.HideAllButtons();
		SkillManager.selfStart = false;
		SkillManager.skillStrs = new string[] { };
		Skill.DestroyAllSkills();
		Skill.StaticReset();

		ClothingChanger.instance.ToggleDust(false);

		UIEnding.BackToMenu();
		if (UIGamePlay.logoAnimator != null)
		{
			UIGamePlay.logoAnimator.SetBool("InGame", false);
		}
		GameAnalytics.FinishTutorialEvent(0, "Tutorial_Control");
		// Only players without a positive id get the loading dialog and the internet check;
		// isLoadingShown records this so the dialog is hidden only if it was shown.
		if (MyInfo.myID <= 0) {
			UILoadingDialogue.Show("TutorialEnded:DoTutorialEndedCoroutine", 11);
			isLoadingShown = true;
			yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
		}
		GameManager.instance.InitializeNetwork();
		if (!NetworkManager.isOffline)
		{
			// Waits at most TIMEOUT_REGISTER_ACCOUNT seconds of unscaled time, e.g. 10 s, and then
			// continues whether or not the network is ready.
			float waitTimeout = Time.unscaledTime + SettingConstants.TIMEOUT_REGISTER_ACCOUNT;
			while (Time.unscaledTime < waitTimeout && !GameManager.networkInitialized)
			{
				yield return null;
			}
			if (!GameManager.networkInitialized)
			{
				Debug.LogWarning("TutorialEnded:DoTutorialEndedCoroutine - Register account timeout, just enter game now try again later.");
			}

			UIPromotion.Toggle(true);
		}
		if (isLoadingShown)
		{
			UILoadingDialogue.Hide();
		}
		PlanetController.isEnabled = false;
		UIStatusBar.isEnabled = false;
		DestroyTutorial();
	}

	void DestroyTutorial()
	{
		// Destroys the parent, so this component must sit on a child of the tutorial root.
		GameObject.Destroy(transform.parent.gameObject);
	}
}
