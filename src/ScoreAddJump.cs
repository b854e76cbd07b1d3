/*
 * Empty component: Start and Update have no code.
 */
using UnityEngine;

public class ScoreAddJump : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
