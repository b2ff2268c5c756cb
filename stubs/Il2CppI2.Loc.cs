/*
 * Stand-in for I2 Localization (Il2CppI2.Loc): the Localize component with its term. In the game the real
 * I2 Localization assembly takes its place.
 */
using UnityEngine;

namespace Il2CppI2.Loc;

public sealed class Localize : MonoBehaviour
{
    public string Term { get; set; } = "";
}
