/*
 * Plays a coin animation by stepping the material's texture offset along a horizontal strip, one
 * step every framePeriod Update calls. After frameCount * count steps the object hides itself, and
 * at step 4 it starts the linked coin, so several coins can play one after another.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public float frameCount = 16;

    public int count = 1;

    public new Renderer renderer;
    public float framePeriod = 4;

    public CoinController coin;

    int counter = 0;
    bool animate = false;
    float delta;

    float framePeriodCurrent = 0;

    void Start()
    {
        if (!animate)
            StartAnimation();

        // Step width in texture space; with 16 frames each step moves the offset by 1/16 = 0.0625.
        delta = 1 / frameCount;
    }

    public void StartAnimation()
    {
        renderer.material.mainTextureOffset = new Vector2(0, 0);
        gameObject.SetActive(true);
        animate = true;
    }

    public void StopAnimation()
    {
        gameObject.SetActive(false);
        animate = false;
    }

    void Update()
    {
        // With framePeriod 4 the frame advances on updates 0, 4, 8 and so on.
        if (framePeriodCurrent++ % this.framePeriod == 0)
        {
            // Step 4 with 16 frames gives an offset of 0.25.
            float offset = (delta * counter) % frameCount;
            // With count 1 the coin hides once the step counter reaches 16, after one pass over
            // the strip.
            if (counter >= frameCount * count)
            {                
                this.gameObject.SetActive(false);
            }

            renderer.material.mainTextureOffset = new Vector2(offset, 0);

            // Starts the next coin part way through this one, so linked coins overlap.
            if (counter == 4 && coin != null)
            {
                coin.StartAnimation();
            }

            counter++;
        }
    }
}
