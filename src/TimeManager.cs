/*
 * Derives an in-game clock from Time.time, scaled by TimeFactor and offset by StartHour. It is
 * recomputed in Awake and every frame into whole seconds, minutes, hours, 30-day days and 12-month
 * months, plus day-fraction values.
 */
using UnityEngine;
using System.Collections;

public class TimeManager : MonoBehaviour {

	public static TimeManager Instance;

	public int StartHour;
	public int GameSeconds;
	public int GameMinutes;
	public int GameHours;
	public int GameDays;
	public int GameMonths;
  public int TimeFactor = 1000000; // (Realtime 1s = Gametime 1s * Timefactor, 3600 = Time in Gamehours * Timefactor, 86400 = Time in Gamedays * Timefactor, 2592000 = Time in Gamemonths * Timefactor)
  
  public float LightOfDay;
  public float TimeOfDay;

  void TimeUpdate () {
    float GameTime = ((Time.time * TimeFactor) + (StartHour * 3600));
    
    GameSeconds = ((int)(GameTime % 60));
    GameMinutes = ((int)((GameTime / 60) % 60));
    GameHours = ((int)((GameTime / 3600) % 24));
    GameDays = ((int)((GameTime / 86400) % 30));
    GameMonths = ((int)((GameTime / 2592000) % 12));
    // TimeOfDay runs from 0 to 1 over a day; 06:00 gives 360/1440 = 0.25.
    TimeOfDay = ((GameMinutes + (GameHours * 60) + ((GameSeconds + Time.deltaTime) / 60)) / 1440);
    // PingPong maps the day fraction to light: 0.25 gives 0.5, noon gives 1, 18:00 gives 0.5
    // again, and midnight gives 0.
    LightOfDay = Mathf.PingPong(TimeOfDay, 0.5f) * 2f;
  }

  IEnumerator MainTimer() {
    while (true) {
      yield return new WaitForSeconds(1f);

      TimeUpdate();
    }
  }

  void Awake () {
    Instance = this;
    TimeUpdate ();
  }

	// Use this for initialization
	void Start () {
	}

  void Update () {
    TimeUpdate ();
  }
}
