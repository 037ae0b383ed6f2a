/*
 * Carries the current time, the landing count (1 by default) and an optional tracking source for a
 * landing reward dialog.
 */
using System;
using UnityEngine;

public  class LandingRewardDialogContext : DialogContext
{
    public DateTime CurrentTime { get; private set; }
    
    
    public int LandingCount { get; private set; }

    public LandingRewardDialogContext(DateTime currentTime, int landingCount = 1, MessageTracking from = null) : base(from)
    {
        this.CurrentTime = currentTime;
        this.LandingCount = landingCount;
    }

}
