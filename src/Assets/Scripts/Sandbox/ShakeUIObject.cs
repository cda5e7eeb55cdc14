using System.Collections;
using UnityEngine;

public class ShakeUIObject : MonoBehaviour
{
    #region Methods

    void OnEnable()
    {
        // Starts a one-second shake every 1.5 s, leaving a 0.5 s rest between shakes.
        InvokeRepeating("Shake", 0f, 1.5f);
    }

    void OnDisable()
    {
        CancelInvoke("Shake");
        // Resets the tilt so a shake cut off midway does not leave the object rotated.
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    #endregion

    #region Fields

    Vector3 _StartPos;

    #endregion
    public void Shake()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(MoveAndShake());
        }
    }

    IEnumerator MoveAndShake()
    {
        yield return StartCoroutine(Shaking(this.gameObject.transform, 3f, 1f));
    }

    /// <summary>
    /// Swings z rotation through one full sine cycle of ±angle degrees over `time` seconds; step
    /// grows by 2π/time per second.
    /// </summary>
    IEnumerator Shaking(Transform trans, float angle = 3f, float time = 1f)
    {
        Quaternion currentRotation = trans.localRotation;
        Vector3 currentAng = currentRotation.eulerAngles;
        float step = 0;
        while (step < 2 * Mathf.PI)     //While the step is smaller than 2 * PI.
        {
            step += 2 * Mathf.PI / time * Time.deltaTime;     //Increment step with a multiple of Time.deltaTime.
            currentAng.z = Mathf.Sin(step) * angle;                    //Set the rotation to apply the shaking effect.
            currentRotation.eulerAngles = currentAng;
            trans.localRotation = currentRotation;         //Apply the rotation.
            yield return null;        //Wait for the next frame.
        }
    }
}
