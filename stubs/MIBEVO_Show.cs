// Stand-in for the ad service. There is no ad network here: each rewarded ad counts as watched
// to the end at once.
using System;

public class MIBEVO_Show
{
    public static event Action IncentivizedComplited;
    public static event Action IncentivizedIncomplited;

    public static MIBEVO_Show Instance { get; } = new MIBEVO_Show();

    public void ShowIncentivized()
    {
        IncentivizedComplited?.Invoke();
    }
}
