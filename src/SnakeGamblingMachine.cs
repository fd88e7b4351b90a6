/*
 * The gambling machine in the snake-selection world. SnakeGamblingGUI plays its animator for each
 * try and puts the won snake's menu model under snakeRewardGO.
 */
using UnityEngine;

public class SnakeGamblingMachine : MonoBehaviour
{
    public Animator gamblingAnimator;
    public GameObject snakeRewardGO;
}
