/*
 * Restart button that restarts the level. It starts pulsing as a hint once the level can no longer
 * be finished, which is when the blots still on the board plus those collected fall below the
 * required count for longer than beginHeartBitDelay seconds.
 */
using UnityEngine;

public class RestartButton : Button
{
    public MonoBehaviour[] Pulse;

    public float beginHeartBitDelay = 2;
    private float pulseTrackTime = -1;

    public bool EnabledBeat
    {
        set
        {
            foreach (MonoBehaviour item in Pulse)
            {
                item.enabled = value;
            }
        }
    }

    protected override void OnButtonPressed()
    {
        base.OnButtonPressed();
        GameController.Instance.RestartLevel();
    }

    void Update()
    {
        var gc = GameController.Instance;
        // For example, 2 blots left, 1 collected and 4 required gives 3, which is below 4, so the
        // timer starts.
        if (gc.blots.Count + gc.blotCollected < gc.blotRequired)
        {
            if (pulseTrackTime < 0)
            {
                pulseTrackTime = Time.timeSinceLevelLoad;
            }
            else
            {
                if (Time.timeSinceLevelLoad - pulseTrackTime > beginHeartBitDelay)
                {
                    EnabledBeat = true;
                }
            }
        }
        else
        {
            if (pulseTrackTime > 0)
            {
                pulseTrackTime = -1;
                EnabledBeat = false;
            }
        }
    }
}
