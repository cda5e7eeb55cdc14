/*
 * Stretches this object horizontally so it spans from left to right. It does this once at Start,
 * and every frame when onUpdate is set.
 */
using UnityEngine;

public class DailySummaryRewardBlendScaler : MonoBehaviour {

    public GameObject left;
    public GameObject right;

    public bool onUpdate; 

	// Use this for initialization
	void Start () 
    {
        ScaleObject();
	}

    private void Update()
    {
        if (onUpdate)
        {
            ScaleObject();
        }
    }

    void ScaleObject()
    {
        var position = this.transform.position;
        var scale = this.transform.localScale;
        // Midpoint of the two ends: with left at x 2 and right at x 6, the centre is 4 and the x
        // scale is also 4.
        position.x = left.transform.position.x + (right.transform.position.x - left.transform.position.x) / 2;
        scale.x = right.transform.position.x - left.transform.position.x;
        this.transform.position = position;
        this.transform.localScale = scale;
    }
}
