/*
 * Stores play-time stamps in PlayerPrefs as tick strings and sends Unity Analytics custom events
 * for sessions, levels, refuels and the rate and share prompts. The first instance to wake stamps
 * the launch time, sends the session-start event, and then survives scene loads, while later
 * copies destroy themselves. Each event calls getAndUpdateMinutesPlayed, which re-stamps the
 * counter, so the TotalTimePlayed it sends is the whole minutes since the previous event or
 * launch, not a running total. Raw values are sent alongside string buckets from the discretize
 * methods. Every send method returns at once in debug builds.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;

public class StatsSingleton : MonoBehaviour {
	/// <summary>
	/// Holds DateTime.Ticks of the first launch as a string; a missing key or a value of "0" marks
	/// a first launch.
	/// </summary>
	public const string firstTimeLaunchPref = "FirstTimeAppLaunched";
	public const string totalTimePlayed = "TOTAL_TIME_PLAYED";
	/// <summary>
	/// Holds the ticks of the last stamp, which getAndUpdateMinutesPlayed measures from and then
	/// overwrites.
	/// </summary>
	public const string privatetotalTimePlayedCounter = "PRIVATE_TOTAL_TIME_PLAYED_COUNTER";

	//10000000 ticks equals to 1 sec
	public static long minuteInTicks = 10 * 60  * 1000 * 1000;
	/// <summary>
	/// 10 * 1000 * 1000 = 10,000,000 ticks is one second, and minuteInTicks is sixty times that,
	/// 600,000,000.
	/// </summary>
	public static long secondsInTicks= 10 * 1000 * 1000;

	/// <summary>
	/// Set by the first Awake and null until then, so Instance returns null to callers that run
	/// before any copy wakes.
	/// </summary>
	private static StatsSingleton instance;
	public static StatsSingleton Instance {
		get { return instance; }
	}

	void Awake(){

		// A second copy, arriving with a newly loaded scene, is destroyed before DontDestroyOnLoad
		// is reached, so only the first copy persists.
		if (instance != null && instance != this) {
			Destroy(this.gameObject);                    // Avoid Destroy singleton");
			return;
		} else {
			// startApp must run before SendUserStatsStart because it stamps the counter with the
			// current time, so the start event reports 0 minutes played.
			if (instance == null){
				startApp ();
				SendUserStatsStart ();
			}
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);              // "Avoid Destroy singleton");
	}

	void OnApplicationQuit()
	{
		// Sends the session-end event, which re-stamps the counter one last time.
		SendUserStatsEnd ();
	}


	//This is for calculating the real system time played in the game 
	//using the time from device you know to play 5 minutes, each time
	//you open the game it's count 5 minutes enabling the vulnerability
	//of the real gameplay measurement
	public void startApp(){
		
		DateTime dateTimeNow = DateTime.Now;
		// A missing key reads as "0", which the next check treats as a first launch.
		long ticks = Convert.ToInt64 (PlayerPrefs.GetString (firstTimeLaunchPref, "0"));

		// On a first launch, records the launch time and resets the stored total to "0".
		if (ticks == 0) {
			PlayerPrefs.SetString (firstTimeLaunchPref, dateTimeNow.Ticks.ToString ());
			PlayerPrefs.SetString (totalTimePlayed, "0");
		}
			
		// Runs on every launch, so minutes played are measured from this start and not from the
		// previous session.
		PlayerPrefs.SetString (privatetotalTimePlayedCounter,   dateTimeNow.Ticks.ToString ());
	}

	public long getMinutesSinceFirstAppStart(){
		DateTime dateTimeNow = DateTime.Now;
		// Defaults to the current ticks when no launch stamp exists, which gives 0 minutes.
		long ticks = Convert.ToInt64 (PlayerPrefs.GetString (firstTimeLaunchPref, dateTimeNow.Ticks.ToString()));
		long nowTicks = dateTimeNow.Ticks;
		long totalFirstInstalledInTicks = nowTicks - ticks;

		// Integer division drops partial minutes, so 1,500,000,000 ticks (150 s) gives 2.
		return totalFirstInstalledInTicks / minuteInTicks;
	}

	public long getAndUpdateMinutesPlayed(){
		DateTime dateTimeNow = DateTime.Now;
		// Falls back to the current ticks when no stamp exists, so the first call yields 0
		// minutes.
		long ticks = Convert.ToInt64 (PlayerPrefs.GetString (privatetotalTimePlayedCounter, dateTimeNow.Ticks.ToString()));
		long nowTicks = dateTimeNow.Ticks;
		long deltaTicksFromLast = nowTicks - ticks;
		long minutesPlayed = deltaTicksFromLast / minuteInTicks;

		// The counter is re-stamped before the branch below, so the next call measures only from
		// this point, whichever return is taken.
		PlayerPrefs.SetString (privatetotalTimePlayedCounter, dateTimeNow.Ticks.ToString());

		//This avoid cheating changing the time on the device
		if (minutesPlayed > 30) 
			return minutesPlayed;
		
		// Reached only when the gap is 30 minutes or less; a gap of 31 or more is returned but not
		// added to the stored total.
		ticks = Convert.ToInt64 (PlayerPrefs.GetString (totalTimePlayed, dateTimeNow.Ticks.ToString()));
		// Adds the whole minutes from this gap to the stored value and writes the sum back as a
		// string.
		long trueTicks = ticks + minutesPlayed;
		PlayerPrefs.SetString (totalTimePlayed, trueTicks.ToString());

		return minutesPlayed;
	}

	public void SendUserStatsStart() {

		if (Debug.isDebugBuild)
		return;

		Debug.Log ("START STATS");

		// Both helpers read PlayerPrefs, and the second also overwrites the counter stamp.
		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		string strKeyAnalyticsEvent = "PlaySessionStart";

		Dictionary<string, object> progressionData = new Dictionary<string, object> ();
		progressionData.Add ("Version", Application.version);
		progressionData.Add ("TotalInstalledAppTime", minutesInstalled);
		progressionData.Add ("DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled));
		progressionData.Add ("TotalTimePlayed", minutesPlayed);
		progressionData.Add ("DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed));
		progressionData.Add ("SO", SO);
	
		Analytics.CustomEvent (strKeyAnalyticsEvent, progressionData);
	}


	public void SendUserStatsEnd() {

		if (Debug.isDebugBuild)
		return;

		Debug.Log ("END STATS");

		// This is the average over the whole run: 1800 frames in 60 s gives 30, which is bucketed
		// as "26-30".
		float avgFPS = Time.frameCount / Time.realtimeSinceStartup;
		long minutesPlayed = getAndUpdateMinutesPlayed ();	
		string SO = "Android";
		string strKeyAnalyticsEvent = "PlaySessionEnd";

		// SessionDuration is sent in seconds here, while the level, rate and share events send
		// realtimeSinceStartup divided by 60, that is, minutes.
		Analytics.CustomEvent (strKeyAnalyticsEvent, new Dictionary<string, object>
			{
				{ "Version", Application.version },
				{ "AverageFPS", avgFPS },
				{ "SessionDuration", Time.realtimeSinceStartup },
				{ "DiscreteAverageFPS", discretizeAvgFPS(avgFPS)},
				{ "DiscreteSessionDuration", discretizeSessionDuration(Time.realtimeSinceStartup)},
				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }
			}
		);
	}

	public void SendStartLevelStats(int worldName, int level) {

		if (Debug.isDebugBuild)
		return;

		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		// World 2, level 3 gives the event name "Screen_2-3_start".
		string LevelName = "Screen_" + worldName + "-" + level + "_start";

		Analytics.CustomEvent (LevelName, new Dictionary<string, object>
			{
				{ "Version", Application.version },

				{ "SessionDuration", Time.realtimeSinceStartup/60f },

				{ "TotalInstalledAppTime", minutesInstalled },
				{ "DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled)},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},

				{ "SO", SO }

			}
		);
	}

	public void SendFinishLevelStats(int worldName, int level, int timeRemaining, bool isWin, int movements) {

		if (Debug.isDebugBuild)
			return;

		// The per-level counters are read under GamePlayController's prefixes followed by
		// "world-level", for example the prefix plus "2-3"; missing keys read as 0.
		int retries = PlayerPrefs.GetInt (GamePlayController.LEVEL_RETRY_PREFIX +  worldName + "-" + level, 0 );
		int nWins = PlayerPrefs.GetInt (GamePlayController.LEVEL_WINS_PREFIX +  worldName + "-" + level, 0 );
		int firstWinRetry = PlayerPrefs.GetInt (GamePlayController.LEVEL_FIRSTWIN_PREFIX +  worldName + "-" + level, 0 );
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";
		// Unlike the start event, this name has no suffix, for example "Screen_2-3".
		string LevelName = "Screen_" + worldName + "-" + level;


		Analytics.CustomEvent (LevelName, new Dictionary<string, object>
			{
				{ "Version", Application.version },

				{ "TimeRemaining", timeRemaining},
				{ "DiscreteTimeRemaining", discretizeTimeRemaining(timeRemaining)},

				{ "IsWin", isWin},

				{ "Retries", retries},
				{ "Wins", nWins},

				{ "FirstWinRetry", firstWinRetry},

				{ "MovementsUsed", movements},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);
	}

	public void SendRefuel(int minutesIntervalsSinceLastRefuel){
		if (Debug.isDebugBuild)
			return;

		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";


		// The argument is sent unchanged as EnergyRefueled, next to the minutes since the last
		// stamp.
		Analytics.CustomEvent ("Refuel", new Dictionary<string, object>
			{
				{ "Version", Application.version },

				{ "EnergyRefueled", minutesIntervalsSinceLastRefuel},
				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);

	}

	public void SendRateShow() {

		if (Debug.isDebugBuild)
		return;

		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		string strKeyAnalyticsEvent = "RateShowed";

		// RateShowed, ShareShowed and ShareTouched send the same fields; only RateTouched adds
		// IsFinishScreen.
		Analytics.CustomEvent (strKeyAnalyticsEvent, new Dictionary<string, object>
			{
				{ "Version", Application.version },
				{ "SessionDuration", Time.realtimeSinceStartup/60f },

				{ "TotalInstalledAppTime", minutesInstalled },
				{ "DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled)},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);
	}

	public void SendRateTouch(bool isFinishScreen) {

		if (Debug.isDebugBuild)
		return;

		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		string strKeyAnalyticsEvent = "RateTouched";

		Analytics.CustomEvent (strKeyAnalyticsEvent, new Dictionary<string, object>
			{
				{ "Version", Application.version },
				{ "IsFinishScreen", isFinishScreen},
				{ "SessionDuration", Time.realtimeSinceStartup/60f },

				{ "TotalInstalledAppTime", minutesInstalled },
				{ "DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled)},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);
	}

	public void SendShareShow() {

		if (Debug.isDebugBuild)
		return;

		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		string strKeyAnalyticsEvent = "ShareShowed";

		Analytics.CustomEvent (strKeyAnalyticsEvent, new Dictionary<string, object>
			{
				{ "Version", Application.version },
				{ "SessionDuration", Time.realtimeSinceStartup/60f },

				{ "TotalInstalledAppTime", minutesInstalled },
				{ "DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled)},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);
	}

	public void SendShareTouch() {

		if (Debug.isDebugBuild)
		return;

		long minutesInstalled = getMinutesSinceFirstAppStart ();
		long minutesPlayed = getAndUpdateMinutesPlayed ();
		string SO = "Android";

		string strKeyAnalyticsEvent = "ShareTouched";

		Analytics.CustomEvent (strKeyAnalyticsEvent, new Dictionary<string, object>
			{
				{ "Version", Application.version },
				{ "SessionDuration", Time.realtimeSinceStartup/60f },

				{ "TotalInstalledAppTime", minutesInstalled },
				{ "DiscreteTotalInstalledAppTime", discretizeTimeSinceFirstAppStart(minutesInstalled)},

				{ "TotalTimePlayed", minutesPlayed },
				{ "DiscreteTotalTimePlayed", discretizeTimeMinutesPlayed(minutesPlayed)},
				{ "SO", SO }

			}
		);
	}

	//Discretize variables-------
	public string discretizeAvgFPS(float avgFPS){
		// Each later check overwrites the earlier result, so the last threshold exceeded wins and
		// every upper bound is inclusive: 5.0 stays "0-5", 12.5 gives "11-15", and 40.0 gives
		// "36-40".
		string avgFPSDiscrete = "0-5";

		if (avgFPS > 5)
			avgFPSDiscrete = "6-10";
		if (avgFPS > 10)
			avgFPSDiscrete = "11-15";
		if (avgFPS > 15)
			avgFPSDiscrete = "16-20";
		if (avgFPS > 20)
			avgFPSDiscrete = "21-25";
		if (avgFPS > 25)
			avgFPSDiscrete = "26-30";
		if (avgFPS > 30)
			avgFPSDiscrete = "31-35";
		if (avgFPS > 35)
			avgFPSDiscrete = "36-40";
		if (avgFPS > 40)
			avgFPSDiscrete = ">40";

		return avgFPSDiscrete;
	}

	public string discretizeSessionDuration(float time){
		// Takes seconds, so 45 gives "<1m", 300 gives "<5m", and 301 gives "<10".
		string discreteTime = "<20s";

		if (time > 20)
			discreteTime = "<1m";
		if (time > 60)
			discreteTime = "<5m";
		if (time > 300)
			discreteTime = "<10";
		if (time > 600)
			discreteTime = "<20";
		if (time > 1200)
			discreteTime = "<30";
		if (time > 1800)
			discreteTime = "<1h";
		if (time > 3600)
			discreteTime = ">1h";

		return discreteTime;
	}

	public string discretizeTimeSinceFirstAppStart(long time){
		// Takes minutes, and 1440 is one day, so 1440 gives "<1d" and 7200 (five days) gives
		// "<5d".
		string discreteTime = "<5m";

		if (time > 5)
			discreteTime = "<20m";
		if (time > 20)
			discreteTime = "<1h";
		if (time > 60)
			discreteTime = "<1d";
		if (time > 1440)
			discreteTime = "<5d";
		if (time > 5* 1440)
			discreteTime = "<10d";
		if (time > 10* 1440)
			discreteTime = "<20d";
		if (time > 20* 1440)
			discreteTime = ">20d";

		return discreteTime;
	}

	public string discretizeTimeMinutesPlayed(long time)
	{
		// Takes minutes, so 30 gives "<30m", 31 gives "<45m", and 250 gives ">4h".
		string discreteTime = "<5m";

		if (time > 5)
			discreteTime = "<15m";
		if (time > 15)
			discreteTime = "<30m";
		if (time > 30)
			discreteTime = "<45m";
		if (time > 45)
			discreteTime = "<1h";
		if (time > 60)
			discreteTime = "<2h";
		if (time > 120)
			discreteTime = "<4h";
		if (time > 240)
			discreteTime = ">4h";

		return discreteTime;
	}

	public string discretizeTimeRemaining(int time){

		// Takes seconds, so zero or negative values stay "<5s", 60 gives "<60s", and 61 gives
		// "<120s".
		string discreteTime = "<5s";

		if (time > 5)
			discreteTime = "<15s";
		if (time > 15)
			discreteTime = "<30s";
		if (time > 30)
			discreteTime = "<45s";
		if (time > 45)
			discreteTime = "<60s";
		if (time > 60)
			discreteTime = "<120s";
		if (time > 120)
			discreteTime = "<240s";
		if (time > 240)
			discreteTime = ">240s";

		return discreteTime;

	}


}
