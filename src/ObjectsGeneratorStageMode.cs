using System.Collections;
using UnityEngine;

/// <summary>
/// The objects generator of story stages. Instead of random events it fires the stage's own events
/// in order, each once the run reaches its distance (Stage.events), its progress bar is the run
/// distance over the stage's endDistance, and the stage's opening dialogue is spoken when the game
/// starts. In endless mode it fires the plain generator's random events and opens no portal: an
/// endless run has no school, it goes on until the boy dies.
/// </summary>
public class ObjectsGeneratorStageMode : ObjectsGenerator
{
	private const float DIALOGUE_LINE_TIME = 2.5f;

	public static new ObjectsGeneratorStageMode instance;

	/// <summary>
	/// Index of the next stage event in StageManager.currentStage.eventNames.
	/// </summary>
	[HideInInspector]
	public int eventIndex;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public override void StartGame()
	{
		eventIndex = 0;
		base.StartGame();
		StopCoroutine("PrestartCoroutine");
		StartCoroutine("PrestartCoroutine");
	}

	protected override void FireEvent(Vector3 objPos)
	{
		Stage stage = StageManager.currentStage;
		if (LandsGenerator.endlessMode || stage == null)
		{
			base.FireEvent(objPos);
			return;
		}
		// The stage's random event (StageManager.SetRandomEventThisStage), once, at its distance.
		StageManager manager = StageManager.instance;
		if (manager.hasRandomEvent && MainCharacter.ss.distance >= manager.randomEventDistance)
		{
			manager.RemoveRandomEventThisStage();
			GenerateEvent(objPos, manager.randomEvent);
			return;
		}
		// In the stage's order (an event that runs on by itself, as the money rain, does not hold back the next).
		if (eventIndex >= stage.eventNames.Count)
		{
			return;
		}
		string eventName = stage.eventNames[eventIndex];
		int eventDistance;
		if (!stage.events.TryGetValue(eventName, out eventDistance))
		{
			eventIndex++;
			return;
		}
		if (MainCharacter.ss.distance < eventDistance)
		{
			return;
		}
		eventIndex++;
		GenerateEvent(objPos, eventName);
	}

	protected override void UpdateProgress(float shift)
	{
		Stage stage = StageManager.currentStage;
		if (LandsGenerator.endlessMode)
		{
			return;
		}
		if (stage == null)
		{
			base.UpdateProgress(shift);
			return;
		}
		// A boss stage (no end distance) ends with its boss, not with the bar.
		if (stage.endDistance <= 0)
		{
			UIProgress.UpdateProgress(0f);
			return;
		}
		float progress = Mathf.Clamp01((float)MainCharacter.ss.distance / stage.endDistance);
		// Reset reports a zero shift; only a real step can open the portal.
		if (shift > 0f && progress >= 1f)
		{
			StartCoroutine(CreatePortal());
		}
		UIProgress.UpdateProgress(progress);
	}

	/// <summary>
	/// A consumable item fires its event at once, distanceAppear ahead of the player when no place
	/// is given.
	/// </summary>
	public void FireConsumableEvent(Vector3 pos, string eventName)
	{
		if (string.IsNullOrEmpty(eventName))
		{
			return;
		}
		if (pos == Vector3.zero)
		{
			pos = targetPos;
		}
		GenerateEvent(pos, eventName);
	}

	/// <summary>
	/// The stage's opening lines; a line "n-text" is said by speaker n (2 the girl, 3 the king,
	/// otherwise dad).
	/// </summary>
	private IEnumerator PrestartCoroutine()
	{
		Stage stage = StageManager.currentStage;
		if (LandsGenerator.endlessMode || stage == null || stage.dialogue == null || DadSpeech.instance == null)
		{
			yield break;
		}
		foreach (string line in stage.dialogue)
		{
			if (string.IsNullOrEmpty(line))
			{
				continue;
			}
			string text = line;
			SpeechSpeaker speaker = SpeechSpeaker.Dad;
			string[] parts = line.Split('-');
			if (parts.Length == 2)
			{
				speaker = parts[0] == "2" ? SpeechSpeaker.Girl : (parts[0] == "3" ? SpeechSpeaker.King : SpeechSpeaker.Dad);
				text = parts[1];
			}
			StartCoroutine(DadSpeech.instance.ShowText(text, DIALOGUE_LINE_TIME, false, speaker));
			yield return new WaitForSeconds(DIALOGUE_LINE_TIME);
		}
	}

	/// <summary>
	/// Cuts the opening dialogue short (the player skipped it).
	/// </summary>
	public static void StopPrestart(bool hideSpeech)
	{
		if (instance == null)
		{
			return;
		}
		instance.StopCoroutine("PrestartCoroutine");
		if (hideSpeech && DadSpeech.instance != null)
		{
			DadSpeech.instance.HideText();
		}
	}
}
