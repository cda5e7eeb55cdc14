/*
 * Fills the TextMesh on the same GameObject with a string from the Lang singleton, chosen by the
 * LocalizedString enum value set in the Inspector. Awake runs the lookup; when initializeOnEnable
 * is set, OnEnable repeats it so a re-enabled object writes the text again. Lang.instance loads
 * its strings on first access, so the first label to wake triggers that load.
 */
using System;
using UnityEngine;

/// <summary>
/// Adding this component in the editor also adds a TextMesh, which Awake reads.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class GetLocalizedString : MonoBehaviour 
{
	/// <summary>
	/// Chooses which Lang field Awake copies; this is an enum value, not the displayed string.
	/// </summary>
	public LocalizedString text;
	public bool initializeOnEnable = false;

	private void OnEnable()
	{
		if (initializeOnEnable)
		{
			// Unity calls OnEnable right after Awake on first activation, so with the flag set the
			// text is written twice then; later re-enables rewrite it from the current Lang
			// instance.
			Awake();
		}
	}

	void Awake()
	{
		// Looked up on each call; RequireComponent keeps it present.
		TextMesh tm = GetComponent<TextMesh>();
		// Each case copies the Lang field with the same name as the enum member, so a new string
		// needs an enum member, a Lang field and a case here.
		switch (text) 
		{

				case LocalizedString.logIn:
					// The first Lang.instance access loads the XML for the device language,
					// falling back to the English file.
					tm.text = Lang.instance.logIn;
					break;

				case LocalizedString.loading:
					tm.text = Lang.instance.loading;
					break;

				case LocalizedString.dailyRewards:
					tm.text = Lang.instance.dailyRewards;
					break;

				case LocalizedString.claim:
					tm.text = Lang.instance.claim;
					break;

				case LocalizedString.extraCar:
					tm.text = Lang.instance.extraCar;
					break;

				case LocalizedString.followUs:
					tm.text = Lang.instance.followUs;
					break;

				case LocalizedString.get100:
					tm.text = Lang.instance.get100;
					break;

				case LocalizedString.settings:
					tm.text = Lang.instance.settings;
					break;

				case LocalizedString.play:
					tm.text = Lang.instance.play;
					break;

				case LocalizedString.music:
					tm.text = Lang.instance.music;
					break;
				
				case LocalizedString.sound:
					tm.text = Lang.instance.sound;
					break;

				case LocalizedString.graphics:
					tm.text = Lang.instance.graphics;
					break;

				case LocalizedString.steer:
					tm.text = Lang.instance.steer;
					break;

				case LocalizedString.acceleration:
					tm.text = Lang.instance.acceleration;
					break;

				case LocalizedString.doubleCash:
					tm.text = Lang.instance.doubleCash;
					break;

				case LocalizedString.doublesEarnedCash:
					tm.text = Lang.instance.doublesEarnedCash;
					break;

				case LocalizedString.noMoreAds:
					tm.text = Lang.instance.noMoreAds;
					break;

	            case LocalizedString.doubleCashNoAds:
					tm.text = Lang.instance.doubleCashNoAds;
					break;

				case LocalizedString.watchMovie:
					tm.text = Lang.instance.watchMovie;
					break;

				case LocalizedString.get800:
					tm.text = Lang.instance.get800;
					break;

				case LocalizedString.upgrades:
					tm.text = Lang.instance.upgrades;
					break;

				case LocalizedString.speed:
					tm.text = Lang.instance.speed;
					break;

				case LocalizedString.steeringCapital:
					tm.text = Lang.instance.steeringCapital;
					break;

				case LocalizedString.brakingCapital:
					tm.text = Lang.instance.brakingCapital;
					break;

				case LocalizedString.paint:
					tm.text = Lang.instance.paint;
					break;

				case LocalizedString.tires:
					tm.text = Lang.instance.tires;
					break;

				case LocalizedString.speedAcc:
					tm.text = Lang.instance.speedAcc;
					break;

				case LocalizedString.steering:
					// steering and steeringCapital, like braking and brakingCapital, are distinct
					// fields with different default casing.
					tm.text = Lang.instance.steering;
					break;

				case LocalizedString.braking:
					tm.text = Lang.instance.braking;
					break;

				case LocalizedString.choose:
					tm.text = Lang.instance.choose;
					break;

				case LocalizedString.oneLine:
					// Lang's defaults for oneLine and twoLine contain a newline, so the mesh shows
					// two lines unless the loaded XML says otherwise.
					tm.text = Lang.instance.oneLine;
					break;

				case LocalizedString.twoLine:
					tm.text = Lang.instance.twoLine;
					break;

				case LocalizedString.timeChallenge:
					tm.text = Lang.instance.timeChallenge;
					break;

				case LocalizedString.freeMode:
					tm.text = Lang.instance.freeMode;
					break;

				case LocalizedString.dailyQuest:
					tm.text = Lang.instance.dailyQuest;
					break;

				case LocalizedString.bestScore:
					tm.text = Lang.instance.bestScore;
					break;

				case LocalizedString.freeModeCapital:
					tm.text = Lang.instance.freeModeCapital;
					break;

				case LocalizedString.trafficDensity:
					tm.text = Lang.instance.trafficDensity;
					break;

				case LocalizedString.ok:
					tm.text = Lang.instance.ok;
					break;

				case LocalizedString.back:
					tm.text = Lang.instance.back;
					break;

				case LocalizedString.locations:
					tm.text = Lang.instance.locations;
					break;

				case LocalizedString.suburbs:
					tm.text = Lang.instance.suburbs;
					break;

				case LocalizedString.desert:
					tm.text = Lang.instance.desert;
					break;

				case LocalizedString.snow:
					tm.text = Lang.instance.snow;
					break;

				case LocalizedString.nightCity:
					tm.text = Lang.instance.nightCity;
					break;

				case LocalizedString.rememberBrake:
					tm.text = Lang.instance.rememberBrake;
					break;

				case LocalizedString.over100text:
					// The default over100text spans three lines.
					tm.text = Lang.instance.over100text;
					break;

				case LocalizedString.continueText:
					// continue is a C# keyword, so neither the enum member nor the field can use
					// it without @.
					tm.text = Lang.instance.continueText;
					break;

				case LocalizedString.combo:
					tm.text = Lang.instance.combo;
					break;

				case LocalizedString.tutorial:
					tm.text = Lang.instance.tutorial;
					break;

				case LocalizedString.followIntructions:
					tm.text = Lang.instance.followIntructions;
					break;

				case LocalizedString.options:
					tm.text = Lang.instance.options;
					break;

				case LocalizedString.restart:
					tm.text = Lang.instance.restart;
					break;

				case LocalizedString.mainMenu:
					tm.text = Lang.instance.mainMenu;
					break;

				case LocalizedString.lights:
					tm.text = Lang.instance.lights;
					break;

				case LocalizedString.horn:
					tm.text = Lang.instance.horn;
					break;

				case LocalizedString.congratulations:
					tm.text = Lang.instance.congratulations;
					break;

				case LocalizedString.nearHits:
					tm.text = Lang.instance.nearHits;
					break;

				case LocalizedString.score:
					tm.text = Lang.instance.score;
					break;
					
				case LocalizedString.overallDistance:
					tm.text = Lang.instance.overallDistance;
					break;
					
				case LocalizedString.over100Speed:
					tm.text = Lang.instance.over100Speed;
					break;
					
				case LocalizedString.wrongWay:
					tm.text = Lang.instance.wrongWay;
					break;
					
				case LocalizedString.total:
					tm.text = Lang.instance.total;
					break;
					
				case LocalizedString.doubleCashNoAdsForever:
					// This default also spans two lines.
					tm.text = Lang.instance.doubleCashNoAdsForever;
					break;
					
				case LocalizedString.doubleCashNow:
					tm.text = Lang.instance.doubleCashNow;
					break;
					
				case LocalizedString.watchVideo:
					tm.text = Lang.instance.watchVideo;
					break;
					
				case LocalizedString.extraCash:
					tm.text = Lang.instance.extraCash;
					break;

				case LocalizedString.twitScore:
					tm.text = Lang.instance.twitScore;
					break;

				case LocalizedString.andGet200:
					tm.text = Lang.instance.andGet200;
					break;

				case LocalizedString.restartCapital:
					// restart and restartCapital are separate fields even though both default to
					// "RESTART", so each can be translated on its own.
					tm.text = Lang.instance.restartCapital;
					break;

				case LocalizedString.garage:
					tm.text = Lang.instance.garage;
					break;

				case LocalizedString.newRecord:
					tm.text = Lang.instance.newRecord;
					break;

				case LocalizedString.twitterSharingFailed:
					tm.text = Lang.instance.twitterSharingFailed;
					break;
				
				case LocalizedString.ridingOver100:
					// ridingOver100's default is the first two lines of over100text.
					tm.text = Lang.instance.ridingOver100;
					break;


				default:
					// Reached by any LocalizedString value without a case above; the exception
					// stops Awake and leaves the mesh text as it was.
					throw new Exception("Unknown enum value, make sure you've properly implemented all texts!");
		}
		
	}
}
