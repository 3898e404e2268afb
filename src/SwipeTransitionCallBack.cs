/*
 * Provides an EndOfAnim method whose body is empty, so calling it has no effect.
 */
using UnityEngine;

public class SwipeTransitionCallBack : MonoBehaviour
{
    public void EndOfAnim()
    {
    }
}
