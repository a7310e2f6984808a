/*
 * While executing, fills the Text component on the same GameObject with a row of dots that grows
 * by one every quarter second and starts over after nine.
 */
using UnityEngine;
using UnityEngine.UI;

public class InProgress : MonoBehaviour
{
    private bool isExecuting;
    private float currentTime;

    public void Execute()
    {
        currentTime = Time.time;
        isExecuting = true;
    }

    public void Stop()
    {
        isExecuting = false;
    }
    void Update()
    {
        if (isExecuting)
        {
            // For example, 2.6 s after the last reset gives (int)10.4 = 10, which is above 9, so
            // the row empties and timing restarts from now.
            int stepsCount = (int)(4 * (Time.time - currentTime));
            if (stepsCount > 9)
            {
                stepsCount = 0;
                currentTime = Time.time;
            }
            string text = string.Empty;
            for (int i = 0; i < stepsCount; i++)
            {
                text += '.';
            }
            GetComponent<Text>().text = text;

        }


    }
}
