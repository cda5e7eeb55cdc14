using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class GPSManager : MonoBehaviour 
{
	public static GPSManager instance = null;

	public enum LeaderboardType { Multiplayer = 1, Time = 2, Current = 3};

	public enum AchievmentType 
	{
		Speed101, Speed120, Speed166, Speed185, Speed205,
		Overtakes5, Overtakes20, Overtakes40, Overtakes60,
		Points10, Points25, Points55, Points80, Points150, Points250, Points500, Points1000,
		Overtakes15Speed130,
		Overtakes35Speed130,
		Overtakes10Speed170,
		Overtakes25Speed170,
		Overtakes5Speed205,
		Overtakes30Speed205
	};

	public class UserScore
	{
		private string _ID;
		private string _Name;
		private int _Rank;
		private int _Score;

		public UserScore()
		{
			_ID = string.Empty;
			_Rank = 0;
			_Score = 0;
			_Name = string.Empty;
		}

		public UserScore(string id, int rank, int score)
		{
			this._ID = id;
			this._Rank = rank;
			this._Score = score;
			this._Name = string.Empty;
		}

		public UserScore(string id, string name, int rank, int score)
		{
			this._ID = id;
			this._Rank = rank;
			this._Score = score;
			this._Name = name;
		}

		public string Name
		{
			get { return this._Name; }
			set { this._Name = value; }
		}

		public string ID
		{
			get { return this._ID; }
		}

		public int Score
		{
			get { return this._Score; }
		}

		public int Rank
		{
			get { return this._Rank; }
			set { this._Rank = value; }
		}
	}

	private int currenLeaderboardIndex = 0; //1-multi; 2-time

	private int playerRank = -1;
	private string playerID = string.Empty;

	private List<UserScore> usersScores = new List<UserScore>();

	//Cache for GP leaderboard scores by server (we must save them,  because in next session we will get empty data)
	private string[] currentScores = new string[]{string.Empty, string.Empty, string.Empty};

	public static string token;

	private bool _IsUpdatingLeaderboard = false;

	private bool _IsCurrentWeekShown = true;

	[SerializeField]
	private float _TimeOut = 15f;

	void OnApplicationQuit() 
	{
		SaveLeaderboards();
	}

	void OnApplicationPause(bool pauseStatus)
	{
	}

	public void ResetCache()
	{
		SaveLeaderboards();

		for(int i = 0; i < this.currentScores.Length; i++)
		{
			this.currentScores[i] = string.Empty;
		}
	}

	public void OpenLeaderboards(GPSManager.LeaderboardType leaderboardType = LeaderboardType.Multiplayer)
	{
		if(!IsLoggedIn())
		{
			return;
		}

		if(this._IsUpdatingLeaderboard)
		{
			return;
		}

		this._IsUpdatingLeaderboard = true;

		if(leaderboardType == GPSManager.LeaderboardType.Current)
			leaderboardType = (GPSManager.LeaderboardType)currenLeaderboardIndex;

		string leaderboard = GetLeaderboardID(leaderboardType);
		currenLeaderboardIndex = (int)leaderboardType;
	 
		if(LeaderboardUI.instance)
		{
			LeaderboardUI.instance.SelectPage(currenLeaderboardIndex);
		}

		this.Invoke("LeaderboardTimeout", this._TimeOut);

		usersScores.Clear();

		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(leaderboard, LeaderboardStart.PlayerCentered, 9, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly, data =>
		{    
			if(!data.Valid)
			{
				return;
			}

			playerRank = data.PlayerScore.rank;
			this.playerID = data.PlayerScore.userID;

			int countScores = 0;
			foreach (UnityEngine.SocialPlatforms.IScore score in data.Scores)
			{
				this.usersScores.Add(new UserScore(score.userID, score.rank, (int)score.value));

				countScores++;
			}

			data = null;

			LoadUsers();
		});
	}

	private void LoadUsers()
	{
		//order users scores
		this.usersScores = this.usersScores.OrderBy(x => x.Rank).ToList();

		if(this.usersScores.Count == 0)
		{
			for(int scoreIndex = 0; scoreIndex < 9; scoreIndex++)
			{
				StartCoroutine(UpdateField(scoreIndex, Translations.Get("none_new"), 0, 0));
			}

			if(LeaderboardUI.instance)
			{
				LeaderboardUI.instance.ShowContainer(true);
			}

			this._IsUpdatingLeaderboard = false;

			CancelInvoke("LeaderboardTimeout");

			return;
		}

		string[] userScoreIDs = new string[this.usersScores.Count];
		//get user names
		for(int i = 0; i < this.usersScores.Count; i++)
		{
			userScoreIDs[i] = this.usersScores[i].ID;
		}

		Social.LoadUsers(userScoreIDs, users =>
		{
			for(int scoreIndex = 0; scoreIndex < this.usersScores.Count; scoreIndex++)
			{
				IUserProfile user = users.First(u => u.id == this.usersScores[scoreIndex].ID);

				this.usersScores[scoreIndex].Name = user.userName;

				StartCoroutine(UpdateField(scoreIndex, user.userName, this.usersScores[scoreIndex].Score, this.usersScores[scoreIndex].Rank));

				StartCoroutine(WaitForAvatar(user, scoreIndex));
			}

			if(users.Length < 9)
			{
				for(int scoreIndex = users.Length; scoreIndex < 9; scoreIndex++)
				{
					StartCoroutine(UpdateField(scoreIndex, Translations.Get("none_new"), 0, 0));
				}
			}

			if(LeaderboardUI.instance)
			{
				LeaderboardUI.instance.ShowContainer(true);
			}
			
			this._IsUpdatingLeaderboard = false;

			CancelInvoke("LeaderboardTimeout");
			
			SaveUserScores();
		});
	}

	private void LeaderboardTimeout()
	{
		this._IsUpdatingLeaderboard = false;
		if(LeaderboardUI.instance)
		{
			LeaderboardUI.instance.ShowTimeout();
		}
	}

	private void SaveUserScores()
	{
		string text = string.Empty;

		for(int i = 0; i < this.usersScores.Count; i++)
		{
			UserScore score = this.usersScores[i];

			//format: id;name;rank;score_
			text += string.Format("{0};{1};{2};{3}_", score.ID, score.Name, score.Rank, score.Score);
		}

		this.currentScores[currenLeaderboardIndex] = text;
	}

	private IEnumerator WaitForAvatar(IUserProfile user, int idx)
	{
		//load from cache - if exist
		Texture2D avatar = AvatarsCache.Instance.GetAvatar(user.id);
		if(avatar != null)
		{
			LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
		}
		else
		{
			while (LeaderboardUI.instance == null || !Social.localUser.authenticated || user.image == null) 
			{
				yield return null;
			}

			if (user.image != null) 
			{
				avatar = user.image;

				LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
			} 
		}
	}

	private IEnumerator UpdateField(int index, string userName, int score, int rank)
	{
		while (LeaderboardUI.instance == null) 
		{
			yield return null;
		}

		while(!LeaderboardUI.instance.Field(index).IsInitialized)
		{
			yield return null;
		}

		yield return new WaitForEndOfFrame();

		LeaderboardUI.instance.Field(index).UpdateField(userName.ToUpper(), score, rank);

		//empty row - hide panel
		if(rank == 0)
		{
			LeaderboardUI.instance.Field(index).Select(false);
			LeaderboardUI.instance.Field(index).HideAvatar();
		}
		else
		{
			LeaderboardUI.instance.Field(index).Select(userName.Equals(Social.Active.localUser.userName));
		}
	}

	public void OpenAchievments()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboards(GPSManager.LeaderboardType type = GPSManager.LeaderboardType.Multiplayer)
	{
		if(!IsLoggedIn())
		{
			LeaderboardUI.instance.ShowReconnect();

			return;
		}

		if (this._IsUpdatingLeaderboard) 
		{
			return;
		}

		StopAllCoroutines();

		this._IsCurrentWeekShown = true;

		LeaderboardUI.instance.ShowContainer(false);

		this.OpenLeaderboards(type);
	}

	public void NextLeaderboard()
	{
		if (this._IsUpdatingLeaderboard) 
		{
			return;
		}

		currenLeaderboardIndex++;
		if(currenLeaderboardIndex > 2)
		{
			currenLeaderboardIndex = 0;
		}

		if(this._IsCurrentWeekShown)
		{
			ShowLeaderboards(LeaderboardType.Current);
		}
		else
		{
			RetrieveLeaderboards(LeaderboardType.Current);
		}
	}

	public void PreviousLeaderboard()
	{
		if (this._IsUpdatingLeaderboard) 
		{
			return;
		}

		currenLeaderboardIndex--;
		if(currenLeaderboardIndex < 0)
		{
			currenLeaderboardIndex = 2;
		}
		
		if(this._IsCurrentWeekShown)
		{
			ShowLeaderboards(LeaderboardType.Current);
		}
		else
		{
			RetrieveLeaderboards(LeaderboardType.Current);
		}
	}

	public void SetLeaderboard(GPSManager.LeaderboardType type, long value)
	{
		string leaderboard = GetLeaderboardID(type);

		Social.ReportScore(value, leaderboard, (bool success) => 
		{
			SaveLeaderboards();
		});
	}

	public void AddScoreMultiplayer()
	{
		if(!IsLoggedIn())
		{
			return;
		}

		string leaderboard = GetLeaderboardID(GPSManager.LeaderboardType.Multiplayer);

		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(leaderboard, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly, (data) =>
		                                                      {
			if(data.Valid)
			{
				int finalScore = ((int)data.PlayerScore.value) + 1;

				instance.SetLeaderboard(LeaderboardType.Multiplayer, finalScore);
			}
		});
	}

	public string GetName()
	{
		if(!IsLoggedIn())
		{
			return "You";
		}

		string name = Social.Active.localUser.userName;
		if(name.Length > 10)
		{
			name = name.Substring(0, 10) + ".";
		}

		return name;
	}

	public static int? CutString(string str, int start, int stop)
	{
		string buffer = string.Empty;
		for(int i = start; i < stop; i++)
		{
			buffer += str[i];
		}

		int value;
		Int32.TryParse(buffer, out value);
		return value;
	}

	public bool IsCurrentWeekActive
	{
		get{ return this._IsCurrentWeekShown; }
	}

	public void UpdateBestOfWeek()
	{
		if(!IsLoggedIn())
		{
			return;
		}

		if(this._IsUpdatingLeaderboard)
		{
			return;
		}

		this._IsCurrentWeekShown = false;

		this.RetrieveLeaderboards(GPSManager.LeaderboardType.Current);
	}

	private void RetrieveLeaderboard(string scoresPref)
	{
		usersScores.Clear();

		string[] users = scoresPref.Split(new string[]{"_"}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string userStats in users)
		{
			string[] stats = userStats.Split(new string[]{";"}, System.StringSplitOptions.None);

			// 0 - id // 1 - name // 2 - rank // 3 - score
			usersScores.Add(new UserScore(stats[0], stats[1], int.Parse(stats[2]), int.Parse(stats[3])));
		}

		for(int i = 0; i < usersScores.Count; i++)
		{
			//update names
			StartCoroutine(UpdateField(i, usersScores[i].Name, usersScores[i].Score, usersScores[i].Rank));

			//update avatars from cache
			LeaderboardUI.instance.AddAvatarToUpdate(i, usersScores[i].ID, AvatarsCache.Instance.GetAvatar(usersScores[i].ID));
		}

		if(usersScores.Count < 9)
		{
			for(int i = usersScores.Count; i < 9; i++)
			{
				StartCoroutine(UpdateField(i, Translations.Get("none_new"), 0, 0));
			}
		}

		LeaderboardUI.instance.ShowContainer(true);
		
		_IsUpdatingLeaderboard = false;
	}

	//used when user want see scores that been preloaded in previous session
	public void RetrieveLeaderboards(GPSManager.LeaderboardType type = GPSManager.LeaderboardType.Current)
	{
		if(type == GPSManager.LeaderboardType.Current)
			type = (GPSManager.LeaderboardType)this.currenLeaderboardIndex;

		this.currenLeaderboardIndex = (int)type;
		
		if(PlayerPrefs.GetString("timeToReset", System.DateTime.MinValue.ToString()) != System.DateTime.MinValue.ToString())
		{
			if(System.DateTime.Now > System.DateTime.Parse(PlayerPrefs.GetString("timeToReset")))
			{
				for(int i = 0; i < 3; i++)
				{
					PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
				}
			}
		}

		string scoresPref = PlayerPrefs.GetString("lastWeek" + currenLeaderboardIndex, string.Empty);
		
		LeaderboardUI.instance.SelectPage(this.currenLeaderboardIndex);

		this.RetrieveLeaderboard(scoresPref);
	}

	public void SaveLeaderboards()
	{
		//reset active leaderboard
		if(PlayerPrefs.GetString("timeToReset", System.DateTime.MinValue.ToString()) != System.DateTime.MinValue.ToString())
		{
			if(System.DateTime.Now > System.DateTime.Parse(PlayerPrefs.GetString("timeToReset")))
			{
				for(int i = 0; i < 3; i++)
				{
					PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
				}
			}
		}

		//if leaderboard is downloaded, save it into PP
		for(int i = 0; i < 3; i++)
		{
			if(!string.IsNullOrEmpty(this.currentScores[i]))
			{
				PlayerPrefs.SetString("currentWeek"+i, this.currentScores[i]);
			}
		}

		PlayerPrefs.SetString("timeToReset", System.DateTime.Now.Add(TimeManager.instance.TimeToReset).ToString());
	}

	public void SetAchevment(GPSManager.AchievmentType type)
	{
		string achevmentId = string.Empty;
		switch(type)
		{
		case AchievmentType.Speed101:
			achevmentId = "YOUR_ACHIEVEMENT_ID_SPEED_101";
			break;
		case AchievmentType.Speed120:
			achevmentId = "YOUR_ACHIEVEMENT_ID_SPEED_120";
			break;
		case AchievmentType.Speed166:
			achevmentId = "YOUR_ACHIEVEMENT_ID_SPEED_166";
			break;
		case AchievmentType.Speed185:
			achevmentId = "YOUR_ACHIEVEMENT_ID_SPEED_185";
			break;
		case AchievmentType.Speed205:
			achevmentId = "YOUR_ACHIEVEMENT_ID_SPEED_205";
			break;
		case AchievmentType.Overtakes5:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_5";
			break;
		case AchievmentType.Overtakes20:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_20";
			break;
		case AchievmentType.Overtakes40:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_40";
			break;
		case AchievmentType.Overtakes60:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_60";
			break;
		case AchievmentType.Points10:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_10";
			break;
		case AchievmentType.Points25:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_25";
			break;
		case AchievmentType.Points55:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_55";
			break;
		case AchievmentType.Points80:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_80";
			break;
		case AchievmentType.Points150:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_150";
			break;
		case AchievmentType.Points250:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_250";
			break;
		case AchievmentType.Points500:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_500";
			break;
		case AchievmentType.Points1000:
			achevmentId = "YOUR_ACHIEVEMENT_ID_POINTS_1000";
			break;

		//new trophys
		case AchievmentType.Overtakes15Speed130:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_15_SPEED_130";
			break;
		case AchievmentType.Overtakes35Speed130:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_35_SPEED_130";
			break;
		case AchievmentType.Overtakes10Speed170:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_10_SPEED_170";
			break;
		case AchievmentType.Overtakes25Speed170:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_25_SPEED_170";
			break;
		case AchievmentType.Overtakes5Speed205:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_5_SPEED_205";
			break;
		case AchievmentType.Overtakes30Speed205:
			achevmentId = "YOUR_ACHIEVEMENT_ID_OVERTAKES_30_SPEED_205";
			break;
		}

		Social.ReportProgress(achevmentId, 100f, null);
	}

	public void LogIn(bool refreshLeaderboard = false)
	{
		if(!Connectivity.IsInternetConnected())
		{
			string popupText = Translations.Get("check_connection_new");
			
			if(MenuController.instance != null)
			{
				MenuController.instance.ShowOneButtonPopup(popupText, Translations.Get("button_back"), () => 
				                                           {
					MenuController.instance.CloseOneButtonPopup();
					
					LeaderboardUI.instance.ShowReconnect();
				});
			}
			            
			return;
		}


		if(!Social.localUser.authenticated)
		{
			AnalyticsManager.exitEvent = false;

			Social.localUser.Authenticate((bool success) => 
			{
				AnalyticsManager.exitEvent = true;

				PlayerPrefs.SetInt("gpsLoginSuccess", success ? 1 : 0);

				if(success)
				{
					if(refreshLeaderboard)
					{
						if(LeaderboardUI.instance != null)
						{
							LeaderboardUI.instance.ShowContainer(false);
						}

						this.OpenLeaderboards(GPSManager.LeaderboardType.Multiplayer);

						if(ShopManager.instance != null)
						{
							ShopManager.instance.InitShop();
						}
					}
				}
				else
				{
					if(LeaderboardUI.instance != null)
					{
						LeaderboardUI.instance.ShowReconnect();
					}
				}
			});
		}
	}

	//GOOGLE PLAY
	public void LogOut()
	{
		PlayerPrefs.SetInt("gpsLogin", 1); //login is popuped
		PlayerPrefs.SetInt("gpsLoginSuccess", 0);

		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
	}

	public bool IsLoggedIn()
	{
		return Social.localUser.authenticated;
	}

	private static bool authenticatedInSession = false;
	private static PlayGamesPlatform gpgs;

	void Awake()
	{
		instance = this;

		DontDestroyOnLoad(this.gameObject);
	}
	
	void Start()
	{
		//Supported platforms
		#if UNITY_ANDROID
		//Google Play Games
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
		.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;

		PlayGamesPlatform.Activate();

		GPSManager.gpgs = (PlayGamesPlatform)Social.Active;
		#endif
		
		if(!instance.IsLoggedIn() && 
		   PlayerPrefs.GetInt("gpsLogin", 0) == 0)
		{
			PlayerPrefs.SetInt("gpsLogin", 1);
			
			LogIn(true);
		}
		//if previously login was success and currently success is failed, then try log in again
		else if(!instance.IsLoggedIn() && 
		        PlayerPrefs.GetInt("gpsLoginSuccess", 0) == 1)
		{
			LogIn(true);
		}
	}

	void Update()
	{
		if(Social.localUser.authenticated)
		{
			authenticatedInSession = true;
		}

		if(!Social.localUser.authenticated  && authenticatedInSession)
		{
			authenticatedInSession = false;
			PlayerPrefs.SetInt("gpsLogin", 1); //login is popuped
			PlayerPrefs.SetInt("gpsLoginSuccess", 0);
		}
	}

	private string GetLeaderboardID(GPSManager.LeaderboardType type)
	{
		if(type == LeaderboardType.Time)
		{
			return "YOUR_LEADERBOARD_ID_TIME";
		}

		return "YOUR_LEADERBOARD_ID_MULTIPLAYER";
	}

	private string GetLeaderboardID(int index)
	{
		return GetLeaderboardID((GPSManager.LeaderboardType)index);
	}
}
