/*
 * The root of a snake's menu model (SnakeSelection/<Snake>_menu), shown on the gambling machine
 * and in the snake selection.
 */
using UnityEngine;

public class MenuSnake : MonoBehaviour
{
}
