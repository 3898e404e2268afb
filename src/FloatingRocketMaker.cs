/*
 * Adds flame sprites to the random drift, lit by the accumulated shift: moving right lights the
 * left flame, moving left lights the right flame, and moving up lights both centre flames. Each
 * Fires child must exist, or Start throws.
 */
using UnityEngine;

public class FloatingRocketMaker : FloatingMaker {
    private UISprite fireLeft;
    private UISprite fireRight;
    private UISprite fireCenterLeft;
    private UISprite fireCenterRight;

    protected override void Start()
    {
        base.Start();
        fireLeft = transform.Find("Fires/FireLeft").GetComponent<UISprite>();
        fireRight = transform.Find("Fires/FireRight").GetComponent<UISprite>();
        fireCenterLeft = transform.Find("Fires/FireCenterLeft").GetComponent<UISprite>();
        fireCenterRight = transform.Find("Fires/FireCenterRight").GetComponent<UISprite>();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        fireLeft.enabled = lastShift.x > step;
        fireRight.enabled = lastShift.x < -step;
        fireCenterLeft.enabled = fireCenterRight.enabled = lastShift.y > step;
    }
}
