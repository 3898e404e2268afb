/*
 * Sets the inherited KEY to this sign's tutorial key before base Awake runs.
 */
using UnityEngine;

public class TeleporterTutorial : TutorialSign
{
    public static readonly string TUTORIAL_KEY = "teleporterKey";
    protected override void Awake()
    {
        KEY = TUTORIAL_KEY;
        base.Awake();
    }
}
