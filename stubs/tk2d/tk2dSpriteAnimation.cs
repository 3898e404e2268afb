// Stands in for 2D Toolkit's tk2dSpriteAnimation, the asset holding a set of animation clips. The
// game only reads its name; the clips a sprite plays are listed on the animator or animated
// sprite itself (see tk2dClipPlayback).
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
}
