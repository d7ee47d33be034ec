/*
 * MonoBehaviour declaring no fields or methods of its own.
 */
using UnityEngine;

public class BuyHeart1DayButton : MonoBehaviour {
}
