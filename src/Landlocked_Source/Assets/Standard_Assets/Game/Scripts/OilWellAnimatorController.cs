/*
 * Keeps one static list of oil-well animators shared by all instances, so PlayAnimations can pause
 * them together (speed 0) or resume them (speed 1). Each animator registers once GameController
 * exists and unregisters when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OilWellAnimatorController : MonoBehaviour
{

    [SerializeField] private Animator _Animator = null;

    private static List<Animator> _Animators = new List<Animator>();

    private void Awake()
    {
        if (_Animator == null) _Animator = GetComponent<Animator>();
    }

    private IEnumerator Start()
    {
        while (_Animator == null || GameController.instance == null)
        {
            yield return null;
        }
        if (!_Animators.Contains(_Animator)) _Animators.Add(_Animator);
    }

    private void OnDestroy()
    {
        _Animators.Remove(_Animator);
    }

    public static void PlayAnimations(bool state)
    {
        foreach (var animator in _Animators)
        {
            animator.speed = state ? 1.0f : 0.0f;
        }
    }
}
