/*
 * Repeats a cycle while enabled: run every befores delegate, wait duration seconds, run every
 * afters delegate, then loop. Each enable starts the cycle afresh from the befores step, and
 * disabling stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaEffect : MonoBehaviour {


    public float duration = 1;
    public List<EventDelegate> befores;
    public List<EventDelegate> afters;
    private Coroutine waitRoutine;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator wait()
    {
        while (true)
        {
            for (int i = 0; i < befores.Count; i++)
            {
                befores[i].Execute();
            }
            // Uses scaled time, so while Time.timeScale is 0 the afters never run.
            yield return new WaitForSeconds(duration);

            for (int i = 0; i < afters.Count; i++)
            {
                afters[i].Execute();
            }
        }
    }

    void OnEnable()
    {
        if (befores == null || afters == null)
        {
            return;
        }
        waitRoutine = StartCoroutine(wait());
    }

    void OnDisable()
    {

        // Covers the case where OnEnable returned early and no routine was started.
        if (waitRoutine != null)
        {
            StopCoroutine(waitRoutine);
            waitRoutine = null;
        }
    }
}
