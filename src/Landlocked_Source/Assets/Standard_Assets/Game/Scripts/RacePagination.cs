/*
 * Sets up one reward-tier cell of the multiplayer strip. Init looks up the tier's amount in the
 * current stage's reward table. It then switches on the button, check icon, currency or case
 * visuals and width that match the tier's type and whether the player has reached it.
 */
using UnityEngine;
using UnityEngine.UI;


public class RacePagination : MonoBehaviour 
{
	public GameObject checkIcon;

    public float checkIconDefaultSize;
    public float checkIconBigSize;
    
    public GameObject defaultButton;
	public GameObject greenButton;
	public GameObject yellowButton;
	public SpriteRenderer icon;

	public GameObject soft;
	public GameObject hard;
	public GameObject boxNormal;
	public GameObject boxPremium;
	public Sprite softIcon;
	public Sprite hardIcon;
	public Text amountsHardSoft;
	public TextMesh amountsHardSoftMesh;

	public GameObject caseName;
	
	public Image hardSoftIcon;
	public SpriteRenderer hardSoftIconSprite;
	public HorizontalContainerElement horizontalContainerElement;

	[Header("Only Transform Component")]
	public float defaultMargin;
	public float specialMargin;

	public void Init(int type, int i, int lvl)
	{
		
		int id = InGameTSVManager.instance.GetMultiplayerID(
			StageController.s_currentStageID);
		int idRewrd = InGameTSVManager.instance.GetMultiplayerRewardID(id);


		int amount = InGameTSVManager.instance.GetRewardsAmountMultiplayer(idRewrd, type);
	
		// i is the tier's 1-based index and lvl the player's reached tier, and i <= lvl counts as
		// reached. Type 0 tiers use the green or default button, other types always use the yellow
		// one. The yellow button gets a big check when reached and has its first child hidden when
		// not.
		if(type == 0 && i <= lvl)
		{
			greenButton.SetActive(true);
            checkIcon.SetActive(true);
            checkIcon.gameObject.transform.localScale = new Vector3(checkIconDefaultSize, checkIconDefaultSize, checkIconDefaultSize);
			
		}
		else 
		if(type == 0 && i > lvl)
		{
			defaultButton.SetActive(true); 
			checkIcon.SetActive(false);
			
		}
		else 
		if(type != 0 && i <= lvl)
		{
			yellowButton.SetActive(true);
			checkIcon.SetActive(true);
            checkIcon.gameObject.transform.localScale = new Vector3(checkIconBigSize, checkIconBigSize, checkIconBigSize);
		}
		else
		if(type != 0 && i > lvl)
		{
			yellowButton.SetActive(true);
			yellowButton.transform.GetChild(0).gameObject.SetActive(false);

		}

		// Type 1 shows soft currency, 2 hard currency and 3 a case.
		soft.SetActive(type == 1);
		hard.SetActive(type == 2);

		if(caseName != null)
		caseName.SetActive(type == 3);

		if(amountsHardSoft != null)
		{
			amountsHardSoft.transform.parent.gameObject.SetActive(type == 1 || type == 2);
			// "N0" adds group separators with no decimals, so 1500 shows as 1,500 in an English
			// culture.
			amountsHardSoft.text = amount.ToString("N0");
		}
		if(amountsHardSoftMesh != null)
		{
			amountsHardSoftMesh.transform.parent.gameObject.SetActive(type == 1 || type == 2);
			amountsHardSoftMesh.text = amount.ToString("N0");
		}

		if(hardSoftIcon != null)
			hardSoftIcon.sprite = type == 1 ? softIcon : hardIcon;
		if(hardSoftIconSprite != null)
			hardSoftIconSprite.sprite = type == 1 ? softIcon : hardIcon;

		if(type == 3 && boxNormal != null && boxPremium != null)
		{
			// For cases, the table amount is the value IsPremiumCase tests.
			bool isPremiumCase = InGameTSVManager.instance.IsPremiumCase(amount);

			boxNormal.SetActive(type == 3 && !isPremiumCase);
			boxPremium.SetActive(type == 3 && isPremiumCase);
		}

		if(horizontalContainerElement != null)
		{
			// Reward tiers are 60 wide and plain tiers 40 for the HorizontalContainer layout.
			horizontalContainerElement.size.x = (type != 0) ? 60 : 40;
		}
		gameObject.SetActive(true);


	}





}
