using UnityEngine;
using UnityEngine.UI;

// The level timer: a disabled component on the gameplay handler's object, enabled once the objective
// is dismissed. While enabled it counts down and shows minutes:seconds; at zero the level fails.
public class TimeScript : MonoBehaviour
{
    public float seconds;                                            // The level's time, set in the scene

    void Update()
    {
        seconds -= Time.deltaTime;
        if (seconds <= 0)
        {
            seconds = 0;
            enabled = false;
            Gameplay_Script_Handler.gsh.level_fail_dailoug();
        }
        int shown = (int)seconds;
        Gameplay_Script_Handler.gsh.timerBg.transform.GetChild(0).GetComponent<Text>().text = (shown / 60).ToString("00") + ":" + (shown % 60).ToString("00");
    }
}
