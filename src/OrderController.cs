/*
 * SetUp and SetDown set the sprite's sorting order to 66 or -66.
 */
using UnityEngine;

public class OrderController : MonoBehaviour
{
    [SerializeField] SpriteRenderer renderer;
    void SetUp()
    {
        renderer.sortingOrder = 66;
    }

    void SetDown()
    {
        renderer.sortingOrder = -66;
    }
}
