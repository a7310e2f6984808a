/*
 * At start, finds three scene objects named MissionCompleteReward0 to MissionCompleteReward2 and
 * stores them in Rewards; Update and CollectRewards do nothing.
 */
using UnityEngine;
using Blaze;
using UnityEngine.UI;

public class MissionCompleteMDScript : MonoBehaviour
{

    GameObject[] Rewards;

    void Start()
    {
        Rewards = new GameObject[3];
        for (int i = 0; i < Rewards.Length; i++)
        {
            Rewards[i] = GameObject.Find("MissionCompleteReward" + i);
        } //for
    } //Start

    // Update is called once per frame
    void Update()
    {

    }

    public void CollectRewards()
    {

    }
    
} //MissionCompleteMDScript
