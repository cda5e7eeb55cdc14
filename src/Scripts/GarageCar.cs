/*
 * Swaps a garage car's four wheel models for another set. ChangeTear works through tears in the
 * order left, right, back left, back right. It loads each replacement from Resources under
 * "Garage/Wheel_" plus tearIndex+1 and a side suffix, and copies the old wheel's parent and local
 * transform, along with the first wheel's layer. It then rescales the new wheel to the old wheel's
 * width. Gear holds one gear's speed range, timing, curve and RPM range.
 */
using UnityEngine;

public class GarageCar : MonoBehaviour
{
	public Renderer renderer;
	public GameObject[] tears;
	public bool special = false;

    public void ChangeTear(int tearIndex)
    {
        // Destroy only takes effect at the end of the frame, so trans can still be read after the
        // call below.
        Transform trans = tears[0].transform;
        // Read from the first wheel only and reused for all four.
        int layer = tears[0].layer;
        // World-space size of the old wheel, measured before it is destroyed.
        Vector3 size = tears[0].GetComponent<Renderer>().bounds.size;

        Destroy(tears[0]);
        string s = "Garage/Wheel_";
        // tearIndex 2 loads "Garage/Wheel_3_L".
        s += (tearIndex + 1);
        s += "_L";
        tears[0] = Instantiate(Resources.Load<GameObject>(s));
        tears[0].transform.parent = trans.parent;
        tears[0].transform.localPosition = trans.localPosition;
        tears[0].transform.localEulerAngles = trans.localEulerAngles;
        tears[0].transform.localScale = trans.localScale;
        tears[0].layer = layer;
        Vector3 scale = tears[0].transform.localScale;
        // Measured after the old local scale is copied; e.g. an old width of 0.5 and a new width
        // of 0.4 give 1.25. The factor is applied to y and z, while x keeps the copied scale.
        float factor = size.x / tears[0].GetComponent<Renderer>().bounds.size.x;
        
        scale.z *= factor;
        scale.y *= factor;
        tears[0].transform.localScale = scale;

        trans = tears[1].transform;
        size = tears[1].GetComponent<Renderer>().bounds.size;

        Destroy(tears[1]);
        s = "Garage/Wheel_";
        s += (tearIndex + 1);
        s += "_R";
        tears[1] = Instantiate(Resources.Load<GameObject>(s));
        tears[1].transform.parent = trans.parent;
        tears[1].transform.localPosition = trans.localPosition;
        tears[1].transform.localEulerAngles = trans.localEulerAngles;
        tears[1].transform.localScale = trans.localScale;
        tears[1].layer = layer;
        scale = tears[1].transform.localScale;
        factor = size.x / tears[1].GetComponent<Renderer>().bounds.size.x;

        scale.z *= factor;
        scale.y *= factor;
        tears[1].transform.localScale = scale;

        trans = tears[2].transform;
        size = tears[2].GetComponent<Renderer>().bounds.size;

        Destroy(tears[2]);
        s = "Garage/Wheel_";
        s += (tearIndex + 1);
        s += "_BL";
        tears[2] = Instantiate(Resources.Load<GameObject>(s));
        tears[2].transform.parent = trans.parent;
        tears[2].transform.localPosition = trans.localPosition;
        tears[2].transform.localEulerAngles = trans.localEulerAngles;
        tears[2].transform.localScale = trans.localScale;
        tears[2].layer = layer;
        scale = tears[2].transform.localScale;
        factor = size.x / tears[2].GetComponent<Renderer>().bounds.size.x;

        scale.z *= factor;
        scale.y *= factor;
        tears[2].transform.localScale = scale;

        trans = tears[3].transform;
        size = tears[3].GetComponent<Renderer>().bounds.size;

        Destroy(tears[3]);
        s = "Garage/Wheel_";
        s += (tearIndex + 1);
        s += "_BR";
        tears[3] = Instantiate(Resources.Load<GameObject>(s));
        tears[3].transform.parent = trans.parent;
        tears[3].transform.localPosition = trans.localPosition;
        tears[3].transform.localEulerAngles = trans.localEulerAngles;
        tears[3].transform.localScale = trans.localScale;
        tears[3].layer = layer;
        scale = tears[3].transform.localScale;
        factor = size.x / tears[3].GetComponent<Renderer>().bounds.size.x;

        scale.z *= factor;
        scale.y *= factor;
        tears[3].transform.localScale = scale;
    }
}

[System.Serializable]
public class Gear
{
    public float acceleration;
    public float minVel;
    public float maxVel;
    public float timeToMax;
    public AnimationCurve curve;

    public float minRPM = 1000f;
    public float maxRPM = 5000f;

    public Gear Duplicate()
    {
        // Copies each field; curve is an AnimationCurve object, so the copy shares it with the
        // original.
        return new Gear() {
            acceleration = this.acceleration,
            minVel = this.minVel,
            maxVel = this.maxVel,
            timeToMax = this.timeToMax,
            curve = this.curve,    
            minRPM =this.minRPM,
            maxRPM = this.maxRPM
        };
    }
}
