/*
 * Sets the title and icon of the stage gameplay panel when it is enabled. Elimination is shown for
 * story-mode type-5 objectives, and time is shown otherwise.
 */
using UnityEngine;

public class TimeGameplay : MonoBehaviour
{
	public LocalizedLabel title;

	public SpriteRenderer icon;

	public Sprite timeIcon;

	public Sprite eliminationIcon;

	private int type;

    private void OnEnable()
	{
        int Objective = InGameTSVManager.instance.GetObjectiv(StageController.s_currentStageID);

        int ObjectivesType;

        // A debugType of -1 means the type comes from the stage table. Any other value overrides
        // it.
        if (ObjectivesController.debugType == -1)
        {
            ObjectivesType = InGameTSVManager.instance.GetObjectivesType(Objective);
        }else
        {
            ObjectivesType = ObjectivesController.debugType;
        }

        if (Global.isStoryMode && ObjectivesType == 5)
        {
            title.localizationId = "elimination";
            title.Refresh();
            icon.sprite = eliminationIcon;
            
        }
        else
        {
            title.localizationId = "time";
            title.Refresh();
            icon.sprite = timeIcon;
        }
        
    }
}
