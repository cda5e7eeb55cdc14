/*
 * Builds the reward-tier strip for the current multiplayer stage. Create clones the
 * multiplayerPagination template once per tier in the reward table and gives each clone its
 * 1-based index and the player's reached tier. Remove destroys the clones. The strip is rebuilt on
 * enable and whenever MultiplayerTimer raises endTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerPagination : MonoBehaviour 
{
	public RacePagination multiplayerPagination;

    public List<GameObject> elementList = new List<GameObject>();

    private bool isCanvas = false;
	public bool summary = true;

    /// <summary>
    /// Holds the stage the canvas strip was last built for; -1 forces a rebuild.
    /// </summary>
    private int stageLoad = -1;

	#region Unity Methods

	void OnEnable()
	{	
		Create();

		MultiplayerTimer.endTime += EndTime;
	}

	void OnDisable()
	{
		MultiplayerTimer.endTime -= EndTime;

	}

	private void EndTime()
    {
        stageLoad = -1;
		Create();
    }

    #endregion Unity Methods
        
	public void Create()
	{	
        isCanvas = GetComponent<RectTransform>() != null;

		

		gameObject.transform.parent.gameObject.SetActive(true);

		int multiplayerStage = InGameTSVManager.instance.GetMultiplayerID(StageController.s_currentStageID);
		int idMlpRwrd = InGameTSVManager.instance.GetMultiplayerRewardID(multiplayerStage);
		List<int> rewradList = InGameTSVManager.instance.GetRewardsTierMultiplayer(idMlpRwrd);
		int rewardsCount = InGameTSVManager.instance.GetRewardsCount(idMlpRwrd);
		int playerPos = MultiplayerController.GetMultiplayerLevelReward(idMlpRwrd);


		int countIndex = 0;

        if (!isCanvas)
        {
            // After a won race, the summary view counts the next tier as reached, so one more tier
            // shows as done.
            if (summary && GameController.instance != null && GameController.instance.StageWon)
            {
                playerPos++;
            }

            if (elementList.Count > 0)
            {
                Remove();
            }

			foreach(int type in rewradList)
			{
				// Clones are parented to the template's parent, so they sit beside the template in
				// the layout.
				RacePagination styleObject = Instantiate(multiplayerPagination, Vector3.zero, Quaternion.identity, multiplayerPagination.transform.parent);
				
				styleObject.transform.gameObject.SetActive(true);

				styleObject.transform.localPosition = Vector3.zero;

				styleObject.Init(type, ++countIndex, playerPos);

				elementList.Add(styleObject.gameObject);
			}

			gameObject.GetComponent<HorizontalContainer>().Refresh();
        }
        else 
        if (stageLoad != StageController.s_currentStageID)
        {
            if (elementList.Count > 0)
            {
                Remove();
            }

			foreach(int type in rewradList)
			{
				RacePagination styleObject = Instantiate(multiplayerPagination, Vector3.zero, Quaternion.identity, multiplayerPagination.transform.parent);
				
				RectTransform rectTransform = styleObject.GetComponent<RectTransform>();

				// Zeroes local z so the clone sits in the canvas plane.
				rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);

				styleObject.transform.gameObject.SetActive(true);
				styleObject.Init(type, ++countIndex, playerPos);

				elementList.Add(styleObject.gameObject);
				
			}
        }
        stageLoad = StageController.s_currentStageID;


	}

    




    public void Remove()
    {
        foreach (GameObject gO in elementList)
        {
            gO.SetActive(false); // out of the layout now, destroyed at the frame's end
            Destroy(gO);
        }
        elementList.Clear();
    }
}
