/*
 * Shows the total play time from SharedStorage in this object's label as hours and minutes.
 */
using UnityEngine;

public class TimeStatusText : Singleton<TimeStatusText> {

	// Use this for initialization
	void Start () {
        TimeStatusUpdate();
	}

    public void TimeStatusUpdate() {
        transform.GetComponent<UILabel>().text = getTimeStatusText();
    }

    /// <summary>
    /// Example: 125 minutes gives hours 2 and minutes 5, so "02:05". Hours are only padded to two
    /// digits, so 6000 minutes gives "100:00".
    /// </summary>
    public static string getTimeStatusText() {
        int hours, minutes;
        int timePlayedMinutes = SharedStorage.Instance.getgamePlayTotalMinutes();

        hours = timePlayedMinutes/60;
        minutes = timePlayedMinutes-(hours*60);

        string hoursString;
        if(hours <= 9) {
            hoursString = "0"+hours;
        } else {
            hoursString = hours+"";
        }

        string minutesString;
        if(minutes <= 9) {
            minutesString = "0"+minutes;
        } else {
            minutesString = minutes+"";
        }
        return hoursString+":"+minutesString;
    }


}
