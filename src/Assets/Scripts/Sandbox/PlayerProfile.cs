/*
 * Shows the local player's profile panel. ShowProfile starts loading the social avatar the first
 * time, takes over the menu's back action so that back hides the panel, and fills the text fields
 * from stats saved in PlayerPrefs. The avatar comes from a coroutine that checks every frame until
 * the social user is authenticated and has an image, then turns that texture into a sprite.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerProfile : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer _Avatar;

    [SerializeField]
    TextMesh _Nickname;

    [SerializeField]
    TextMesh _OneWayScore;

    [SerializeField]
    TextMesh _TwoWayScore;

    [SerializeField]
    TextMesh _TimeScore;

    [SerializeField]
    TextMesh _TotalDistance;

    [SerializeField]
    TextMesh _HighestSpeed;

    [SerializeField]
    TextMesh _HighestNearMiss;

    [SerializeField]
    TextMesh _FavouriteCar;

    [SerializeField]
    TextMesh _TotalCrashes;

    private Texture2D _UserImage;

    /// <summary>
    /// Set once by Init, so later ShowProfile calls skip starting the avatar coroutine.
    /// </summary>
    private bool _Initialized;

    private Action backAction;

    public void ShowProfile()
    {
        if (!_Initialized)
        {
            Init();
        }
        // Keeps the previous back action so HideProfile can put it back; otherwise the menu would
        // keep calling HideProfile after the panel is closed.
        backAction = MenuController.instance.backAction;
        MenuController.instance.backAction = HideProfile;

        UpdateProfile();
    }

    private void Init()
    {
        _UserImage = Social.localUser.image;
        StartCoroutine("WaitForData");
        _Initialized = true;
    }

    private void UpdateProfile()
    {
        StartCoroutine("UpdatingProfile");
    }

    /// <summary>
    /// Starts the avatar coroutine again only when no image has been captured yet.
    /// </summary>
    public void GetPlayerData()
    {
        if (_UserImage == null)
        {
            StartCoroutine("WaitForData");
        }
    }

    IEnumerator WaitForData()
    {
        // Checks once per frame; deactivating the object stops the coroutine, so it may never get
        // past this loop.
        while (!Social.localUser.authenticated || Social.localUser.image == null)
        {
            yield return null;
        }
        _UserImage = Social.localUser.image;
        yield return new WaitForEndOfFrame();
        // The rect covers the whole texture, the pivot is its centre and there is one pixel per
        // unit, so a 96×96 image becomes a sprite 96 world units across.
        _Avatar.sprite = Sprite.Create(_UserImage, new Rect(0f, 0f, _UserImage.width, _UserImage.height), new Vector2(0.5f, 0.5f), 1);
    }

    private void HideProfile()
    {
        // Puts back the action saved in ShowProfile before the panel is hidden.
        MenuController.instance.backAction = backAction;
        gameObject.SetActive(false);
    }

    IEnumerator UpdatingProfile()
    {
        // The text fields are written at the end of the current frame.
        yield return new WaitForEndOfFrame();
        _Nickname.text = Social.Active.localUser.userName;
        _OneWayScore.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        _TwoWayScore.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        _TimeScore.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
        _FavouriteCar.text = Global.FavouriteCarName;
        // The format "0.0 km" gives one decimal and a literal suffix, so 12.34 shows as "12.3 km";
        // a missing key reads as 0 and shows "0.0 km".
        _TotalDistance.text = PlayerPrefs.GetFloat("distanceTravelled").ToString("0.0 km");
        _TotalCrashes.text = PlayerPrefs.GetInt("crashesTotal").ToString();
        _HighestSpeed.text = PlayerPrefs.GetFloat("maxSpeed").ToString("0.0 km/h");
        _HighestNearMiss.text = PlayerPrefs.GetInt("nearMisses").ToString();
    }
}
