/*
 * Drives the level-up window. PrepareAndShowLevelUp runs Init, which claims the normal reward,
 * wires the connectivity and ad events and, after a short delay, takes over the menu back action.
 * It then fills a strip of spin boxes, shows the window and starts the progress bar. When the bar
 * reports it has finished, the label moves to the new level and the strip spins, ending on its
 * first box. A rewarded video can then claim the premium reward, which rebuilds the strip from
 * premium rewards and spins again. Back presses go to Claim, and OnDisable undoes the
 * subscriptions and the visual state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerLevelWindow : MonoBehaviour
{
    public PlayerLevelWindow()
    {
		backAction  = null;
    }

	public GameObject playerLevelWindow;
	public TextMesh playerLevelLabel;
	public GameObject watchVideoButton;
	public GameObject watchVideoButtonNoInternet;
	public PlayerLevelProgressBar levelUpProgressBar;
	PlayerLevelManager playerLevelManager;
	public bool isShown;
	bool includePremium;

	public GameObject spinBoxesGo;
	public List<PlayerLevelSpinBox> spinBoxes;
	public Animation spinBoxAnim;
	public ParticleSystem stripes;
	public Animation stripesAnim;
	public Animation bonusButtonShakeAnim;
	/// <summary>
	/// Local position of spinBoxesGo, captured in Init and put back in OnDisable.
	/// </summary>
	Vector3 spinBoxesGoInitPos;
	/// <summary>
	/// Level passed to PrepareAndShowLevelUp; the label switches to it when the bar animation
	/// finishes.
	/// </summary>
	int playerLevelTmp;
	/// <summary>
	/// Back action the MenuController held before this window replaced it with Claim; it is
	/// restored when Claim closes the window.
	/// </summary>
	public Action backAction;

	/// <summary>
	/// Called at the start of every PrepareAndShowLevelUp. Both video buttons start hidden and the
	/// bonus button starts unclickable; StartNormalRewardSpin enables its collider later. OnDisable
	/// removes the event handlers added here.
	/// </summary>
	protected void Init()
	{
		playerLevelManager = PlayerLevelManager.Instance;

		spinBoxesGoInitPos = spinBoxesGo.transform.localPosition;

		includePremium = false;
		watchVideoButtonNoInternet.SetActive(false);
		watchVideoButton.SetActive(false);
		watchVideoButton.GetComponent<BoxCollider>().enabled = false;

		bonusButtonShakeAnim.Stop();
		bonusButtonShakeAnim.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

		// Online with a cached video shows the watch button, and offline shows the no-internet
		// button. Online without a cached video shows neither until VideoAdReceived runs.
		if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
			watchVideoButton.SetActive(true);

		if (!Connectivity.IsInternetConnected())
		{
			watchVideoButtonNoInternet.SetActive(true);
			watchVideoButton.SetActive(false);
		}

		Connectivity.networkStateChange += NetworkStateChanged;
		AdManager.onRewardedVideoLoaded += VideoAdReceived;

		// Runs SetBackAction 0.1 s later; OnDisable cancels it if the window goes away first.
		Invoke("SetBackAction", 0.1f);

		// The normal reward is claimed as soon as the window is prepared, before any spin shows
		// it.
		ClaimNormalSilent();
	}

	void SetBackAction()
	{
		this.backAction = MenuController.instance.backAction;
		// Until Claim closes the window, the menu's back action goes to Claim.
		MenuController.instance.backAction  = Claim;
	}

	protected void Show()
	{
		playerLevelWindow.SetActive(true);
		isShown = true;
	}

	protected void Hide()
	{
		playerLevelWindow.SetActive(false);
		isShown = false;
	}

	void SetLevelLabel(int level)
	{
		playerLevelLabel.text = level.ToString() + " lvl";
	}

	void SetLevelLabelAnimated(int level)
	{
		Vector3 from = playerLevelLabel.transform.localScale * 1.5f;
		SetLevelLabel(playerLevelTmp);
		iTween.ScaleFrom(playerLevelLabel.gameObject, iTween.Hash("scale", from, "time", 2f));
	}

	public void PrepareAndShowLevelUp(int level)
	{
		Init();

		playerLevelTmp = level;
		// The label starts one below the new level. For level 5 it shows "4 lvl" while the bar
		// fills and "5 lvl" once BarAnimationFinished runs.
		SetLevelLabel(level - 1);
		// Unsubscribed in OnDisable.
		levelUpProgressBar.barAnimationFinished += BarAnimationFinished;
		
		InitNormalRewards();
		Show();
		AnimateProgressBar();


		AnalyticsManager.lvl_up();
	}

	void BarAnimationFinished()
	{
		SetLevelLabel(playerLevelTmp);
		StartCoroutine("StartNormalRewardSpin");
	}

	/// <summary>
	/// Back-action handler with two stages. While the spin animation plays, a press jumps the spin
	/// and stripe animations to their last frame and force-stops the bar. A press when nothing is
	/// spinning hides the window and gives the menu its saved back action.
	/// </summary>
	void Claim()
	{

		if (spinBoxAnim.isPlaying == true)
		{
			// normalizedTime 1 followed by Sample applies the final frame at once.
			spinBoxAnim["Lvl_up_bonus_anim"].normalizedTime = 1;
			spinBoxAnim.Sample();
			if (stripesAnim.isPlaying == true)
			{
				stripesAnim["Premium_lottery_anim"].normalizedTime = 1;
				stripesAnim.Sample();
			}
			levelUpProgressBar.ForceStop();
		}
		else
		{

			Hide();
			MenuController.instance.backAction = this.backAction;
			this.backAction = null;
		}
	}

	void ClaimNormalSilent()
	{
		playerLevelManager.ClaimNormalReward();
	}

	void ClaimPremiumSilent()
	{
		playerLevelManager.ClaimPremiumReward();
	}

	void WatchVideo()
	{
		if (AdManager.Instance.IsRewardedVideoCached())
		{
			// Removing before adding keeps a single subscription if the button is pressed more
			// than once.
			PlayerLevelManager.onRewardedVideoSuccess -= RewardedVideoSuccess;
			PlayerLevelManager.onRewardedVideoSuccess += RewardedVideoSuccess;
			playerLevelManager.WatchVideo();
		}
	}

	/// <summary>
	/// Unsubscribes itself on success. includePremium then keeps the network and ad-loaded handlers
	/// from showing the watch button again, and stops StartNormalRewardSpin from re-enabling the
	/// bonus button.
	/// </summary>
	void RewardedVideoSuccess()
	{
		PlayerLevelManager.onRewardedVideoSuccess -= RewardedVideoSuccess;

		includePremium = true;
		watchVideoButton.SetActive(false);
		ClaimPremiumSilent();

		// The premium strip replaces the normal one before the second spin.
		InitPremiumRewards();
		stripes.Play();
		stripesAnim.Play();
		StartCoroutine("StartNormalRewardSpin");

		AnalyticsManager.ad_lvl_up();
	}

	/// <summary>
	/// Destroys the old boxes, then builds the strip. The first box is the manager's last normal
	/// reward, named so it can be told apart, followed by 35 copies of every available reward in
	/// order. With 4 available rewards that gives 1 + 140 = 141 boxes.
	/// </summary>
	void InitNormalRewards()
	{
		var rewards = playerLevelManager.GetAvailableNormalRewards();
		spinBoxes = new List<PlayerLevelSpinBox>();

		var lastReward = PlayerLevelManager.Instance.lastRewardNormal;

		CleanSpinBoxesGameObject();

		int max_rand = 35;

		CreateNormalRewardSpinBox(lastReward, "PlayerCurrentRewardNormal");
		for (int i = 0; i < max_rand; i++)
		{
			foreach (var reward in rewards)
				CreateNormalRewardSpinBox(reward);
		}

		OrganizeSpinBoxes();
	}

	/// <summary>
	/// Same layout as InitNormalRewards, built from the premium rewards with the last premium
	/// reward first.
	/// </summary>
	void InitPremiumRewards()
	{
		var rewards = playerLevelManager.GetAvailablePremiumRewards();
		spinBoxes = new List<PlayerLevelSpinBox>();

		var lastReward = PlayerLevelManager.Instance.lastRewardPremium;

		CleanSpinBoxesGameObject();

		int max_rand = 35;

		CreateNormalRewardSpinBox(lastReward, "PlayerCurrentRewardPremium");
		for (int i = 0; i < max_rand; i++)
		{
			foreach (var reward in rewards)
				CreateNormalRewardSpinBox(reward);
		}

		OrganizeSpinBoxes();
	}

	/// <summary>
	/// Instantiates the prefab and copies the reward's ids and amounts onto its PlayerLevelSpinBox.
	/// The box is parented under spinBoxesGo at z 0.1 and appended to spinBoxes; OrganizeSpinBoxes
	/// sets its x later.
	/// </summary>
	protected void CreateNormalRewardSpinBox(PlayerLevelUpRewardNormal reward, string name = null)
	{
		GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/PlayerLevel/spin_box_player_level_current")) as GameObject;
		if (!string.IsNullOrEmpty(name))
			go.name = name;

		PlayerLevelSpinBox spinBox = go.GetComponent<PlayerLevelSpinBox>();
		spinBox.id = reward.rewardId;

		spinBox.softAmmount = reward.softAmmount;
		spinBox.hardAmmount = reward.hardAmmount;
		spinBox.carId = reward.carId;
		spinBox.grafId = reward.grafId;

		spinBox.Init();

		go.transform.parent = spinBoxesGo.transform;
		go.transform.localPosition = new Vector3(0f, 0f, .1f);

		spinBoxes.Add(spinBox);
	}

	/// <summary>
	/// Places boxes 235 units apart with x = (i - 1) * -235, so index 0 goes to 235, 1 to 0 and 2
	/// to -235. It then swaps the first two, putting the current-reward box at x 0 and the next box
	/// at 235. At least two boxes are needed.
	/// </summary>
	protected void OrganizeSpinBoxes()
	{
		int i = 0;
		foreach (var spinBox in spinBoxes)
		{
			spinBox.transform.localPosition = new Vector3((i - 1) * -235f, spinBox.transform.localPosition.y,  spinBox.transform.localPosition.z);
			i++;
		}
		Vector3 tmp = spinBoxes[0].transform.localPosition;
		spinBoxes[0].transform.localPosition = spinBoxes[1].transform.localPosition; 
		spinBoxes[1].transform.localPosition = tmp;

		spinBoxesGo.transform.localPosition = Vector3.zero;
		// Play, Sample and disable freeze the spin animation on its first frame until
		// StartNormalRewardSpin enables it again.
		spinBoxAnim.Play();
		spinBoxAnim.Sample();
		spinBoxAnim.enabled = false;
	}

	/// <summary>
	/// Plays the spin and waits until it stops. If the premium reward hasn't been taken, the bonus
	/// button becomes clickable and shakes. Finally it plays the reward animation of spinBoxes[0],
	/// the box holding the claimed reward.
	/// </summary>
	IEnumerator StartNormalRewardSpin()
	{
		spinBoxAnim.enabled = true;
		spinBoxAnim.Play();

		yield return WaitForAnimation(spinBoxAnim);

		if(!includePremium)
		{
			watchVideoButton.GetComponent<BoxCollider>().enabled = true;
			bonusButtonShakeAnim.Play();
		}

		spinBoxes[0].PlayAnim(includePremium);

	}

	/// <summary>
	/// The do-while yields one frame before the first isPlaying check.
	/// </summary>
	IEnumerator WaitForAnimation(Animation animation)
	{
		do
		{
			yield return null;
		} while (animation.isPlaying);
	}

	/// <summary>
	/// Returns the window to its pre-Init state. It stops the stripes and tweens, restores the
	/// strip position, and removes every handler added in Init, PrepareAndShowLevelUp and
	/// WatchVideo. It also cancels the pending SetBackAction and hides both video buttons.
	/// </summary>
	void OnDisable()
	{
		if (stripesAnim.isPlaying == true)
			stripesAnim.Stop();

		if (stripes.isPlaying == true)
			stripes.Stop();

		iTween.Stop(spinBoxesGo);

		if (playerLevelLabel != null)
			iTween.Stop(playerLevelLabel.gameObject);

		spinBoxesGo.transform.localPosition = spinBoxesGoInitPos;
		if (levelUpProgressBar != null)
			levelUpProgressBar.barAnimationFinished -= BarAnimationFinished;
		Connectivity.networkStateChange -= NetworkStateChanged;
		AdManager.onRewardedVideoLoaded -= VideoAdReceived;
		PlayerLevelManager.onRewardedVideoSuccess -= RewardedVideoSuccess;

		watchVideoButton.SetActive(false);
		watchVideoButtonNoInternet.SetActive(false);

		CancelInvoke("SetBackAction");

		PlayerLevelManager.Instance.rewardPremiumGlobal = null;
		watchVideoButton.GetComponent<BoxCollider>().enabled = false;
		bonusButtonShakeAnim.Stop();
	}

	protected void CleanSpinBoxesGameObject()
	{
		// GetComponentsInChildren includes spinBoxesGo's own transform, which is skipped so only
		// children are destroyed; Destroy takes effect at the end of the frame.
		Transform[] transforms = spinBoxesGo.GetComponentsInChildren<Transform>();
		foreach (Transform t in transforms)
		{
			if (t != spinBoxesGo.transform)
				Destroy(t.gameObject);
		}
	}

	protected void AnimateProgressBar()
	{
		levelUpProgressBar.AnimateLevelUp();
	}

	/// <summary>
	/// When online, hides the no-internet button and shows the watch button only if the premium
	/// reward isn't taken and a video is cached. When offline, shows the no-internet button
	/// instead.
	/// </summary>
	void NetworkStateChanged(bool isConnected)
	{
		if (isConnected)
		{
			watchVideoButtonNoInternet.SetActive(false);
			if (!includePremium && AdManager.Instance.IsRewardedVideoCached())
			{
				watchVideoButton.SetActive(true);
			}
		}
		else
		{
			watchVideoButton.SetActive(false);
			watchVideoButtonNoInternet.SetActive(true);
		}
	}

	void VideoAdReceived()
	{
		if (Connectivity.IsInternetConnected() && !includePremium)
			watchVideoButton.SetActive(true);
	}
}
