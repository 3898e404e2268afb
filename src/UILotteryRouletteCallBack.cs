/*
 * Sits on the wheel object to receive the DoneSpinning message iTween sends when the stopping
 * rotation ends, and forwards it to UILottery.instance.
 */
using UnityEngine;

public class UILotteryRouletteCallBack : MonoBehaviour
{
    void StopRoulette()
    {
    }

    void DoneSpinning()
    {
        UILottery.instance.DoneSpinning();
    }
}
