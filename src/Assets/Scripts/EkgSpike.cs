/*
 * Drives a sprite's "_Fill" and "_MinX" shader values in a loop. First the fill grows from 0 to 1,
 * then the minimum x sweeps from 0 to 1, then both reset. With _Speed 1 each phase takes one
 * second, a two-second cycle.
 */
using UnityEngine;

public class EkgSpike : MonoBehaviour
{
    [SerializeField] private float _Speed = 1f;

    private float fillRatio = 0f;
    private float minX = 0f;
    
    private Material material;
    
    private void Start()
    {
        material = GetComponent<SpriteRenderer>().material;
    }

    private void Update()
    {
        fillRatio += Time.deltaTime * _Speed;
        if (fillRatio >= 1f)
        {
            minX += Time.deltaTime * _Speed;
            if (minX >= 1f)
            {
                minX = 0f;
                fillRatio = 0f;
            }
        }
        
        material.SetFloat("_Fill", fillRatio);
        material.SetFloat("_MinX", minX);
    }
}
