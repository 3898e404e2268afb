/*
 * Cycles the label through "Loading" followed by 0 to count-1 dots, one step per interval. With
 * the defaults that is 0 to 4 dots, changing every 0.5 s.
 */
using UnityEngine;

public class LoadingText : MonoBehaviour
{
    private UILabel label;
    private float passedTime = 0;
    private int curCount = 0;
    public float interval = 0.5f;
    public int count = 5;

    void Start()
    {
        label = GetComponent<UILabel>();
    }

    void Update()
    {
        passedTime += Time.deltaTime;
        if (passedTime > interval)
        {
            label.text = "Loading " + new string('.', curCount);
            passedTime = 0;
            curCount += 1;
            if (curCount >= count) curCount = 0;
        }
    }
}
