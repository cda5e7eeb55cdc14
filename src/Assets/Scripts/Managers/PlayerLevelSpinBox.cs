/*
 * Fills one reward box in the level-up spin display and plays its animation. Init shows the soft
 * amount, else the hard amount, else the car's display name, then clones the graphic named by
 * grafId under the content object. PlayAnim picks a clip in the same soft, hard, car order, and
 * premium boxes always use the gold clip.
 */
using UnityEngine;

public class PlayerLevelSpinBox : MonoBehaviour {
    public TextMesh rewardAmmountLabel;
    public SpriteRenderer rewardGraf;
    public int id;
    public int softAmmount;
    public int hardAmmount;
    public int carId;
    public string grafId;
    public GameObject softIcon;
    public GameObject hardIcon;
    public GameObject content;
    public Animation anim;
    public AnimationClip softAnimClip;
    public AnimationClip hardAnimClip;
    public AnimationClip carAnimClip;
    public AnimationClip goldAnimClip;

    public void Init() {
        //SOFT OR HARD VALUE
        if(softAmmount != 0) {
            rewardAmmountLabel.text = softAmmount.ToString();
            softIcon.SetActive(true);
        } else if(hardAmmount != 0) {
            rewardAmmountLabel.text = hardAmmount.ToString();
            hardIcon.SetActive(true);
        } else if(carId != 0) {
            rewardAmmountLabel.text = GetCarName(carId);
        }

        //SET SHOP ITEM
        PlayerLevelRewardGrafMap grafMap = PlayerLevelRewardGrafMap.CreatePlayerLevelRewardGrafMap();
        // grafId must match a graphic name in the map, since GetGraf returns null otherwise.
        GameObject levelRewardGraf = Instantiate(grafMap.GetGraf(grafId));
        // Unity's parent setter keeps world position, so the local position is read before
        // reparenting and restored after.
        Vector3 bounceEffectPosition = levelRewardGraf.transform.localPosition;
        levelRewardGraf.transform.parent = content.transform;
        levelRewardGraf.transform.localPosition = bounceEffectPosition;
        levelRewardGraf.SetActive(true);
    }
    protected string GetCarName(int selectedCarIndex) {
        return CarsData.instance.cars[selectedCarIndex].displayName;
    }
    public void PlayAnim(bool isPremium) {
        anim.enabled = true;    //because it's disabled in a second
        if(softAmmount > 0) {
            anim.clip = softAnimClip;
        }
        else if(hardAmmount > 0) {
            anim.clip = hardAnimClip;
        }
        else if(carId > 0) {
            anim.clip = carAnimClip;
        }

        if(isPremium) {
            anim.clip = goldAnimClip;
        }

        anim.Play();
    }
    public void OnDisable() {
        anim.Stop();
    }
}
