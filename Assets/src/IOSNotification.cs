/*
 * Empty class with no fields or methods; it holds no state.
 */
using UnityEngine;

public class IOSNotification
{
}
