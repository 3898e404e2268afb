/*
 * Shows the sprite from Frames at the floor of the public Frame value, so anything that changes
 * Frame, such as the required Animation component, flips sprites. When not playing, OnRenderObject
 * calls Update so the editor view follows too.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(Animation))]
[ExecuteInEditMode]
public class LegacyAnimateSpriteRenderer : MonoBehaviour
{
    public float Frame;
    public Sprite[] Frames;
    private SpriteRenderer Renderer;

    // Use this for initialization
    private void Start()
    {
        Renderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        var v = Mathf.FloorToInt(Frame);
        if (v < 0 || Frames == null)
        {
            Frame = 0;
            return;
        }
        if (v >= Frames.Length)
        {
            // Frame is clamped to Frames.Length, which is itself out of range, so the sprite stays
            // as last set until Frame drops below the length.
            Frame = Frames.Length;
            return;
        }
        if (Frames[v] != Renderer.sprite)
            Renderer.sprite = Frames[v];
    }

    private void OnRenderObject()
    {
        if (!Application.isPlaying)
            Update();
    }
}
